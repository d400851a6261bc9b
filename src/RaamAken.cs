/*
 * Runs the main window, forwarding menu, toolbar, zoom box and search requests to the text box
 * wrapper, and exposing VõimaldaKopeeri and MuudaOlekuriba so other code can toggle the copy
 * commands and update the column and row shown in the status bar. When the window first shows, the
 * wrapper gets focus and is refreshed.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace e2_Raamat
{
	public partial class RaamAken : Form
	{
		public RaamAken(){
			InitializeComponent();
		}

		private void AvaNupp_Click(object sender, EventArgs e){
			tekstiboksÜmbris.AvaDokument();
		}

		// Suumi liitboksis päästikuga IndexChanged.
		private void SuumiLiitboks_SelectedIndexChanged(object sender, EventArgs e){
			string sTekst = SuumiLiitboks.SelectedItem.ToString();
			// Drops the trailing percent sign, so an item "140%" becomes zoom 140.
			sTekst = sTekst.Substring(0, sTekst.Length - 1);
			int nSuum = int.Parse(sTekst);
			tekstiboksÜmbris.Suumi(nSuum);
		}

		//  võtab enter vajutatuna liitboksis aktiveerumata tekstist suumi seadmiseks väärtuse.
		private void SuumiLiitboks_KeyDown(object sender, KeyEventArgs e){
			if(e.KeyCode == Keys.Return){
				string sTekst = SuumiLiitboks.Text;
				// The percent sign is optional when typed, so "250%" and "250" both give 250; an
				// empty text goes on to int.Parse and lands in the catch.
				if(sTekst.Length > 0 && sTekst.Last() == '%'){
					sTekst = sTekst.Substring(0, sTekst.Length - 1);
				}
				try{
					int nSuum = int.Parse(sTekst);
					// Typed values are limited to 10 through 400, the same span as the list items.
					if(nSuum < 10 || nSuum > 400){
						MessageBox.Show("Suumi väärtus 10-400ni.");
					} else{
						tekstiboksÜmbris.Suumi(nSuum);
					}
				} catch{
					MessageBox.Show("Täisarv reguleerib!");
				}
				e.SuppressKeyPress = true;
			}
		}

		private void KopeeriNupp_Click(object sender, EventArgs e){
			tekstiboksÜmbris.KopeeriLõikelauda();
		}

		// Kopeeri nupul ja rippmenüü sisestusel võimaldus
		public void VõimaldaKopeeri(bool bVõimalda){
			KopeeriNupp.Enabled = bVõimalda;
			RedigeeriKopeeriÜksus.Enabled = bVõimalda;
		}

		public void MuudaOlekuriba(int nVeerg, int nRida){
			olekuRiba.Värskenda(nVeerg, nRida);
		}

		private void RaamAken_Shown(object sender, EventArgs e){
			tekstiboksÜmbris.Focus();
			tekstiboksÜmbris.Värskenda(true,false,false,false);
		}

		public void Otsi(string strOtsitav){
			tekstiboksÜmbris.Otsi(strOtsitav);
		}

		private void FailAvaÜksus_Click(object sender, EventArgs e){
			tekstiboksÜmbris.AvaDokument();
		}

		private void RedigeeriKopeeriÜksus_Click(object sender, EventArgs e){
			tekstiboksÜmbris.KopeeriLõikelauda();
		}

		private void RedigeeriValiKõikÜksus_Click(object sender, EventArgs e){
			tekstiboksÜmbris.ValiKõik();
		}

	}
}
