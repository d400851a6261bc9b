using System.Windows.Forms;
using System.Drawing;

namespace e2_Raamat.tekst
{
	public class ELEMENT
	{
		public Size m_cSuurus;
		public Point m_ptPositsioon;
		public int m_nTõus;
		public int m_nEsiletõst;
		public int m_nKiri;
		public ELEMENT(){ 
			m_cSuurus = new Size();
			m_ptPositsioon = new Point();
			m_nTõus = 0;
			// Starts at 268435455 (0x0FFFFFFF), not at zero or -1.
			m_nEsiletõst = 268435455;
			m_nKiri = -1;
		}
	}
}
