/*
 * Paints a status strip with a column and a row number, both 1 at start; Värskenda stores new
 * numbers and invalidates, so the Paint handler redraws them.
 */
using System.Windows.Forms;
using System.Drawing;

namespace e2_Raamat
{
	public class Olekuriba: Control
	{
		private int m_nVeerg;
		private int m_nRida;
		public Olekuriba():base(){
			m_nVeerg = 1;
			m_nRida = 1;
			Paint += Olekuriba_Paint;
		}
		
		public void Värskenda(int nVeerg, int nRida){
			m_nVeerg = nVeerg;
			m_nRida = nRida;
			Invalidate();
		}

		private void Olekuriba_Paint(object sender, PaintEventArgs e){
			Joonista(e.Graphics);
		}

		private void Joonista(Graphics g){
			Font fontStr = new Font(SystemFonts.DefaultFont.FontFamily, 9);
			string strVeerg = $@"Veerg: {m_nVeerg}";
			string strRida = $@"Rida: {m_nRida}";
			// Vertical centring: a 26-pixel client height and 14-pixel text give y = (26 - 14) / 2
			// = 6.
			g.DrawString(strVeerg, fontStr, SystemBrushes.WindowText, new Point(6, (ClientSize.Height - (int)g.MeasureString(strVeerg, fontStr).Height)/2));
			g.DrawString(strRida, fontStr, SystemBrushes.WindowText, new Point(86, (ClientSize.Height - (int)g.MeasureString(strRida, fontStr).Height) / 2));
			fontStr.Dispose();
		}
	}
}
