/*
 * Drives each user job through the real RaamAken window and its TekstiboksÜmbris: opening files,
 * zoom, search, copying, select-all, keyboard and mouse navigation, and wheel scrolling. Private
 * handlers are called by reflection through Abi, and Abi's timer helpers answer message boxes and
 * file dialogs. The assertions then read the editor's private state after each action.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using e2_Raamat.tekst;
using Xunit;
using static e2_Raamat.Tests.Abi;

namespace e2_Raamat.Tests
{
	/// <summary>
	/// One test a job, through RaamAken and TekstiboksÜmbris as the program joins them.
	/// </summary>
	public class TööTestid
	{
		[Fact]
		public void Aken_käivitub_menüüde_tööriistariba_otsingu_tekstivaate_ja_olekuribaga(){
			using(RaamAken cAken = LooAken()){
				Assert.Equal(new[] { "&Fail", "&Redigeeri" }, Väli<MenuStrip>(cAken, "Menüüriba").Items.Cast<ToolStripItem>().Select(i => i.Text));
				Assert.Equal("&Ava...", Väli<ToolStripMenuItem>(cAken, "FailAvaÜksus").Text);
				Assert.Equal(new Size(32, 32), Väli<ToolStripButton>(cAken, "AvaNupp").Image.Size);
				Assert.Equal(new Size(32, 32), Väli<ToolStripButton>(cAken, "KopeeriNupp").Image.Size);
				Assert.NotNull(cAken.Icon);
				Assert.Equal("100%", cAken.SuumiLiitboks.Text);
				OtsingRiba cOtsing = Väli<OtsingRiba>(cAken, "otsingRiba");
				Assert.Equal(new Size(16, 16), Väli<PictureBox>(cOtsing, "m_cPilt").Image.Size);
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				Assert.IsType<TekstiboksVaade>(cÜmbris.Controls[0]);
				Assert.True(cÜmbris.Controls[0].Width > 0);
				// Tühi dokument on üks reavahetus; kopeerida pole midagi
				Assert.IsType<ELENTER>(Assert.Single(Assert.Single(Read(cÜmbris)).m_arrELEMENT));
				Assert.False(Väli<ToolStripButton>(cAken, "KopeeriNupp").Enabled);
				// The status bar counts column and row from 1, so an empty document reports (1,
				// 1).
				Assert.Equal((1, 1), Olek(cAken));
			}
		}

		[Fact]
		public void Dokument_avaneb_ja_küljendatakse_lõikudeks(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				List<PARAGRAAF> arrP = Väli<List<PARAGRAAF>>(cÜmbris, "m_arrPARAGRAAF");
				// The sample's five paragraphs carry these alignments in file order.
				Assert.Equal(new[] { PARAGRAAF.HoriJoondus.KESK, PARAGRAAF.HoriJoondus.VASAK, PARAGRAAF.HoriJoondus.RÖÖP, PARAGRAAF.HoriJoondus.PAREM, PARAGRAAF.HoriJoondus.VASAK },
					arrP.Select(p => p.m_Joondus).ToArray());
				Assert.EndsWith("naidis.e2r", cAken.Text);
				// Võrdsed {F} seaded jagavad ühte kirja: pealkiri, tavaline, alaindeks, kaldkiri
				Assert.Equal(4, Väli<List<KIRI>>(cÜmbris, "m_arrJooksevKiri").Count);
				// ELPILT sizes scale by zoom / 100, so at the starting 100% the picture keeps 32
				// by 32.
				Assert.Equal(new Size(32, 32), arrP[3].m_arrELEMENT.OfType<ELPILT>().Single().m_cSuurus);

				// Iga lõik on oma ridades, samas järjekorras, ja iga rida lõpeb vaate laiuses
				List<RIDA> arrR = Read(cÜmbris);
				// The distinct paragraphs of the rows must match the paragraph list in order.
				// Equal element totals show that wrapping neither drops nor duplicates elements.
				Assert.Equal(arrP, arrR.Select(r => r.m_PARAGRAAF).Distinct());
				Assert.Equal(arrP.Sum(p => p.m_arrELEMENT.Count), arrR.Sum(r => r.m_arrELEMENT.Count));
				int nLaius = cÜmbris.Controls[0].ClientSize.Width - 8;
				Assert.All(arrR, r => Assert.True(r.m_arrELEMENT.Last().m_ptPositsioon.X + r.m_arrELEMENT.Last().m_cSuurus.Width <= nLaius));
				RIDA cPildiRida = arrR.Single(r => r.m_arrELEMENT.OfType<ELPILT>().Any());
				// Paiguta counts the picture for the row height but not for the ascent or the text
				// height, so the text beside it stays shorter than 32.
				Assert.Equal(32, cPildiRida.m_nKõrgus);
				Assert.True(cPildiRida.m_nTekstiKõrgus < 32 && cPildiRida.m_nTõus > 0);
			}
		}

		[Fact]
		public void Vale_vorminguga_fail_annab_teate_ja_dokument_jääb(){
			string strFail = Path.GetTempFileName();
			// Plain text must be refused with a message, and the sample's five paragraphs stay.
			File.WriteAllText(strFail, "Tere");
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				Assert.Equal("Faili formaat ei sobi!", Teade(() => Kutsu(cÜmbris, "AvaFail", strFail)));
				Assert.Equal(5, Väli<List<PARAGRAAF>>(cÜmbris, "m_arrPARAGRAAF").Count);
				// Pooleli katkenud fail: lugemine katkeb pärast esimest lõiku, avatud dokument jääb
				File.WriteAllText(strFail, "E2R1<1{F:DejaVu Sans;11;0;#000000;0}{M:A}{N}><1{M:B");
				// This path goes through the open dialog that AvaDokument shows; ValiFail types
				// the file name and confirms it.
				Assert.Equal("Faili formaat ei sobi!", Teade(() => ValiFail(strFail, cÜmbris.AvaDokument)));
				Application.DoEvents();
				Assert.Equal(5, Väli<List<PARAGRAAF>>(cÜmbris, "m_arrPARAGRAAF").Count);
				// A search for a word of the sample that raises no message shows that its text is
				// still loaded.
				Assert.Null(Teade(() => cAken.Otsi("tulemast")));
			}
			// The file is deleted only after the window is disposed, outside the using block.
			File.Delete(strFail);
		}

		[Fact]
		public void Suum_loendist_ja_trükitud_väärtusega_reastab_uuesti(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				ELMÄRK cMärk = Väli<List<PARAGRAAF>>(cÜmbris, "m_arrPARAGRAAF")[1].m_arrELEMENT.OfType<ELMÄRK>().First();
				int nLaius = cMärk.m_cSuurus.Width;
				int nRead = Read(cÜmbris).Count;

				// Choosing 300% sets the wrapper's zoom. The test allows 2.5 to 3.5 times the 100%
				// width rather than exactly 3.
				cAken.SuumiLiitboks.SelectedItem = "300%";
				Assert.Equal(300, Väli<int>(cÜmbris, "m_nSuum"));
				Assert.InRange(cMärk.m_cSuurus.Width, nLaius * 5 / 2, nLaius * 7 / 2);
				Assert.True(Read(cÜmbris).Count > nRead);

				cAken.SuumiLiitboks.Text = "140%";
				KeyEventArgs cEnter = new KeyEventArgs(Keys.Return);
				// Enter in the combo box applies the typed text; the handler suppresses the key
				// press and writes the value back with a percent sign.
				Kutsu(cAken, "SuumiLiitboks_KeyDown", cAken.SuumiLiitboks, cEnter);
				Assert.Equal(140, Väli<int>(cÜmbris, "m_nSuum"));
				Assert.True(cEnter.SuppressKeyPress);
				Assert.Equal("140%", cAken.SuumiLiitboks.Text);
			}
		}

		[Fact]
		public void Suum_väljaspool_vahemikku_või_mitte_arvuna_keelatakse(){
			using(RaamAken cAken = AvaNäidis()){
				// 401 and 9 fall outside 10 to 400, and the trailing percent sign is accepted.
				// Letters and an empty box are not integers. Each refusal leaves the zoom at 100.
				foreach(var (strSisend, strTeade) in new[] { ("401", "Suumi väärtus 10-400ni."), ("9%", "Suumi väärtus 10-400ni."), ("abc", "Täisarv reguleerib!"), ("", "Täisarv reguleerib!") }){
					cAken.SuumiLiitboks.Text = strSisend;
					Assert.Equal(strTeade, Teade(() => Kutsu(cAken, "SuumiLiitboks_KeyDown", cAken.SuumiLiitboks, new KeyEventArgs(Keys.Return))));
					Assert.Equal(100, Väli<int>(Ümbris(cAken), "m_nSuum"));
				}
			}
		}

		[Fact]
		public void Otsing_leiab_esimese_sõna_jätkab_ja_alustab_algusest(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				OtsingRiba cOtsing = Väli<OtsingRiba>(cAken, "otsingRiba");
				TextBox cKast = Väli<TextBox>(cOtsing, "m_cOtsingBoks");
				System.Func<string, string> Otsi = strSõna => {
					cKast.Text = strSõna;
					return Teade(() => Kutsu(cOtsing, "M_cOtsingBoks_KeyDown", cKast, new KeyEventArgs(Keys.Return)));
				};

				// Värskelt avatud dokumendis on kursor 0 juures: esimene sõna leitakse
				Assert.Null(Otsi("E2-raamat"));
				// Valik returns (cursor, anchor), so the match E2-raamat runs from 0 to 9 with the
				// cursor at its end.
				Assert.Equal((9, 0), Valik(cÜmbris));
				string strSisu = Väli<string>(cÜmbris, "m_strSisu");
				int nTeine = strSisu.IndexOf("RAAMAT", 9);
				// Search ignores case, so "raamat" finds the uppercase RAAMAT that follows the
				// cursor at 9.
				Assert.Null(Otsi("raamat"));
				Assert.Equal((nTeine + 6, nTeine), Valik(cÜmbris));
				// With no further match ahead, the search starts over and finds raamat inside
				// E2-raamat, from 3 to 9.
				Assert.Null(Otsi("raamat"));
				Assert.Equal((9, 3), Valik(cÜmbris));
				Assert.Equal("Midagi ei leidnud!", Otsi("puudub"));
				// Kursor sõna sees: sõna, mis algab enne kursorit ja lõpeb pärast, leitakse
				Klahv(cÜmbris, Keys.Left);
				Assert.Null(Otsi("E2-raamat"));
				Assert.Equal((9, 0), Valik(cÜmbris));
			}
		}

		[Fact]
		public void Kopeeri_paneb_valitud_teksti_või_kursori_all_oleva_pildi_lõikelauale(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				// Searching selects the phrase, and the clipboard gets the document's own capital
				// in "See", not the search text's.
				cAken.Otsi("tulemast! see");
				Assert.True(Väli<ToolStripButton>(cAken, "KopeeriNupp").Enabled);
				Väli<ToolStripButton>(cAken, "KopeeriNupp").PerformClick();
				Assert.Equal("tulemast! See", Clipboard.GetText());

				// Üksik kursor pildil lubab pildi kopeerida
				int nPilt = Väli<string>(cÜmbris, "m_strSisu").IndexOf('\x0001');
				// The test finds the picture's place in m_strSisu by the character '\x0001' and
				// sets the cursor there directly. Calling Värskenda is what makes the copy
				// commands follow it.
				SeaVäli(cÜmbris, "m_nKursor", nPilt);
				cÜmbris.Värskenda(true, false, false);
				Assert.True(Väli<ToolStripMenuItem>(cAken, "RedigeeriKopeeriÜksus").Enabled);
				Assert.False(Clipboard.ContainsImage());
				Väli<ToolStripMenuItem>(cAken, "RedigeeriKopeeriÜksus").PerformClick();
				// Mono's Clipboard.GetImage answers null within one process; ContainsImage tells
				Assert.True(Clipboard.ContainsImage());

				// Üksik kursor tekstil ei luba kopeerida
				Klahv(cÜmbris, Keys.Left);
				Assert.False(Väli<ToolStripButton>(cAken, "KopeeriNupp").Enabled);
			}
		}

		[Fact]
		public void Vali_kõik_valib_dokumendi_viimase_reavahetuseni(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				Väli<ToolStripMenuItem>(cAken, "RedigeeriValiKõikÜksus").PerformClick();
				int nKokku = Väli<string>(cÜmbris, "m_strSisu").Length;
				// Select-all puts the cursor on the last element, the final line break, and the
				// anchor at 0. That break is left out of the copy, which therefore ends without a
				// newline.
				Assert.Equal((nKokku - 1, 0), Valik(cÜmbris));
				cÜmbris.KopeeriLõikelauda();
				string strTekst = Clipboard.GetText();
				// Line breaks copy as \n and tabs as \t.
				Assert.StartsWith("e2-Raamat\nTere tulemast!", strTekst);
				Assert.Contains("Tabulaator:\tsiin.\n", strTekst);
				Assert.EndsWith("vajuta Enter.", strTekst);
			}
		}

		[Fact]
		public void Klahvid_liigutavad_kursorit_valivad_ja_olekuriba_näitab_veergu_ja_rida(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				Klahv(cÜmbris, Keys.Right);
				Klahv(cÜmbris, Keys.Right);
				// Right without Shift moves the cursor and the anchor together; the status bar
				// shows column 3 for index 2.
				Assert.Equal((2, 2), Valik(cÜmbris));
				Assert.Equal((3, 1), Olek(cAken));
				Klahv(cÜmbris, Keys.Down);
				Assert.Equal(2, Olek(cAken).nRida);
				int nAll = Valik(cÜmbris).nKursor;
				// Shift+Right moves only the cursor, and Escape then collapses the selection onto
				// it.
				Klahv(cÜmbris, Keys.Right | Keys.Shift);
				Klahv(cÜmbris, Keys.Right | Keys.Shift);
				Assert.Equal((nAll + 2, nAll), Valik(cÜmbris));
				Klahv(cÜmbris, Keys.Escape);
				Assert.Equal((nAll + 2, nAll + 2), Valik(cÜmbris));
				Klahv(cÜmbris, Keys.Home);
				Assert.Equal(1, Olek(cAken).nVeerg);
				Klahv(cÜmbris, Keys.Up);
				Assert.Equal((0, 0), Valik(cÜmbris));
				// Ctrl+End goes to the last element, at index length - 1; Right there stays put,
				// and the status row equals the row count.
				Klahv(cÜmbris, Keys.End | Keys.Control);
				int nViimane = Väli<string>(cÜmbris, "m_strSisu").Length - 1;
				Assert.Equal(nViimane, Valik(cÜmbris).nKursor);
				Assert.Equal(Read(cÜmbris).Count, Olek(cAken).nRida);
				Klahv(cÜmbris, Keys.Right);
				Assert.Equal(nViimane, Valik(cÜmbris).nKursor);
				// Keys.Prior is Page Up, which has to leave the last row.
				Klahv(cÜmbris, Keys.Prior);
				Assert.True(Olek(cAken).nRida < Read(cÜmbris).Count);
				Klahv(cÜmbris, Keys.Home | Keys.Control);
				Assert.Equal((0, 0), Valik(cÜmbris));
			}
		}

		[Fact]
		public void Hiir_paigutab_kursori_lohistamine_valib_ja_topeltklõps_valib_sõna(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				TekstiboksVaade cVaade = (TekstiboksVaade)cÜmbris.Controls[0];
				List<RIDA> arrR = Read(cÜmbris);
				// Teise rea ("Tere tulemast! …") kolmanda elemendi keskpunkt vaates
				RIDA cRida = arrR[1];
				// The test's arithmetic places rows 4 pixels from the view's top and left, with 3
				// pixels after the first row, so nY is the middle of the second row.
				int nY = 4 + arrR[0].m_nKõrgus + 3 + cRida.m_nKõrgus / 2;
				System.Func<int, int> X = n => 4 + cRida.m_arrELEMENT[n].m_ptPositsioon.X + cRida.m_arrELEMENT[n].m_cSuurus.Width / 2;
				// One character per element lets the first row's element count serve as the
				// m_strSisu index of the second row's first element.
				int nAlgus = arrR[0].m_arrELEMENT.Count;

				// Klõps annab klaviatuuri fookuse ümbrisele
				Väli<TextBox>(Väli<OtsingRiba>(cAken, "otsingRiba"), "m_cOtsingBoks").Focus();
				Application.DoEvents();
				Assert.False(cÜmbris.Focused);
				// A click on an element's centre puts the cursor before that element: index nAlgus
				// + 2, and status column 3 of row 2.
				Kutsu(cVaade, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, X(2), nY, 0));
				Assert.True(cÜmbris.Focused);
				Assert.Equal((nAlgus + 2, nAlgus + 2), Valik(cÜmbris));
				Assert.Equal((3, 2), Olek(cAken));
				// Moving with the button held keeps the anchor at the click and moves only the
				// cursor.
				Kutsu(cVaade, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, X(7), nY, 0));
				Assert.Equal((nAlgus + 7, nAlgus + 2), Valik(cÜmbris));

				Kutsu(cVaade, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, X(2), nY, 0));
				Kutsu(cVaade, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, X(2), nY, 0));
				// "Tere" kuni tühikuni
				Assert.Equal((nAlgus + 4, nAlgus), Valik(cÜmbris));

				// Klõps kõige alla viib viimase elemendi juurde
				Kutsu(cVaade, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, cVaade.Height - 2, 0));
				Assert.Equal(Väli<string>(cÜmbris, "m_strSisu").Length - 1, Valik(cÜmbris).nKursor);
			}
		}

		[Fact]
		public void Ratas_kerib_suurendatud_dokumenti_ja_peatub_algul(){
			using(RaamAken cAken = AvaNäidis()){
				TekstiboksÜmbris cÜmbris = Ümbris(cAken);
				VScrollBar cKerija = Väli<VScrollBar>(cÜmbris, "m_cVertKerimisriba");
				// At 100% the sample fits the view, so the scroll bar has no range.
				Assert.Equal(0, cKerija.Maximum);
				cÜmbris.Suumi(400);
				Assert.True(cKerija.Maximum > 120);
				// A delta of -120, one notch down, scrolls by 60. The two notches up then stop at
				// 0 instead of going on to -60.
				Kutsu(cÜmbris, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
				Assert.Equal(60, cKerija.Value);
				Kutsu(cÜmbris, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
				Kutsu(cÜmbris, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
				Assert.Equal(0, cKerija.Value);
			}
		}
	}
}
