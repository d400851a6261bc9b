/*
 * Tests wrapping, alignment, font parsing, drawing and rewrapping on resize. The wrapping tests
 * build PARAGRAAF objects by hand through Lõik, with fixed element sizes, and Reasta reads the
 * rows back as strings. The drawing tests open the sample document in a real RaamAken and count
 * pixels of given colours in its offscreen bitmap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using e2_Raamat.tekst;
using Xunit;
using static e2_Raamat.Tests.Abi;

namespace e2_Raamat.Tests
{
	/// <summary>
	/// The rules that the jobs rest on: wrapping and alignment, fonts, drawing and the view.
	/// </summary>
	public class ReeglidTestid
	{
		// Lõik tekstist: täht on 10 laiune, tühik ja tabulaator 5, "|" reavahetus
		private static PARAGRAAF Lõik(string strTekst, PARAGRAAF.HoriJoondus Joondus){
			PARAGRAAF cP = new PARAGRAAF();
			cP.m_Joondus = Joondus;
			foreach(char c in strTekst){
				// Spaces get m_nLaius 5 as well as width 5, so a rewrap restores the same natural
				// width. Every element is 12 high with ascent 9, and these values produce the row
				// metrics checked later.
				ELEMENT cE = c == ' ' ? new ELTÜHIK() { m_nLaius = 5 } : c == '\t' ? new ELTAB() : c == '|' ? (ELEMENT)new ELENTER() : new ELMÄRK() { m_sMärk = c };
				cE.m_cSuurus = new Size(c == ' ' || c == '\t' ? 5 : 10, 12);
				cE.m_nTõus = 9;
				cP.m_arrELEMENT.Add(cE);
			}
			return cP;
		}

		private static List<string> Reasta(PARAGRAAF cP, int nLaius){
			// ReastaRead replaces its paragraph's rows at the place they stood, so one placeholder
			// row of cP is enough to receive the whole result.
			List<RIDA> arrR = new List<RIDA>() { new RIDA() { m_PARAGRAAF = cP } };
			cP.ReastaRead(arrR, nLaius);
			return arrR.Select(r => string.Concat(r.m_arrELEMENT.Select(e => e is ELMÄRK ? ((ELMÄRK)e).m_sMärk : e is ELTÜHIK ? ' ' : e is ELTAB ? '\t' : '|'))).ToList();
		}

		[Fact]
		public void Rida_murdub_pärast_viimast_mahtunud_tühikut_pika_sõna_sees_ja_reavahetusel(){
			// At width 75, "aaa bbb " reaches 70 and a c would make 80, so the row breaks after
			// the second space. With the tab, 20 + 5 + 30 exceeds 50, which moves "bb" down. With
			// no space at all, rows fill to 30 because a fourth letter would make 40.
			Assert.Equal(new[] { "aaa bbb ", "ccc|" }, Reasta(Lõik("aaa bbb ccc|", PARAGRAAF.HoriJoondus.VASAK), 75));
			Assert.Equal(new[] { "aa\t", "bbbb|" }, Reasta(Lõik("aa\tbbbb|", PARAGRAAF.HoriJoondus.VASAK), 50));
			Assert.Equal(new[] { "aaa", "aaa", "aa|" }, Reasta(Lõik("aaaaaaaa|", PARAGRAAF.HoriJoondus.VASAK), 35));
			Assert.Equal(new[] { "a|", "b|" }, Reasta(Lõik("a|b|", PARAGRAAF.HoriJoondus.VASAK), 500));
			// Laius 0 (LooEnter): igas reas üks element
			Assert.Equal(new[] { "a", "b", "|" }, Reasta(Lõik("ab|", PARAGRAAF.HoriJoondus.VASAK), 0));
		}

		[Fact]
		public void Lõigu_read_asendatakse_samas_kohas_ja_teiste_lõikude_read_jäävad(){
			PARAGRAAF cEes = Lõik("x|", PARAGRAAF.HoriJoondus.VASAK), cP = Lõik("aaa bbb|", PARAGRAAF.HoriJoondus.VASAK), cTaga = Lõik("y|", PARAGRAAF.HoriJoondus.VASAK);
			List<RIDA> arrR = new List<RIDA>() { new RIDA() { m_PARAGRAAF = cEes }, new RIDA() { m_PARAGRAAF = cP }, new RIDA() { m_PARAGRAAF = cTaga } };
			// Calling twice checks that a rewrap removes the old rows and puts the two new rows
			// ("aaa " and "bbb|", each at most 40 wide) back where the first one stood, between
			// the neighbours.
			cP.ReastaRead(arrR, 40);
			cP.ReastaRead(arrR, 40);
			Assert.Equal(new[] { cEes, cP, cP, cTaga }, arrR.Select(r => r.m_PARAGRAAF));
			Assert.Equal(new Point(0, 0), arrR[2].m_arrELEMENT[0].m_ptPositsioon);
			Assert.Equal((12, 9, 12), (arrR[1].m_nKõrgus, arrR[1].m_nTõus, arrR[1].m_nTekstiKõrgus));
		}

		[Fact]
		public void Joondus_nihutab_rida_ja_rööpjoondus_laiendab_tühikuid_peale_viimase_rea(){
			System.Func<PARAGRAAF.HoriJoondus, List<RIDA>> Read = j => {
				PARAGRAAF cP = Lõik("aaa bbb ccc|", j);
				List<RIDA> arrR = new List<RIDA>() { new RIDA() { m_PARAGRAAF = cP } };
				cP.ReastaRead(arrR, 75);
				return arrR;
			};
			// Row one is "aaa bbb ", 70 of 75 wide, so 5 pixels are free: centring shifts the row
			// by 5 / 2 = 2 in integer division, and right alignment shifts it by 5.
			Assert.Equal(0, Read(PARAGRAAF.HoriJoondus.VASAK)[0].m_arrELEMENT[0].m_ptPositsioon.X);
			Assert.Equal(2, Read(PARAGRAAF.HoriJoondus.KESK)[0].m_arrELEMENT[0].m_ptPositsioon.X);
			Assert.Equal(5, Read(PARAGRAAF.HoriJoondus.PAREM)[0].m_arrELEMENT[0].m_ptPositsioon.X);
			List<RIDA> arrRööp = Read(PARAGRAAF.HoriJoondus.RÖÖP);
			// Esimese rea sõnavahe kasvab 5 võrra (30..40), lõputühik ja viimane rida jäävad
			Assert.Equal(new[] { 0, 10, 20, 30, 40, 50, 60, 70 }, arrRööp[0].m_arrELEMENT.Select(e => e.m_ptPositsioon.X));
			// The last row "ccc|" keeps its left-aligned positions because Paiguta skips
			// justification there.
			Assert.Equal(new[] { 0, 10, 20, 30 }, arrRööp[1].m_arrELEMENT.Select(e => e.m_ptPositsioon.X));
			// Uuesti reastades ei jää eelmine laiendus alles
			PARAGRAAF cP2 = arrRööp[0].m_PARAGRAAF;
			Assert.Equal(new[] { "aaa bbb ", "ccc|" }, Reasta(cP2, 75));
		}

		[Fact]
		public void Kiri_loetakse_koodist_ja_alaindeks_on_väiksem(){
			KIRI cKiri = new KIRI();
			// The fields are the family, the size with an invariant decimal point, FontStyle as an
			// integer (3 = Bold | Italic), an HTML colour, and 1 for subscript. At zoom 200 the
			// size doubles to 33 and the subscript variant is 0.6 of that. A setting that is not a
			// subscript ignores the subscript request.
			cKiri.LooSõnest("DejaVu Serif;16.5;3;#000080;1");
			Assert.Equal(FontStyle.Bold | FontStyle.Italic, cKiri.TooKiri(100, false).Style);
			Assert.Equal(Color.FromArgb(0, 0, 128).ToArgb(), cKiri.TooKirjavärv().ToArgb());
			Assert.Equal(33f, cKiri.TooKiri(200, false).Size, 3);
			Assert.Equal(33f * 0.6f, cKiri.TooKiri(200, true).Size, 3);
			KIRI cSama = new KIRI();
			cSama.LooSõnest("DejaVu Serif;16.5;3;#000080;1");
			Assert.True(cKiri.Võrdle(cSama));
			cSama.LooSõnest("DejaVu Serif;16.5;3;#000080;0");
			Assert.False(cKiri.Võrdle(cSama));
			Assert.Equal(16.5f, cSama.TooKiri(100, true).Size, 3);
		}

		[Fact]
		public void Joonistamine_näitab_kirjavärvi_esiletõstu_valikut_ja_kursorit(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				Bitmap bm = Väli<Bitmap>(cÜmbris, "m_bmGraafika");
				// Counts the pixels of exactly colour v inside r in the offscreen bitmap that the
				// view is drawn from.
				System.Func<Color, Rectangle, int> Loe = (v, r) => {
					int n = 0;
					for(int x = r.Left; x < r.Right; x++) for(int y = r.Top; y < r.Bottom; y++) if(bm.GetPixel(x, y).ToArgb() == v.ToArgb()) n++;
					return n;
				};
				List<RIDA> arrR = Read(cÜmbris);
				// The test's arithmetic has rows starting 4 pixels into the bitmap, with 3 pixels
				// between the first row and the second.
				Rectangle rRida2 = new Rectangle(4, 4 + arrR[0].m_nKõrgus + 3, 700, arrR[1].m_nKõrgus);
				// Pealkiri on tumesinine, teises reas kollane esiletõst
				Assert.True(Loe(Color.FromArgb(0, 0, 128), new Rectangle(0, 0, bm.Width, 4 + arrR[0].m_nKõrgus)) > 20);
				Assert.True(Loe(Color.Yellow, rRida2) > 200);
				Assert.Equal(0, Loe(SystemColors.Highlight, rRida2));

				// Vaate Paint joonistab uuesti
				using(Graphics g = Graphics.FromImage(bm)) g.Clear(Color.White);
				// Clearing the bitmap first shows that the yellow counted next comes from this
				// OnPaint call and not from the earlier drawing.
				Control cVaade = cÜmbris.Controls[0];
				using(Graphics g = cVaade.CreateGraphics()) Kutsu(cVaade, "OnPaint", new PaintEventArgs(g, cVaade.ClientRectangle));
				Assert.True(Loe(Color.Yellow, rRida2) > 200);

				cÜmbris.Focus();
				Application.DoEvents();
				Assert.True(cÜmbris.Focused);
				// After select-all, the second row is covered by the highlight colour; Ctrl+Home
				// then removes every highlighted pixel there.
				cÜmbris.ValiKõik();
				Assert.True(Loe(SystemColors.Highlight, rRida2) > 2000);
				// Kursor on viimase rea esimese elemendi ees (ValiKõik viib selle lõppu)
				Klahv(cÜmbris, Keys.Home | Keys.Control);
				Assert.Equal(0, Loe(SystemColors.Highlight, rRida2));
				ELEMENT cE = arrR[0].m_arrELEMENT[0];
				// A dark grey strip two pixels wide at the first element's left edge is the drawn
				// cursor.
				Assert.True(Loe(Color.FromArgb(32, 32, 32), new Rectangle(4 + cE.m_ptPositsioon.X, 4, 2, arrR[0].m_nKõrgus)) > 10);
			}
		}

		[Fact]
		public void Kitsam_aken_reastab_teksti_uuesti(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				int nRead = Read(cÜmbris).Count;
				// The narrower window has to produce more rows, and no row may end past the view's
				// client width less 8.
				cAken.Width = 500;
				Application.DoEvents();
				Assert.True(Read(cÜmbris).Count > nRead);
				int nLaius = cÜmbris.Controls[0].ClientSize.Width - 8;
				Assert.All(Read(cÜmbris), r => Assert.True(r.m_arrELEMENT.Last().m_ptPositsioon.X + r.m_arrELEMENT.Last().m_cSuurus.Width <= nLaius));
			}
		}
	}
}
