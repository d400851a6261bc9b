using System;
using System.Windows.Forms;

namespace e2_Raamat.tekst
{
	/// <summary>
	/// The surface that TekstiboksÜmbris draws on. It hands the mouse, painting and size changes to
	/// the TekstiboksÜmbris that holds it.
	/// </summary>
	public class TekstiboksVaade : Control
	{
		public TekstiboksVaade() : base(){
			MouseDown += TekstiboksVaade_MouseDown;
			MouseMove += TekstiboksVaade_MouseMove;
			MouseDoubleClick += TekstiboksVaade_MouseDoubleClick;
			Paint += TekstiboksVaade_Paint;
			Resize += TekstiboksVaade_Resize;
		}

		private TekstiboksÜmbris Ümbris{
			get { return (TekstiboksÜmbris)Parent; }
		}

		private void TekstiboksVaade_MouseDown(object sender, MouseEventArgs e){
			// Klahvid ja kursori joonistamine käivad ümbrise fookusega
			Ümbris.Focus();
			Ümbris.HiirAlla(e);
		}

		private void TekstiboksVaade_MouseMove(object sender, MouseEventArgs e){
			Ümbris.HiirLiiguta(e);
		}

		private void TekstiboksVaade_MouseDoubleClick(object sender, MouseEventArgs e){
			Ümbris.HiirTopeltAlla(e);
		}

		private void TekstiboksVaade_Paint(object sender, PaintEventArgs e){
			Ümbris.Värskenda(false, true, false);
		}

		private void TekstiboksVaade_Resize(object sender, EventArgs e){
			Ümbris.ReastaElemendid();
			Ümbris.Värskenda(false, true, false);
		}
	}
}
