using System.Collections.Generic;
using System.Drawing;

namespace e2_Raamat.tekst
{
	public class ELMÄRK : ELEMENT
	{
		public char m_sMärk;
		public int m_nIndeksKõrgus;
		public ELMÄRK() : base(){
			m_sMärk = ' ';
			m_nIndeksKõrgus = 0;
		}

		/// <summary>
		/// Height and ascent come from the full-size font, the width and m_nIndeksKõrgus from the
		/// font the character is drawn with, which is smaller for a subscript.
		/// </summary>
		public void ArvutaSuurus(List<KIRI> arrKiri, int nSuum){
			Mõõda(arrKiri, nSuum, m_sMärk.ToString());
			Font fJoonis = arrKiri[m_nKiri].TooKiri(nSuum, true);
			// Täissuuruses märgi laiuse mõõtis juba Mõõda
			if(arrKiri[m_nKiri].m_bAlaindeks) m_cSuurus.Width = MõõdaLaius(m_sMärk.ToString(), fJoonis);
			m_nIndeksKõrgus = fJoonis.Height;
		}
	}
}
