/*
 * Builds a search bar: a text box with a magnifier picture to its left, both kept near the right
 * edge and vertically centred on every resize or layout. Enter in the box sends its text to the
 * hosting RaamAken's Otsi.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace e2_Raamat
{
	public class OtsingRiba: Control
	{
		TextBox m_cOtsingBoks;
		PictureBox m_cPilt;
		public OtsingRiba() : base() {
			// Tekstikast otsimiseks
			m_cOtsingBoks = new TextBox();
			Font fontBoks = new Font(SystemFonts.DefaultFont.FontFamily, 9);
			m_cOtsingBoks.Font = fontBoks;
			Controls.Add(m_cOtsingBoks);

			// Otsimise pilt kastis
			m_cPilt = new PictureBox();
			m_cPilt.Image = e2_Raamat.Properties.Resources.luup16;
			m_cPilt.SizeMode = PictureBoxSizeMode.AutoSize;
			Controls.Add(m_cPilt);

			// Layout eventises küljendamine
			Layout += OtsingRiba_Layout;
			Resize += OtsingRiba_Resize;

			// Otsinguboksi keydn otsimise käivitamine
			m_cOtsingBoks.KeyDown += M_cOtsingBoks_KeyDown;
		}

		private void M_cOtsingBoks_KeyDown(object sender, KeyEventArgs e){
			if(e.KeyCode == Keys.Return){
				if(FindForm() != null){
					(FindForm() as RaamAken).Otsi(m_cOtsingBoks.Text);
				}
				// Marks the Enter key press as handled so the text box does not process it
				// further.
				e.SuppressKeyPress = true;
			}
		}

		private void OtsingRiba_Resize(object sender, EventArgs e){
			Küljenda();
		}
		private void OtsingRiba_Layout(object sender, LayoutEventArgs e){
			Küljenda();
		}

		private void Küljenda(){
			Size cSuurus = ClientSize;
			// Offsets run from the right edge: at width 984 the image starts at x 808 and the
			// 140-wide box at 834, ending 10 pixels short.
			m_cPilt.SetBounds(cSuurus.Width - 176, (cSuurus.Height - m_cPilt.Height)/2, m_cPilt.Width, m_cPilt.Height);
			m_cOtsingBoks.SetBounds(cSuurus.Width - 150, (cSuurus.Height - m_cOtsingBoks.Height) / 2, 140, m_cOtsingBoks.Height);
		}
	}
}
