/*
 * Holds a document as paragraphs of elements (ELMÄRK, ELTÜHIK, ELTAB, ELENTER, ELPILT), lays them
 * into rows and draws them with GDI into an offscreen bitmap that is then copied onto an inner
 * view control. A position is one cursor index counted through all elements in order, and
 * m_nShiftKursor is the selection anchor. Keyboard, mouse, search and select-all handlers only
 * move these two indices and then call Värskenda. Värskenda recomputes scroll ranges, scrolls the
 * cursor into view when asked, and calls Joonista to paint rows, selection and cursor. AvaFail
 * parses a tagged UTF-8 file into paragraphs and Suumi recomputes element sizes for a zoom; both
 * reflow rows through ReastaElemendid before redrawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace e2_Raamat.tekst
{
    /// <summary>
    /// Composite control: m_cVaade shows the finished picture, the two scroll bars set its pixel
    /// offset, and this control receives keys, wheel and focus events. The constructor subscribes
    /// only to the wheel, so clicks and drags come in through the public HiirAlla, HiirLiiguta and
    /// HiirTopeltAlla methods.
    /// </summary>
    public class TekstiboksÜmbris : Control
    {
        // --------------------------------------------------------------------------------------------------------------
        // Omadused

        // Tekstiboksja pinna haldamine (sisu kuvamine, kerimisribad)
        private TekstiboksVaade m_cVaade;
        /// <summary>
        /// Scroll bar values are pixel offsets into the content; Joonista and TooKursorPunktist
        /// subtract them from every element position.
        /// </summary>
        private HScrollBar m_cHoriKerimisriba;
        private VScrollBar m_cVertKerimisriba;

        // Tekstielement
        private int m_nKursor;						// indeks tekstielementidele, kuhu tekst näib kirjutatuna olevat
        /// <summary>
        /// Paragraphs own the element sequence; TooMaksKursor, TooValitudElement, KopeeriLõikelauda
        /// and LooOtsitavSisu count indices through these lists.
        /// </summary>
        private List<PARAGRAAF> m_arrPARAGRAAF;				// paragrahvid koos seotud tekstielementidega
        /// <summary>
        /// Drawing, hit testing and line-based key moves count indices through the rows instead. An
        /// index is used both ways, so the rows must list the same elements in the same order as
        /// the paragraphs.
        /// </summary>
        private List<RIDA> m_arrRIDA;				// muudetav reakett (koostatakse vaatamiseks)
        /// <summary>
        /// The selection is the half-open range from the smaller of m_nKursor and m_nShiftKursor up
        /// to the larger; equal values mean no selection. With cursor 7 and anchor 3, elements 3 to
        /// 6 are selected.
        /// </summary>
        private int m_nShiftKursor;					// valitud ala algus (või lõpp)
        /// <summary>
        /// Spacing in pixels at 100% zoom; every use computes m_nReaVahe * m_nSuum / 100 with
        /// integer division, so 3 becomes 4 at 150% (4.5 truncated) and 1 at 50%.
        /// </summary>
        private int m_nReaVahe;						// Tekstiridade vahe, korrutatakse suumiga
        /// <summary>
        /// Zoom in percent, 100 at start; it is passed to the font and size calculations and shown
        /// in the form's zoom box by Värskenda.
        /// </summary>
        private int m_nSuum;
        /// <summary>
        /// Left and top margin in pixels, added to every drawn position; Värskenda adds it twice to
        /// the content size and subtracts it twice from the visible size.
        /// </summary>
        private Point m_ptServad;

        // Otsingu jaoks
        private string m_strSisu;
        /// <summary>
        /// Font list shared by all elements, each of which stores an index into it in m_nKiri.
        /// AvaFail rebuilds it without duplicates, and index 0 must exist before LooEnter runs.
        /// </summary>
        private List<KIRI> m_arrJooksevKiri;					// Dokumendis kasutatavad kirjad
        /// <summary>
        /// Offscreen buffer sized to m_cVaade's client area by Küljenda. Värskenda paints into it
        /// through m_gGraafika and then copies it to the view in one DrawImage.
        /// </summary>
        private Bitmap m_bmGraafika;
        private Graphics m_gGraafika;

        #region Algratta tegevus

        /// <summary>
        /// Order matters here. One default KIRI must be in the list before LooEnter, whose
        /// line-break element refers to font 0. LooEnter must run before LooOtsitavSisu, so that
        /// the search text has a character for that element.
        /// </summary>
        public TekstiboksÜmbris()
        {
            m_cVaade = new TekstiboksVaade();
            m_cHoriKerimisriba = new HScrollBar();
            // SmallChange is the step for the arrow buttons. LargeChange 60 is also the page size
            // that Värskenda adds to Maximum, and the wheel handler steps by the same 60.
            m_cHoriKerimisriba.SmallChange = 30;
            m_cHoriKerimisriba.LargeChange = 60;
            m_cVertKerimisriba = new VScrollBar();
            m_cVertKerimisriba.SmallChange = 30;
            m_cVertKerimisriba.LargeChange = 60;
            Controls.Add(m_cVaade);
            Controls.Add(m_cHoriKerimisriba);
            Controls.Add(m_cVertKerimisriba);
            // A 1×1 bitmap gives m_gGraafika a valid target until the first layout, when Küljenda
            // replaces both with view-sized ones.
            m_bmGraafika = new Bitmap(1, 1);
            m_gGraafika = Graphics.FromImage(m_bmGraafika);

            m_nKursor = 0;
            m_nShiftKursor = 0;
            m_arrPARAGRAAF = new List<PARAGRAAF>();
            m_arrRIDA = new List<RIDA>();
            m_nSuum = 100;
            m_ptServad = new Point(4, 4);
            m_nReaVahe = 3;

            // Kirjade loend
            m_arrJooksevKiri = new List<KIRI>();											// Kõigi paragraafide kirjad
            m_arrJooksevKiri.Add(new KIRI());

            LooEnter();
            LooOtsitavSisu();

            // Resize and Layout both run Küljenda, so the scroll bars and the offscreen bitmap
            // follow every size change.
            Layout += TekstiboksÜmbris_Layout;
            Resize += TekstiboksÜmbris_Resize;
            KeyDown += TekstiboksÜmbris_KeyDown;
            GotFocus += TekstiboksÜmbris_GotFocus;
            LostFocus += TekstiboksÜmbris_LostFocus;
            m_cHoriKerimisriba.Scroll += m_cHoriKerimisriba_Scroll;
            m_cVertKerimisriba.Scroll += m_cVertKerimisriba_Scroll;
            MouseWheel += TekstiboksÜmbris_MouseWheel;
        }
        /// <summary>
        /// A left double-click selects. An existing selection is kept as its ordered bounds;
        /// otherwise TooValitudIndeksid finds the word around the cursor. The anchor gets the start
        /// and the cursor the end, and Värskenda runs with bBlokeeriKursor set so the anchor is not
        /// reset to the cursor.
        /// </summary>
        public void HiirTopeltAlla(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int nV1, nV2;
                TooValitudIndeksid(out nV1, out nV2);
                m_nShiftKursor = nV1;
                m_nKursor = nV2;
                Värskenda(true, true, false);
            }
        }

        #endregion

        #region Sündmused

        #region Vaate sündmused

        /// <summary>
        /// Each wheel notch scrolls 60 pixels and is clamped to the range the bar itself reaches,
        /// Minimum..Maximum-LargeChange+1, because setting Value outside Minimum..Maximum throws.
        /// </summary>
        private void TekstiboksÜmbris_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (m_cVertKerimisriba.Value - 60 >= m_cVertKerimisriba.Minimum)
                {
                    m_cVertKerimisriba.Value -= 60;
                }
                else
                {
                    m_cVertKerimisriba.Value = m_cVertKerimisriba.Minimum;
                }
            }
            else
            {
                if (m_cVertKerimisriba.Value + 60 <= m_cVertKerimisriba.Maximum - m_cVertKerimisriba.LargeChange + 1)
                {
                    m_cVertKerimisriba.Value += 60;
                }
                else
                {
                    m_cVertKerimisriba.Value = Math.Max(m_cVertKerimisriba.Minimum, m_cVertKerimisriba.Maximum - m_cVertKerimisriba.LargeChange + 1);
                }
            }
            // Redraws without bNäitaKursor, so the view is not pulled back to the cursor, and with
            // bBlokeeriKursor, so the selection survives.
            Värskenda(false, true, false);
        }
        /// <summary>
        /// Both scroll-bar handlers only redraw, because Joonista reads the bar values directly
        /// when it positions rows.
        /// </summary>
        void m_cVertKerimisriba_Scroll(object sender, ScrollEventArgs e)
        {
            Värskenda(false, true, false);
        }
        void m_cHoriKerimisriba_Scroll(object sender, ScrollEventArgs e)
        {
            Värskenda(false, true, false);
        }
        /// <summary>
        /// Focus changes need a redraw because Joonista draws the cursor only while the control is
        /// Focused.
        /// </summary>
        void TekstiboksÜmbris_LostFocus(object sender, EventArgs e)
        {
            Värskenda(false, true, false);
        }

        void TekstiboksÜmbris_GotFocus(object sender, EventArgs e)
        {
            Värskenda(false, true, false);
        }
        /// <summary>
        /// Forwards the key with the Shift and Control flags; IsInputKey makes sure arrows, Tab and
        /// Escape reach this handler.
        /// </summary>
        void TekstiboksÜmbris_KeyDown(object sender, KeyEventArgs e)
        {
            KlahvAlla(e.KeyCode, e.Shift, e.Control);
        }

        void TekstiboksÜmbris_Resize(object sender, EventArgs e)
        {
            Küljenda();
        }

        private void TekstiboksÜmbris_Layout(object sender, LayoutEventArgs e)
        {
            Küljenda();
        }

        /// <summary>
        /// The view takes the client area minus one scroll-bar height at the bottom and one width
        /// at the right. The horizontal bar fills the bottom strip and the vertical bar the right
        /// strip, which leaves the lower right corner empty.
        /// </summary>
        private void Küljenda()
        {
            Size cSuurus = ClientSize;
            int nKerimisriba = SystemInformation.HorizontalScrollBarHeight;
            int nKerimisribaLaius = SystemInformation.VerticalScrollBarWidth;

            // Loo vaatealale koht
            m_cVaade.SetBounds(
                0, 0,					// Koordinaadid
                cSuurus.Width - nKerimisribaLaius, cSuurus.Height - nKerimisriba		// Suurus
                );

            // Kerimisribade asukoha määramine
            m_cHoriKerimisriba.SetBounds(0, cSuurus.Height - nKerimisriba, cSuurus.Width - nKerimisribaLaius, nKerimisriba);
            m_cVertKerimisriba.SetBounds(cSuurus.Width - nKerimisribaLaius, 0, nKerimisribaLaius, cSuurus.Height - nKerimisriba);

            // Loo uuesti pilt, mis on sama suur kui vaate ala
            if (m_cVaade.ClientSize.Width > 0)
            {
                if (m_cVaade.ClientSize.Height > 0)
                {
                    m_bmGraafika.Dispose();
                    m_bmGraafika = new Bitmap(m_cVaade.ClientSize.Width, m_cVaade.ClientSize.Height);
                    m_gGraafika.Dispose();
                    m_gGraafika = Graphics.FromImage(m_bmGraafika);
                }
            }
        }

        #endregion

        #endregion

        #region Tekstielementide loomine

        /// <summary>
        /// Builds the empty document: one paragraph holding a single ELENTER with font 0, and one
        /// row that refers to that paragraph and holds the same element object. The paragraph then
        /// lays out its rows with width 0. Joonista reads the first element of the first row, so
        /// the document needs at least this one element.
        /// </summary>
        private void LooEnter()
        {
            // Reavahetuse element
            ELENTER cENTER = new ELENTER();
            cENTER.m_nKiri = 0;													// Viitab kirjale kirjade loendis
            // The element gets its size for the current zoom before any rows are laid out.
            cENTER.ArvutaSuurus(m_arrJooksevKiri, m_nSuum);

            // Lisab paragraafile tekstielement
            PARAGRAAF cPARAGRAAF = new PARAGRAAF();
            cPARAGRAAF.m_arrELEMENT.Add(cENTER);
            m_arrPARAGRAAF.Add(cPARAGRAAF);
            RIDA cRIDA = new RIDA();
            cRIDA.m_PARAGRAAF = cPARAGRAAF;
            cRIDA.m_arrELEMENT.Add(cENTER);
            m_arrRIDA.Add(cRIDA);
            cPARAGRAAF.ReastaRead(m_arrRIDA, 0);
        }

        #endregion


        /// <summary>
        /// Dragging with the left button moves only the cursor. bBlokeeriKursor keeps the anchor
        /// where HiirAlla put it, so the selection stretches between the press point and the mouse.
        /// </summary>
        public void HiirLiiguta(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_nKursor = TooKursorPunktist(e.Location);
                Värskenda(true, true, false);
            }
        }

        // Windows API funktsiooni alapunktidele langevad klahvi nimed
        // http://msdn.microsoft.com/en-us/library/system.windows.forms.keys(v=vs.80).aspx
        private void KlahvAlla(Keys Klahv, bool bShiftAll, bool bCtrlAll)
        {
            // Aktiveeri/deaktiveeri toiminguid
            switch (Klahv)
            {
                // Escape sets the anchor to the cursor, which ends the selection. The redraw does
                // not scroll to the cursor.
                case Keys.Escape:
                    // Tühjendab valiku
                    m_nShiftKursor = m_nKursor;
                    Värskenda(false, false, false);
                    break;
                // Page Up walks upward from the cursor's row, adding row heights until they exceed
                // the view height; the row where that happens, or row 0, becomes the target. With
                // a view of 400 and rows of 20, starting from row 30 the sum passes 400 at row 10
                // (21 rows, 420 pixels), so the cursor goes to row 10.
                case Keys.Prior: // Page Up
                    // Liigutab kursorit 1 lehekülje võrra ülespoole
                    int nElementideRidaAlgus = TooValitudElemendiRida();

                    // Leiab rea, kuhu mahub kõik jooksvast reast ülespoole
                    int nRidaAlgus = 0;
                    int nRunPikkus = 0;
                    for (int nRida = nElementideRidaAlgus; nRida >= 0; nRida--)
                    {
                        nRunPikkus += m_arrRIDA[nRida].m_nKõrgus;
                        nRidaAlgus = nRida; // puhkeb välja, kui aken täis saab

                        if (nRunPikkus > m_cVaade.ClientSize.Height) break;
                    }

                    // The column to keep comes from TooValitudElement, the element at the smaller
                    // of cursor and anchor, while the row came from m_nKursor.
                    ELEMENT cC = TooValitudElement();

                    // On the first row there is no row above, so the cursor goes to index 0.
                    if (nElementideRidaAlgus == 0)
                    {
                        // Järelikult liigutame kursori dokumendi algusse
                        m_nKursor = 0;
                        Värskenda(true, false, bShiftAll);
                        break;
                    }

                    // Leiab kursori asukoha rea tasemel
                    int nVahePikkus = 0;
                    // Scans every element with a running global index and, in the target row only,
                    // picks the element whose horizontal span holds the old element's X. Until a
                    // span matches, any element starting at or left of X becomes the pick, so a
                    // column past the row's end lands on its last element. Example: X 57 against
                    // elements at 0, 20 and 40, each 15 wide, matches no span and ends on the
                    // element at 40.
                    int nVahePealmine = 0;
                    for (int ri = 0; ri < m_arrRIDA.Count; ri++)
                    {
                        RIDA cR = m_arrRIDA[ri];
                        for (int el = 0; el < cR.m_arrELEMENT.Count; el++)
                        {
                            if (ri == nRidaAlgus)
                            {
                                // Järelikult on tegu soovitud reaga
                                ELEMENT cE = cR.m_arrELEMENT[el];
                                // Vaata kas mahub elemendi sisse
                                if (cC.m_ptPositsioon.X >= cE.m_ptPositsioon.X &&
                                    cC.m_ptPositsioon.X <= cE.m_ptPositsioon.X + cE.m_cSuurus.Width)
                                {
                                    // Mahub elementi sisse
                                    nVahePikkus = nVahePealmine;
                                    // This break leaves only the element loop. Later rows are
                                    // still scanned but never equal the target row, so the chosen
                                    // index stays.
                                    break;
                                }
                                else if (el == 0 && cC.m_ptPositsioon.X < cE.m_ptPositsioon.X)
                                {
                                    // Vasakpoolne element rida asetseb õige koha peal
                                    nVahePikkus = nVahePealmine;
                                }
                                else if (cC.m_ptPositsioon.X >= cE.m_ptPositsioon.X)
                                {
                                    // Paremapoolsed tuuakse koha peale
                                    nVahePikkus = nVahePealmine;
                                }
                            }
                            nVahePealmine++;
                        }
                    }

                    m_nKursor = nVahePikkus;
                    Värskenda(true, false, bShiftAll);
                    break;
                // Page Down mirrors Page Up: row heights are summed downward from the cursor's row
                // until they exceed the view height, and the last row reached becomes the target.
                case Keys.Next: // Page Down
                    // Liigutab kursorit 1 lehekülje võrra allapoole
                    int nElementide = TooValitudElemendiRida();

                    // Leiab rea, kuhu mahub kõik jooksvast reast allapoole
                    int nRA = 0;
                    int nRP = 0;
                    for (int nRida = nElementide; nRida < m_arrRIDA.Count; nRida++)
                    {
                        nRP += m_arrRIDA[nRida].m_nKõrgus;
                        nRA = nRida; // puhkeb välja, kui aken täis saab

                        if (nRP > m_cVaade.ClientSize.Height) break;
                    }

                    ELEMENT cN = TooValitudElement();

                    // On the last row the cursor goes to the last index, TooMaksKursor() - 1.
                    if (nElementide == m_arrRIDA.Count - 1)
                    {
                        // Järelikult liigutame kursori dokumendi lõppu
                        m_nKursor = TooMaksKursor() - 1;
                        Värskenda(true, false, bShiftAll);
                        break;
                    }

                    // Leiab kursori asukoha rea tasemel
                    int nVK = TooMaksKursor() - 1;
                    int nVP = 0;
                    for (int ri = 0; ri < m_arrRIDA.Count; ri++)
                    {
                        RIDA cRd = m_arrRIDA[ri];
                        for (int el = 0; el < cRd.m_arrELEMENT.Count; el++)
                        {
                            if (ri == nRA)
                            {
                                // Järelikult on tegu soovitud reaga
                                ELEMENT cE = cRd.m_arrELEMENT[el];
                                // Vaata kas mahub elemendi sisse
                                if (cN.m_ptPositsioon.X >= cE.m_ptPositsioon.X &&
                                    cN.m_ptPositsioon.X <= cE.m_ptPositsioon.X + cE.m_cSuurus.Width)
                                {
                                    // Mahub elementi sisse
                                    nVK = nVP;
                                    break;
                                }
                                else if (el == 0 && cN.m_ptPositsioon.X < cE.m_ptPositsioon.X)
                                {
                                    // Vasakpoolne element rida asetseb õige koha peal
                                    nVK = nVP;
                                }
                                else if (cN.m_ptPositsioon.X >= cE.m_ptPositsioon.X)
                                {
                                    // Paremapoolsed tuuakse koha peale
                                    nVK = nVP;
                                }
                            }
                            nVP++;
                        }
                    }

                    m_nKursor = nVK;
                    Värskenda(true, false, bShiftAll);
                    break;
                // Up uses the same column match on the row just above the cursor's row; from row 0
                // the cursor goes to the document start.
                case Keys.Up:
                    // Kursor ülespoole
                    ELEMENT cU = TooValitudElement();
                    int nY = TooValitudElemendiRida();
                    if (nY == 0)
                    {
                        // Järelikult liigutame kursori dokumendi algusse
                        m_nKursor = 0;

                        Värskenda(true, false, bShiftAll);
                        break;
                    }
                    // Leiab kursori asukoha rea tasemel
                    int nPikkus = 0;
                    int nPealmine = 0;
                    for (int ri = 0; ri < m_arrRIDA.Count; ri++)
                    {
                        RIDA cR = m_arrRIDA[ri];
                        for (int el = 0; el < cR.m_arrELEMENT.Count; el++)
                        {
                            if (ri == nY - 1)
                            {
                                // Järelikult on tegu soovitud reaga
                                ELEMENT cE = cR.m_arrELEMENT[el];
                                // Vaata kas mahub elemendi sisse
                                if (cU.m_ptPositsioon.X >= cE.m_ptPositsioon.X &&
                                    cU.m_ptPositsioon.X <= cE.m_ptPositsioon.X + cE.m_cSuurus.Width)
                                {
                                    // Mahub elementi sisse
                                    nPikkus = nPealmine;
                                    break;
                                }
                                else if (el == 0 && cU.m_ptPositsioon.X < cE.m_ptPositsioon.X)
                                {
                                    // Vasakpoolne element rida asetseb õige koha peal
                                    nPikkus = nPealmine;
                                }
                                else if (cU.m_ptPositsioon.X >= cE.m_ptPositsioon.X)
                                {
                                    // Paremapoolsed tuuakse koha peale
                                    nPikkus = nPealmine;
                                }
                            }
                            nPealmine++;
                        }
                    }

                    m_nKursor = nPikkus;
                    Värskenda(true, false, bShiftAll);
                    break;
                // Down matches the column on the row just below; from the last row the cursor goes
                // to the last index.
                case Keys.Down:
                    // Kursor allapoole
                    ELEMENT cD = TooValitudElement();
                    int n1Y = TooValitudElemendiRida();
                    if (n1Y == m_arrRIDA.Count - 1)
                    {
                        // Järelikult liigutame kursori dokumendi lõppu
                        m_nKursor = TooMaksKursor() - 1;

                        Värskenda(true, false, bShiftAll);
                        break;
                    }
                    // Leiab kursori asukoha rea tasemel
                    int n1Pikkus = TooMaksKursor() - 1;
                    int n1Pealmine = 0;
                    for (int ri = 0; ri < m_arrRIDA.Count; ri++)
                    {
                        RIDA cR = m_arrRIDA[ri];
                        for (int el = 0; el < cR.m_arrELEMENT.Count; el++)
                        {
                            if (ri == n1Y + 1)
                            {
                                // Järelikult on tegu soovitud reaga
                                ELEMENT cE = cR.m_arrELEMENT[el];
                                // Vaata kas mahub elemendi sisse
                                if (cD.m_ptPositsioon.X >= cE.m_ptPositsioon.X &&
                                    cD.m_ptPositsioon.X <= cE.m_ptPositsioon.X + cE.m_cSuurus.Width)
                                {
                                    // Mahub elementi sisse
                                    n1Pikkus = n1Pealmine;
                                    break;
                                }
                                else if (el == 0 && cD.m_ptPositsioon.X < cE.m_ptPositsioon.X)
                                {
                                    // Vasakpoolne element rida asetseb õige koha peal
                                    n1Pikkus = n1Pealmine;
                                }
                                else if (cD.m_ptPositsioon.X >= cE.m_ptPositsioon.X)
                                {
                                    // Paremapoolsed tuuakse koha peale
                                    n1Pikkus = n1Pealmine;
                                }
                            }
                            n1Pealmine++;
                        }
                    }

                    m_nKursor = n1Pikkus;
                    Värskenda(true, false, bShiftAll);
                    break;
                // Left and Right step one element and stop at 0 and at TooMaksKursor() - 1; at
                // those ends nothing is redrawn. Like every move here, the redraw passes
                // bShiftAll, so with Shift held the anchor stays and the selection grows.
                case Keys.Left:
                    if (m_nKursor > 0)
                    {
                        m_nKursor--;
                        Värskenda(true, false, bShiftAll);
                    }
                    break;
                case Keys.Right:
                    if (m_nKursor < TooMaksKursor() - 1)
                    {
                        m_nKursor++;
                        Värskenda(true, false, bShiftAll);
                    }
                    break;
                // Ctrl+Home goes to index 0. Otherwise the rows are walked with a global counter
                // while nE2 keeps the first index of the current row; when the counter reaches the
                // cursor, the cursor jumps to that row start.
                case Keys.Home:
                    if (bCtrlAll)
                    {
                        m_nKursor = 0;
                        Värskenda(true, false, bShiftAll);
                        break;
                    }
                    int n = 0;
                    for (int nRida = 0; nRida < m_arrRIDA.Count; nRida++)
                    {
                        RIDA cRida = m_arrRIDA[nRida];
                        int nE2 = n;
                        for (int el = 0; el < cRida.m_arrELEMENT.Count; el++)
                        {
                            if (n == m_nKursor)
                            {
                                m_nKursor = nE2;
                                Värskenda(true, false, bShiftAll);
                                // Return rather than break, because break would leave only the
                                // inner loop and the outer row loop would go on.
                                return;
                            }
                            n++;
                        }
                    }
                    break;
                // Ctrl+End goes to the last index. Otherwise the cursor goes to the last element
                // of its row, the row's first index plus its count minus one: a row starting at 20
                // with 8 elements gives 27.
                case Keys.End:
                    if (bCtrlAll)
                    {
                        m_nKursor = TooMaksKursor() - 1;
                        Värskenda(true, false, bShiftAll);
                        break;
                    }
                    int n1 = 0;
                    for (int nR = 0; nR < m_arrRIDA.Count; nR++)
                    {
                        RIDA cR = m_arrRIDA[nR];
                        int nE1 = n1;
                        for (int el = 0; el < cR.m_arrELEMENT.Count; el++)
                        {
                            if (n1 == m_nKursor)
                            {
                                m_nKursor = nE1 + (cR.m_arrELEMENT.Count - 1);
                                Värskenda(true, false, bShiftAll);
                                return;
                            }
                            n1++;
                        }
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Selects from 0 to the last index, and bBlokeeriKursor keeps the anchor at 0. Because the
        /// range is half-open, the last element itself stays outside the selection.
        /// </summary>
        public void ValiKõik()
        {
            m_nShiftKursor = 0;
            m_nKursor = TooMaksKursor() - 1;
            Värskenda(true, true, false);
        }

        /// <summary>
        /// Counts the elements of all paragraphs; valid cursor indices run from 0 to this count
        /// minus one. Paragraphs of 5 and 3 elements give 8, and the last index is 7.
        /// </summary>
        private int TooMaksKursor()
        {
            int n = 0;
            for (int i = 0; i < m_arrPARAGRAAF.Count; i++)
            {
                PARAGRAAF cPGraaf = m_arrPARAGRAAF[i];
                n += cPGraaf.m_arrELEMENT.Count;
            }
            return n;
        }

        /// <summary>
        /// A left click with only Shift held (ModifierKeys must equal Shift exactly) moves the
        /// cursor and keeps the anchor through bShiftSees. A plain left click moves both.
        /// </summary>
        public void HiirAlla(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ModifierKeys == Keys.Shift)
                {
                    m_nKursor = TooKursorPunktist(e.Location);
                    Värskenda(true, false, true);
                }
                else
                {
                    m_nKursor = TooKursorPunktist(e.Location);
                    m_nShiftKursor = m_nKursor;
                    Värskenda(true, false, false);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Kui klikk on valiku sees, siis valik jääb alles

                // Ei lähe valikust välja
                int nVasKursor = m_nKursor < m_nShiftKursor ? m_nKursor : m_nShiftKursor;
                int nParKursor = m_nKursor > m_nShiftKursor ? m_nKursor : m_nShiftKursor;

                // A right click inside the selection bounds, both ends included, changes nothing;
                // outside them it moves cursor and anchor to the clicked element.
                int nUusKursor = TooKursorPunktist(e.Location);
                if (nUusKursor < nVasKursor || nUusKursor > nParKursor)
                {
                    m_nKursor = nUusKursor;
                    m_nShiftKursor = m_nKursor;
                    Värskenda(true, false, false);
                }
            }
        }

        /// <summary>
        /// Draws one run of characters that share a font and m_nEsiletõst with a single TextOut.
        /// The run starts at its first character's position cMärk.m_ptPositsioon plus the row
        /// origin ptElement. Its background box uses the run's total width nTekstiLaius and the
        /// full row height.
        /// </summary>
        private void JoonistaTekst(IntPtr hDC, Point ptElement, String strTekst, ELMÄRK cMärk, bool bValitud, int nTekstiLaius, int nReaKõrgus, int nReaTõus, int nRidaTekstiKõrgus)
        {
            // Shifting down by the row ascent minus the character's ascent puts characters of
            // different sizes on one baseline: with row ascent 16 and character ascent 11, the
            // text starts 5 pixels lower.
            Point ptM = new Point(cMärk.m_ptPositsioon.X + ptElement.X, cMärk.m_ptPositsioon.Y + ptElement.Y);

            // Märgi asukoha väljaarvutus, joondab rea tõusu järgi
            ptM.Y += nReaTõus - cMärk.m_nTõus;

            // Kui rida on suurem kui teksti suurus, siis joonistab rea alumise serva järgi
            if (nReaKõrgus > nRidaTekstiKõrgus)
            {
                // A row taller than its text, as with a tall picture, pushes the text to the
                // bottom: row height 40 and text height 18 add 22 pixels. After that, a subscript
                // font moves the text down by the character height minus m_nIndeksKõrgus.
                ptM.Y += nReaKõrgus - nRidaTekstiKõrgus;
            }

            // Muudab positsiooni alaindeksi puhul
            if (m_arrJooksevKiri[cMärk.m_nKiri].m_bAlaindeks) ptM.Y += cMärk.m_cSuurus.Height - cMärk.m_nIndeksKõrgus;

            // Märgi värvimine
            // Esimene on valiku värv, teine esiletõstuvärv
            if (bValitud)
            {
                // The fill starts at the unshifted position, so it covers the full row height
                // whatever the baseline offset is. A selected run uses the system highlight
                // colors.
                Point ptE = new Point(cMärk.m_ptPositsioon.X + ptElement.X, cMärk.m_ptPositsioon.Y + ptElement.Y);
                WIN32.RECT rEsile = new WIN32.RECT(ptE.X, ptE.Y, ptE.X + nTekstiLaius, ptE.Y + nReaKõrgus);
                // The brush is never selected into the DC, so it is deleted right after FillRect.
                IntPtr hBrushA = WIN32.CreateSolidBrush(ColorTranslator.ToWin32(SystemColors.Highlight));
                WIN32.FillRect(hDC, ref rEsile, hBrushA);
                WIN32.DeleteObject(hBrushA);

                WIN32.SetTextColor(hDC, ColorTranslator.ToWin32(SystemColors.HighlightText));
            }
            else if (cMärk.m_nEsiletõst != 0x0FFFFFFF)
            {
                // A run whose m_nEsiletõst differs from 0x0FFFFFFF has its background filled with
                // that value, which AvaFail stores as a Win32 color from a {E tag. The text keeps
                // its font color.
                Point ptE = new Point(cMärk.m_ptPositsioon.X + ptElement.X, cMärk.m_ptPositsioon.Y + ptElement.Y);
                WIN32.RECT rEsile = new WIN32.RECT(ptE.X, ptE.Y, ptE.X + nTekstiLaius, ptE.Y + nReaKõrgus);
                IntPtr hBrushA = WIN32.CreateSolidBrush(cMärk.m_nEsiletõst);
                WIN32.FillRect(hDC, ref rEsile, hBrushA);
                WIN32.DeleteObject(hBrushA);

                WIN32.SetTextColor(hDC, ColorTranslator.ToWin32(m_arrJooksevKiri[cMärk.m_nKiri].TooKirjavärv()));
            }
            else
            {
                WIN32.SetTextColor(hDC, ColorTranslator.ToWin32(m_arrJooksevKiri[cMärk.m_nKiri].TooKirjavärv()));
            }

            // TRANSPARENT stops TextOut from painting its own background over the fill or the
            // selection box.
            WIN32.SetBkMode(hDC, WIN32.BkMode.TRANSPARENT);
            WIN32.TextOut(hDC, ptM.X, ptM.Y, strTekst, strTekst.Length);
        }

        /// <summary>
        /// Paints the whole view into g in two passes over the rows: first text, pictures and
        /// selection, then the cursor. Both passes keep nPunkt as the row top in content pixels and
        /// nPunkt2 as the global element index. Rows outside the view only advance nPunkt2, so the
        /// indices stay aligned. g is used only through its HDC between GetHdc and ReleaseHdc.
        /// </summary>
        public void Joonista(Graphics g)
        {
            IntPtr hDC = g.GetHdc();

            // Clears the buffer with the window color first, since the bitmap still holds the
            // previous frame.
            IntPtr hBr = WIN32.CreateSolidBrush(ColorTranslator.ToWin32(SystemColors.Window));
            WIN32.RECT rTaust = new WIN32.RECT(m_cVaade.ClientRectangle);
            WIN32.FillRect(hDC, ref rTaust, hBr);
            WIN32.DeleteObject(hBr);

            // Kindlustab ristumiskohad
            // Algus peab enne lõppu olema
            int nVasN = m_nKursor < m_nShiftKursor ? m_nKursor : m_nShiftKursor;
            int nParN = m_nKursor > m_nShiftKursor ? m_nKursor : m_nShiftKursor;

            Rectangle rVaade = m_cVaade.ClientRectangle;

            // Esimese elemendi kiri
            IntPtr hJFont = m_arrJooksevKiri[m_arrRIDA[0].m_arrELEMENT[0].m_nKiri].TooKiri(m_nSuum, true).ToHfont();
            IntPtr oldFont = WIN32.SelectObject(hDC, hJFont);

            // Run state: the current font and m_nEsiletõst, the collected string, its width, its
            // origin ptV, its first character cElMärk and its selection flag.
            int nJooksevElTM = m_arrRIDA[0].m_arrELEMENT[0].m_nEsiletõst;
            int nJooksevElKiri = m_arrRIDA[0].m_arrELEMENT[0].m_nKiri;
            String strJooksevDraw = "";
            int nJooksevLaius = 0;
            Point ptV = new Point();
            ELMÄRK cElMärk = null;
            int nPunkt = 0;
            int nPunkt2 = 0;
            bool bValitud = false;
            for (int nRc = 0; nRc < m_arrRIDA.Count; nRc++)
            {
                RIDA cR = m_arrRIDA[nRc];
                // Row origin: scroll offsets subtracted and the margin added. Element positions
                // are relative to it.
                Point ptS = new Point(-m_cHoriKerimisriba.Value, nPunkt - m_cVertKerimisriba.Value);
                ptS.Offset(m_ptServad);
                Rectangle rRd = new Rectangle(ptS, new Size(rVaade.Width, cR.m_nKõrgus));
                // The four tests catch a row that crosses the view's top edge, lies inside it,
                // covers the whole view, or crosses the bottom edge; every other row is skipped.
                if ((rRd.Top <= rVaade.Top && rRd.Bottom >= rVaade.Top) ||
                    (rRd.Top >= rVaade.Top && rRd.Bottom <= rVaade.Bottom) ||
                    (rRd.Top <= rVaade.Top && rRd.Bottom >= rVaade.Bottom) ||
                    (rRd.Bottom >= rVaade.Bottom && rRd.Top <= rVaade.Bottom))
                {
                    for (int nEc = 0; nEc < cR.m_arrELEMENT.Count; nEc++)
                    {
                        ELEMENT cE = cR.m_arrELEMENT[nEc];
                        // A font change flushes the pending run and then swaps fonts. The old font
                        // goes back into the DC before the created HFONT is deleted, because a GDI
                        // object still selected into a DC should not be deleted.
                        if (nJooksevElKiri != cE.m_nKiri)
                        {
                            // Joonistab eelmised elemendid välja, kiri on vahetunud
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }

                            WIN32.SelectObject(hDC, oldFont);
                            WIN32.DeleteObject(hJFont);
                            hJFont = m_arrJooksevKiri[cE.m_nKiri].TooKiri(m_nSuum, true).ToHfont();
                            oldFont = WIN32.SelectObject(hDC, hJFont);
                            nJooksevElKiri = cE.m_nKiri;
                        }
                        // A change of m_nEsiletõst also ends the run, because a run is drawn with
                        // a single background.
                        if (nJooksevElTM != cE.m_nEsiletõst)
                        {
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }

                            nJooksevElTM = cE.m_nEsiletõst;
                        }
                        // The flag is set for the current element only after the flushes above, so
                        // those flushes use the previous element's value.
                        bValitud = false;
                        if (nPunkt2 >= nVasN && nPunkt2 < nParN)
                        {
                            bValitud = true;
                        }
                        // Characters are only collected here. The run's origin and first character
                        // are taken when the string is still empty.
                        if (cE.GetType() == typeof(ELMÄRK))
                        {
                            // Joonistatakse märgid
                            // Kogutakse järgne märgistring ja joonistatakse see alles lõpul
                            if (strJooksevDraw == "")
                            {
                                cElMärk = cE as ELMÄRK;
                                nJooksevLaius = 0;
                                ptV = ptS;
                            }
                            strJooksevDraw += (cE as ELMÄRK).m_sMärk.ToString();
                            nJooksevLaius += cE.m_cSuurus.Width;
                        }
                        else if (cE.GetType() == typeof(ELPILT))
                        {
                            // Each non-character element first flushes the pending run, then draws
                            // itself at the row origin with the row height and its own selection
                            // flag.
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }
                            cE.Joonista(ptS, hDC, cR.m_nKõrgus, bValitud);
                        }
                        else if (cE.GetType() == typeof(ELTAB))
                        {
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }
                            cE.Joonista(ptS, hDC, cR.m_nKõrgus, bValitud);
                        }
                        else if (cE.GetType() == typeof(ELTÜHIK))
                        {
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }
                            cE.Joonista(ptS, hDC, cR.m_nKõrgus, bValitud);
                        }
                        else if (cE.GetType() == typeof(ELENTER))
                        {
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }
                            cE.Joonista(ptS, hDC, cR.m_nKõrgus, bValitud);
                        }

                        // Flushing at index nVasN - 1 and nParN - 1 keeps a run from crossing a
                        // selection edge. With selection 3..6, the run ending at element 2 is
                        // drawn unselected and the run 3..5 is drawn selected.
                        if (nPunkt2 == nVasN - 1 || nPunkt2 == nParN - 1)
                        {
                            // Valiku algus- või lõpp-punktis joonistab kogutud stringi ära
                            if (strJooksevDraw != "")
                            {
                                JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                                strJooksevDraw = "";
                            }
                        }

                        nPunkt2++;
                    }
                    // A run never continues into the next row.
                    if (strJooksevDraw != "")
                    {
                        JoonistaTekst(hDC, ptV, strJooksevDraw, cElMärk, bValitud, nJooksevLaius, cR.m_nKõrgus, cR.m_nTõus, cR.m_nTekstiKõrgus);
                        strJooksevDraw = "";
                    }
                }
                else
                {
                    nPunkt2 += cR.m_arrELEMENT.Count;
                }
                // The row top advances by the row height plus the zoomed spacing, the same step
                // that Värskenda and TooKursorPunktist use.
                nPunkt += cR.m_nKõrgus + m_nReaVahe * m_nSuum / 100;
            }
            // Restores the DC's original font and deletes the last created one.
            WIN32.SelectObject(hDC, oldFont);
            WIN32.DeleteObject(hJFont);

            // Joonistab kursori
            nPunkt2 = 0;
            // The second pass repeats the row walk so that the cursor is drawn on top of the text.
            nPunkt = 0;
            for (int nRc = 0; nRc < m_arrRIDA.Count; nRc++)
            {
                RIDA cR = m_arrRIDA[nRc];
                Point ptS = new Point(-m_cHoriKerimisriba.Value, nPunkt - m_cVertKerimisriba.Value);
                ptS.Offset(m_ptServad);
                Rectangle rRd = new Rectangle(ptS, new Size(rVaade.Width, cR.m_nKõrgus));
                if ((rRd.Top <= rVaade.Top && rRd.Bottom >= rVaade.Top) ||
                    (rRd.Top >= rVaade.Top && rRd.Bottom <= rVaade.Bottom) ||
                    (rRd.Top <= rVaade.Top && rRd.Bottom >= rVaade.Bottom) ||
                    (rRd.Bottom >= rVaade.Bottom && rRd.Top <= rVaade.Bottom))
                {
                    for (int nEc = 0; nEc < cR.m_arrELEMENT.Count; nEc++)
                    {
                        ELEMENT cE = cR.m_arrELEMENT[nEc];
                        // The cursor is drawn only while the control has focus, at the element
                        // whose index equals m_nKursor.
                        if (Focused && nPunkt2 == m_nKursor)
                        {
                            // Joonistab kursori olenevalt elemendist
                            if (cE.GetType() == typeof(ELPILT))
                            {
                                // Punktiirraam pildi ümber
                                Point ptCS = new Point(cE.m_ptPositsioon.X + ptS.X, cE.m_ptPositsioon.Y + ptS.Y + cR.m_nKõrgus - cE.m_cSuurus.Height);
                                Rectangle rCSize = new Rectangle(ptCS, cE.m_cSuurus);
                                IntPtr pnCP = WIN32.CreatePen(WIN32.PenStyle.PS_DOT, 1, (UInt32)ColorTranslator.ToWin32(Color.FromArgb(32, 32, 32)));
                                IntPtr pnOld = WIN32.SelectObject(hDC, pnCP);
                                WIN32.LOGBRUSH lbW32 = new WIN32.LOGBRUSH();
                                lbW32.lbStyle = WIN32.BrushStyle.BS_HOLLOW;
                                lbW32.lbHatch = WIN32.HatchStyle.HS_HORIZONTAL;
                                lbW32.lbColor = (UInt32)ColorTranslator.ToWin32(Color.FromArgb(0, 0, 0));
                                IntPtr brNull = WIN32.CreateBrushIndirect(ref lbW32);
                                IntPtr brOldNull = WIN32.SelectObject(hDC, brNull);
                                WIN32.Rectangle(hDC, rCSize.Left, rCSize.Top, rCSize.Right, rCSize.Bottom);
                                WIN32.SelectObject(hDC, brOldNull);
                                WIN32.DeleteObject(brNull);
                                WIN32.SelectObject(hDC, pnOld);
                                WIN32.DeleteObject(pnCP);
                            }
                            else
                            {
                                // Other elements get a 2-pixel bar at their left edge, running
                                // from the row's bottom pixel up by the row's text height.
                                Point ptCS = new Point(cE.m_ptPositsioon.X + ptS.X, cE.m_ptPositsioon.Y + ptS.Y + cR.m_nKõrgus - 1);
                                IntPtr pnCP = WIN32.CreatePen(WIN32.PenStyle.PS_SOLID, 1, (UInt32)ColorTranslator.ToWin32(Color.FromArgb(32, 32, 32)));
                                IntPtr pnOld = WIN32.SelectObject(hDC, pnCP);
                                WIN32.MoveToEx(hDC, ptCS.X, ptCS.Y, IntPtr.Zero);
                                WIN32.LineTo(hDC, ptCS.X, ptCS.Y - cR.m_nTekstiKõrgus);
                                WIN32.MoveToEx(hDC, ptCS.X + 1, ptCS.Y, IntPtr.Zero);
                                WIN32.LineTo(hDC, ptCS.X + 1, ptCS.Y - cR.m_nTekstiKõrgus);
                                WIN32.SelectObject(hDC, pnOld);
                                WIN32.DeleteObject(pnCP);
                            }
                        }
                        nPunkt2++;
                    }
                }
                else
                {
                    nPunkt2 += cR.m_arrELEMENT.Count;
                }
                nPunkt += cR.m_nKõrgus + m_nReaVahe * m_nSuum / 100;
            }

            // Must be called before g is used again as a Graphics.
            g.ReleaseHdc();
        }

        /// <summary>
        /// Central refresh after every state change. bNäitaKursor scrolls the cursor into view.
        /// bBlokeeriKursor and bShiftSees each keep the anchor; when both are false the anchor is
        /// set to the cursor, which ends any selection.
        /// </summary>
        public void Värskenda(bool bNäitaKursor, bool bBlokeeriKursor, bool bShiftSees, bool bMuutus = false)
        {
            if (!bShiftSees && !bBlokeeriKursor)
            {
                m_nShiftKursor = m_nKursor;
            }

            // Lubab kopeerimise, kui on valitud pilt või tekst
            if (FindForm() != null)
            {
                ((RaamAken)(FindForm())).SuumiLiitboks.Text = m_nSuum + "%";
                // The containing form is cast to RaamAken and updated only when the control sits
                // on a form. && binds tighter than ||, so copying is enabled when a picture sits
                // at the cursor with no selection, or when any selection exists; these are the two
                // cases KopeeriLõikelauda handles.
                if (m_nKursor == m_nShiftKursor && TooValitudElement(m_nKursor).GetType() == typeof(ELPILT) || m_nKursor != m_nShiftKursor)
                {
                    ((RaamAken)(FindForm())).VõimaldaKopeeri(true);
                }
                else
                {
                    ((RaamAken)(FindForm())).VõimaldaKopeeri(false);
                }
            }

            // Kursori positsiooni arvutus tekstielemendi põhjal
            Rectangle rKursor = new Rectangle(0, 0, 0, 0);
            // One walk over the rows finds the content size and the cursor's rectangle in content
            // coordinates, without scroll offset or margin.
            int nPunkt = 0;
            int nPunkt2 = 0;
            // Arvutab kerimisribade maksimumi jaoks sisu suuruse
            Size cMaksSuurus = new Size(0, 0);
            for (int nRida = 0; nRida < m_arrRIDA.Count; nRida++)
            {
                RIDA cR = m_arrRIDA[nRida];
                for (int nE = 0; nE < cR.m_arrELEMENT.Count; nE++)
                {
                    ELEMENT cE = cR.m_arrELEMENT[nE];
                    // The content width is the farthest element right edge in any row.
                    if (cMaksSuurus.Width < cE.m_ptPositsioon.X + cE.m_cSuurus.Width) cMaksSuurus.Width = cE.m_ptPositsioon.X + cE.m_cSuurus.Width;

                    // Kursori ristkülik ja olekuriba
                    if (m_nKursor == nPunkt2)
                    {
                        // Cursor box: the element's X and width, with the row's top and height.
                        rKursor = new Rectangle(cE.m_ptPositsioon.X, nPunkt, cE.m_cSuurus.Width, cR.m_nKõrgus);
                        // MuudaOlekuriba receives 1-based element-in-row and row numbers: the
                        // third element of the fifth row gives 3 and 5.
                        if (FindForm() != null)
                        {
                            ((RaamAken)(FindForm())).MuudaOlekuriba(nE + 1, nRida + 1);
                        }
                    }
                    nPunkt2++;
                }
                nPunkt += cR.m_nKõrgus + m_nReaVahe * m_nSuum / 100;
                cMaksSuurus.Height += cR.m_nKõrgus + m_nReaVahe * m_nSuum / 100;
            }

            // Servad
            cMaksSuurus.Width += 2 * m_ptServad.X;
            cMaksSuurus.Height += 2 * m_ptServad.Y;

            // Muudab kerimisribade maksimumid
            if (cMaksSuurus.Width <= m_cVaade.ClientSize.Width)
            {
                // A scroll bar can reach Maximum - LargeChange + 1, so setting Maximum to content
                // minus view plus LargeChange lets Value reach content minus view plus one.
                // Content 1000 and view 400 give Maximum 660 and a top Value of 601. Content that
                // fits gets Maximum 0.
                m_cHoriKerimisriba.Maximum = 0;
            }
            else
            {
                m_cHoriKerimisriba.Maximum = cMaksSuurus.Width - m_cVaade.ClientSize.Width + m_cHoriKerimisriba.LargeChange;
            }

            if (cMaksSuurus.Height <= m_cVaade.ClientSize.Height)
            {
                m_cVertKerimisriba.Maximum = 0;
            }
            else
            {
                m_cVertKerimisriba.Maximum = cMaksSuurus.Height - m_cVaade.ClientSize.Height + m_cVertKerimisriba.LargeChange;
            }

            // Kerib vaadet nii, et kursor oleks nähtav
            if (bNäitaKursor)
            {
                // Horizontally, the view scrolls left if the cursor starts left of it, or right
                // just enough for the cursor's right edge to fit inside the margins. With Value 0,
                // cursor right edge 510 and view width 400, the visible width is 392, so Value
                // becomes 118.
                int nV = m_cHoriKerimisriba.Value;
                if (nV > rKursor.Left) nV = rKursor.Left;
                if (rKursor.Right - nV > m_cVaade.ClientSize.Width - 2 * m_ptServad.X)
                {
                    nV = rKursor.Right - (m_cVaade.ClientSize.Width - 2 * m_ptServad.X);
                }
                // Setting Value outside Minimum..Maximum throws; the catch leaves the old value in
                // place.
                try
                {
                    m_cHoriKerimisriba.Value = nV;
                }
                catch
                {
                    // Väärtus võib olla kerimisriba piiridest väljas
                }

                // The same rule applies vertically, with the cursor row's top and bottom.
                int nH = m_cVertKerimisriba.Value;
                if (nH > rKursor.Top) nH = rKursor.Top;
                if (rKursor.Bottom - nH > m_cVaade.ClientSize.Height - 2 * m_ptServad.Y)
                {
                    nH = rKursor.Bottom - (m_cVaade.ClientSize.Height - 2 * m_ptServad.Y);
                }
                try
                {
                    m_cVertKerimisriba.Value = nH;
                }
                catch
                {
                    // Väärtus võib olla kerimisriba piiridest väljas
                }
            }

            // Paints into the offscreen bitmap first and copies it with one DrawImage, so the view
            // gets the finished frame in a single step.
            Joonista(m_gGraafika);
            // Kannab valmis pildi vaatele
            Graphics gVaade = m_cVaade.CreateGraphics();
            gVaade.DrawImage(m_bmGraafika, new Point(0, 0));
            gVaade.Dispose();
        }

        /// <summary>
        /// Asks each paragraph, in order, to lay its elements into m_arrRIDA with the view width
        /// minus both margins as the line width. It runs after loading and after zooming, when the
        /// document or the element sizes have changed.
        /// </summary>
        public void ReastaElemendid()
        {
            for (int nPgraaf = 0; nPgraaf < m_arrPARAGRAAF.Count; nPgraaf++)
            {
                m_arrPARAGRAAF[nPgraaf].ReastaRead(m_arrRIDA, m_cVaade.ClientSize.Width - 2 * m_ptServad.X);
            }
        }

        /// <summary>
        /// Maps a view point to an element index. An element whose box (its X and width, the row's
        /// height) holds the point wins at once. Otherwise the last rule to fire decides. A point
        /// level with an element gives that element's row start. An element whose bottom is above
        /// the point gives that element, so a point below all text lands on the last element and a
        /// point above all text on 0.
        /// </summary>
        private int TooKursorPunktist(Point ptPunkt)
        {
            // Tuletab kursori asukoha punkti järgi
            int nKursor = 0;
            int nRC = 0;
            int nJarg = 0;
            for (int nRea = 0; nRea < m_arrRIDA.Count; nRea++)
            {
                RIDA cR = m_arrRIDA[nRea];
                int nRP = nRC;
                for (int nE = 0; nE < cR.m_arrELEMENT.Count; nE++)
                {
                    ELEMENT cE = cR.m_arrELEMENT[nE];
                    // Same origin as in Joonista: scroll offsets subtracted, margins added, and
                    // nJarg as the row top.
                    Point ptO = new Point(-m_cHoriKerimisriba.Value, nJarg - m_cVertKerimisriba.Value);
                    ptO.Offset(m_ptServad);
                    Point ptM = new Point(cE.m_ptPositsioon.X + ptO.X, cE.m_ptPositsioon.Y + ptO.Y);
                    Rectangle rElem = new Rectangle(ptM, new Size(cE.m_cSuurus.Width, cR.m_nKõrgus));

                    if (rElem.Contains(ptPunkt)) return nRC;

                    // Example: a click right of the end of a row whose first index is 14 gives 14.
                    // Rows further down lie lower than the point, so nothing overwrites it.
                    if (rElem.Contains(new Point(rElem.Left, ptPunkt.Y)))
                    {
                        // Järelikult on punkt sellel real, kursor läheb rea algusse
                        nKursor = nRP;
                    }
                    else if (rElem.Bottom < ptPunkt.Y)
                    {
                        nKursor = nRC;
                    }

                    nRC++;
                }
                // The row step must match Joonista's, or clicks would map to the wrong row.
                nJarg += cR.m_nKõrgus + m_nReaVahe * m_nSuum / 100;
            }
            return nKursor;
        }

        /// <summary>
        /// Handles the same two cases as Värskenda. With no selection and a picture at the cursor,
        /// that picture's bitmap is copied. With a selection, the text of elements nVas up to nPar
        /// - 1 is copied, walking in paragraph order.
        /// </summary>
        public void KopeeriLõikelauda()
        {
            // Pildi kopeerimine
            if (m_nKursor == m_nShiftKursor && TooValitudElement(m_nKursor).GetType() == typeof(ELPILT))
            {
                Clipboard.SetImage(((ELPILT)TooValitudElement(m_nKursor)).m_bmKujutis);
            }
            else if (m_nKursor != m_nShiftKursor)
            {
                // Teksti kopeerimine
                string strV = "";

                // Kindlustab ristumiskohad
                int nVas = m_nKursor < m_nShiftKursor ? m_nKursor : m_nShiftKursor;
                int nPar = m_nKursor > m_nShiftKursor ? m_nKursor : m_nShiftKursor;

                int nElIndeks = 0;
                for (int nP = 0; nP < m_arrPARAGRAAF.Count; nP++)
                {
                    PARAGRAAF cPGraaf = m_arrPARAGRAAF[nP];
                    for (int nEl = 0; nEl < cPGraaf.m_arrELEMENT.Count; nEl++)
                    {
                        // Half-open range, as in Joonista: with cursor 3 and anchor 7, elements 3
                        // to 6 are copied. Pictures inside a text selection add nothing to the
                        // text.
                        if (nElIndeks >= nVas && nElIndeks < nPar)
                        {
                            ELEMENT cE = cPGraaf.m_arrELEMENT[nEl];
                            if (cE.GetType() == typeof(ELMÄRK))
                            {
                                strV = strV + ((ELMÄRK)cE).m_sMärk.ToString();
                            }
                            else if (cE.GetType() == typeof(ELENTER))
                            {
                                // ELENTER copies as '\n', ELTAB as '\t' and ELTÜHIK as a space,
                                // the same mapping LooOtsitavSisu uses.
                                strV = strV + '\n'.ToString();
                            }
                            else if (cE.GetType() == typeof(ELTAB))
                            {
                                strV = strV + '\t'.ToString();
                            }
                            else if (cE.GetType() == typeof(ELTÜHIK))
                            {
                                strV += " ";
                            }
                        }
                        nElIndeks++;
                    }
                }

                Clipboard.SetText(strV);
            }
        }

        /// <summary>
        /// Returns the element at the smaller of cursor and anchor, found by counting through the
        /// paragraphs; null if that index is past the last element.
        /// </summary>
        public ELEMENT TooValitudElement()
        {
            // Valib kahe kursori seast eespool oleva elemendi
            int nVasKursor = m_nKursor < m_nShiftKursor ? m_nKursor : m_nShiftKursor;

            // Loeb järjest läbi kõik elemendid kuni soovitud asukohani
            int nElIndeks = 0;
            for (int nP = 0; nP < m_arrPARAGRAAF.Count; nP++)
            {
                PARAGRAAF cPGraaf = m_arrPARAGRAAF[nP];
                for (int nEl = 0; nEl < cPGraaf.m_arrELEMENT.Count; nEl++)
                {
                    if (nElIndeks == nVasKursor)
                    {
                        return cPGraaf.m_arrELEMENT[nEl];
                    }

                    nElIndeks++;
                }
            }

            return null;
        }

        /// <summary>
        /// Same walk for an explicit index; returns null when nKursor is negative or past the end.
        /// </summary>
        public ELEMENT TooValitudElement(int nKursor)
        {
            // Loeb järjest läbi kõik elemendid kuni soovitud asukohani
            int nElIndeks = 0;
            for (int nP = 0; nP < m_arrPARAGRAAF.Count; nP++)
            {
                PARAGRAAF cPGraaf = m_arrPARAGRAAF[nP];
                for (int nEl = 0; nEl < cPGraaf.m_arrELEMENT.Count; nEl++)
                {
                    if (nElIndeks == nKursor)
                    {
                        return cPGraaf.m_arrELEMENT[nEl];
                    }

                    nElIndeks++;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the row holding m_nKursor by counting through the rows. It gives 0 when the
        /// cursor is in no row, the same answer as for the first row.
        /// </summary>
        private int TooValitudElemendiRida()
        {
            // Leiab rea, millel kursor asub
            int nElIndeks = 0;
            for (int nR = 0; nR < m_arrRIDA.Count; nR++)
            {
                RIDA cR = m_arrRIDA[nR];
                for (int nEl = 0; nEl < cR.m_arrELEMENT.Count; nEl++)
                {
                    if (nElIndeks == m_nKursor)
                    {
                        return nR;
                    }

                    nElIndeks++;
                }
            }

            return 0;
        }

        /// <summary>
        /// With a selection, returns its ordered bounds. Without one, returns word bounds inside
        /// the cursor's row. The start is just after the nearest ELTÜHIK or ELTAB left of the
        /// cursor, or the row start. The end is the nearest such element to the right, or the row's
        /// last index. Both outputs stay 0 if the cursor is in no row.
        /// </summary>
        private void TooValitudIndeksid(out int n1, out int n2)
        {
            // Valiku olemasolul tagastab selle piirid
            if (m_nKursor != m_nShiftKursor)
            {
                n1 = m_nKursor < m_nShiftKursor ? m_nKursor : m_nShiftKursor;
                n2 = m_nKursor > m_nShiftKursor ? m_nKursor : m_nShiftKursor;
                return;
            }
            else
            {
                // Järelikult otsib sõna piirid tühiku või tabulaatori järgi
                n1 = 0;
                n2 = 0;
                int n = 0;
                for (int nP = 0; nP < m_arrRIDA.Count; nP++)
                {
                    RIDA cR = m_arrRIDA[nP];
                    int n1a = n;
                    for (int nEl = 0; nEl < cR.m_arrELEMENT.Count; nEl++)
                    {
                        // n1a holds the global index of the row's first element, so row positions
                        // nE1 convert to global indices by adding it.
                        if (m_nKursor == n)
                        {
                            // Otsib sõna algust ja lõppu
                            n1 = n1a;
                            for (int nE1 = nEl - 1; nE1 >= 0; nE1--)
                            {
                                ELEMENT cE = cR.m_arrELEMENT[nE1];
                                if (cE.GetType() == typeof(ELTÜHIK) || cE.GetType() == typeof(ELTAB))
                                {
                                    n1 = n1a + nE1 + 1;
                                    break;
                                }
                            }
                            // Example: a row of six elements starting at 10 with a space at 12,
                            // cursor at 14. The left scan finds 12, so n1 = 13; the right scan
                            // finds nothing, so n2 = 10 + 6 - 1 = 15. The half-open selection
                            // 13..15 covers elements 13 and 14.
                            n2 = n1a + cR.m_arrELEMENT.Count - 1;
                            for (int nE1 = nEl + 1; nE1 < cR.m_arrELEMENT.Count; nE1++)
                            {
                                ELEMENT cE = cR.m_arrELEMENT[nE1];
                                if (cE.GetType() == typeof(ELTÜHIK) || cE.GetType() == typeof(ELTAB))
                                {
                                    n2 = n1a + nE1;
                                    break;
                                }
                            }
                        }
                        n++;
                    }
                }
            }
        }

        /// <summary>
        /// Only Shift is removed from keyData, so Shift+arrow is claimed too, while Ctrl+arrow
        /// falls through to the base. Returning true makes arrows, Tab and Escape arrive at KeyDown
        /// instead of moving focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // Kindlustab, et nooleklahvid ja Tab edasistesse controllidesse ei läheks
            keyData &= ~Keys.Shift;
            switch (keyData)
            {
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
                case Keys.Up:
                    break;
                case Keys.Down:
                    break;
                case Keys.Tab:
                    break;
                case Keys.Escape:
                    break;
                default:
                    return base.IsInputKey(keyData);
            }
            return true;
        }

        /// <summary>
        /// Sets the new zoom, recomputes every element size, reflows the rows and redraws without
        /// scrolling to the cursor. A character reuses the size of an earlier element with the same
        /// character and font. ELENTER, ELTAB and ELTÜHIK reuse by font alone, and pictures are
        /// always recomputed.
        /// </summary>
        public void Suumi(int nSuum)
        {
            // Arvutab elementide suurused uue suumiga
            List<ELMÄRK> cArrMG = new List<ELMÄRK>();
            List<ELTÜHIK> cArrTH = new List<ELTÜHIK>();
            List<ELTAB> cArrTab = new List<ELTAB>();
            List<ELENTER> cArrENT = new List<ELENTER>();

            // m_nSuum is set first because ReastaElemendid and Värskenda read it; the loop itself
            // passes nSuum.
            m_nSuum = nSuum;
            for (int nP = 0; nP < m_arrPARAGRAAF.Count; nP++)
            {
                PARAGRAAF cPGraaf = m_arrPARAGRAAF[nP];
                for (int nEc = 0; nEc < cPGraaf.m_arrELEMENT.Count; nEc++)
                {
                    ELEMENT cE = cPGraaf.m_arrELEMENT[nEc];
                    if (cE.GetType() == typeof(ELMÄRK))
                    {
                        ELMÄRK cM = (ELMÄRK)cE;
                        // Vaadatakse, kas sama märgi suurus on juba arvutatud
                        bool bOnGI = false;
                        // The first element of each kind and font is measured with ArvutaSuurus
                        // and stored in the cache. Later equal ones copy its size, its ascent and,
                        // for characters, the index height.
                        for (int nGI = 0; nGI < cArrMG.Count; nGI++)
                        {
                            ELMÄRK cGI = cArrMG[nGI];
                            if (cGI.m_sMärk == cM.m_sMärk && cGI.m_nKiri == cM.m_nKiri)
                            {
                                // Kopeerib arvutatud suuruse
                                cM.m_cSuurus = cGI.m_cSuurus;
                                cM.m_nTõus = cGI.m_nTõus;
                                cM.m_nIndeksKõrgus = cGI.m_nIndeksKõrgus;
                                bOnGI = true;
                            }
                        }
                        if (!bOnGI)
                        {
                            // Järelikult tuleb suurus uuesti arvutada
                            cM.ArvutaSuurus(m_arrJooksevKiri, nSuum);
                            cArrMG.Add(cM);
                        }
                    }
                    else if (cE.GetType() == typeof(ELENTER))
                    {
                        ELENTER cM = (ELENTER)cE;
                        // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                        bool bOnGI = false;
                        for (int nGI = 0; nGI < cArrENT.Count; nGI++)
                        {
                            ELENTER cGI = cArrENT[nGI];
                            if (cGI.m_nKiri == cM.m_nKiri)
                            {
                                // Kopeerib arvutatud suuruse
                                cM.m_cSuurus = cGI.m_cSuurus;
                                cM.m_nTõus = cGI.m_nTõus;
                                bOnGI = true;
                            }
                        }
                        if (!bOnGI)
                        {
                            // Järelikult tuleb suurus uuesti arvutada
                            cM.ArvutaSuurus(m_arrJooksevKiri, nSuum);
                            cArrENT.Add(cM);
                        }
                    }
                    else if (cE.GetType() == typeof(ELTAB))
                    {
                        ELTAB cM = (ELTAB)cE;
                        // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                        bool bOnGI = false;
                        for (int nGI = 0; nGI < cArrTab.Count; nGI++)
                        {
                            ELTAB cGI = cArrTab[nGI];
                            if (cGI.m_nKiri == cM.m_nKiri)
                            {
                                // Kopeerib arvutatud suuruse
                                cM.m_cSuurus = cGI.m_cSuurus;
                                cM.m_nTõus = cGI.m_nTõus;
                                bOnGI = true;
                            }
                        }
                        if (!bOnGI)
                        {
                            // Järelikult tuleb suurus uuesti arvutada
                            cM.ArvutaSuurus(m_arrJooksevKiri, nSuum);
                            cArrTab.Add(cM);
                        }
                    }
                    else if (cE.GetType() == typeof(ELTÜHIK))
                    {
                        ELTÜHIK cM = (ELTÜHIK)cE;
                        // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                        bool bOnGI = false;
                        for (int nGI = 0; nGI < cArrTH.Count; nGI++)
                        {
                            ELTÜHIK cGI = cArrTH[nGI];
                            if (cGI.m_nKiri == cM.m_nKiri)
                            {
                                // Kopeerib arvutatud suuruse
                                cM.m_cSuurus = cGI.m_cSuurus;
                                cM.m_nTõus = cGI.m_nTõus;
                                // Spaces also copy m_nLaius.
                                cM.m_nLaius = cGI.m_nLaius;
                                bOnGI = true;
                            }
                        }
                        if (!bOnGI)
                        {
                            // Järelikult tuleb suurus uuesti arvutada
                            cM.ArvutaSuurus(m_arrJooksevKiri, nSuum);
                            cArrTH.Add(cM);
                        }
                    }
                    else if (cE.GetType() == typeof(ELPILT))
                    {
                        // Pildi suurus arvutatakse uuesti
                        ((ELPILT)cE).ArvutaSuurus(m_nSuum);
                    }
                }
            }

            // Rows are rebuilt with the new sizes before Värskenda measures content and scroll
            // ranges.
            ReastaElemendid();

            Värskenda(false, true, false);
        }

        public void AvaDokument()
        {
            // FilterIndex is 1-based, so 1 selects the e2r filter.
            OpenFileDialog cAvaFail = new OpenFileDialog();
            cAvaFail.Title = "Ava dokument";
            cAvaFail.Filter = "e2r failid|*.e2r|Kõik failid|*.*";
            cAvaFail.FilterIndex = 1;

            // Any exception thrown while reading or parsing is reported as a wrong format. AvaFail
            // clears the document before parsing, so the open one is kept aside and put back.
            if (cAvaFail.ShowDialog() == DialogResult.OK)
            {
                // These are copies of the lists, not the lists themselves, because AvaFail clears
                // m_arrPARAGRAAF, m_arrRIDA and m_arrJooksevKiri in place.
                List<PARAGRAAF> arrPARAGRAAF = new List<PARAGRAAF>(m_arrPARAGRAAF);
                List<RIDA> arrRIDA = new List<RIDA>(m_arrRIDA);
                List<KIRI> arrJooksevKiri = new List<KIRI>(m_arrJooksevKiri);
                int nKursor = m_nKursor, nShiftKursor = m_nShiftKursor, nSuum = m_nSuum;
                try
                {
                    AvaFail(cAvaFail.FileName);
                }
                catch
                {
                    m_arrPARAGRAAF = arrPARAGRAAF;
                    m_arrRIDA = arrRIDA;
                    m_arrJooksevKiri = arrJooksevKiri;
                    m_nKursor = nKursor;
                    m_nShiftKursor = nShiftKursor;
                    m_nSuum = nSuum;
                    // The search text is rebuilt from the restored paragraphs, since AvaFail may
                    // already have rebuilt it before the exception.
                    LooOtsitavSisu();
                    MessageBox.Show("Faili formaat ei sobi!");
                }
            }

            // Disposes the dialog, then takes keyboard focus back so keys reach this control.
            cAvaFail.Dispose();
            Focus();
        }

        /// <summary>
        /// Reads the whole file as UTF-8, requires it to start with E2R1, and then scans it one
        /// character at a time. '&lt;' plus a digit opens a paragraph and '&gt;' closes it. Inside
        /// a paragraph, two-character tags beginning with '{' set the font or highlight or add an
        /// element. Any exception reaches the catch in AvaDokument: a file shorter than four
        /// characters failing in Substring, a non-digit alignment, or a missing '}'.
        /// </summary>
        private void AvaFail(string strFailinimi)
        {
            // Faili lugemine UTF8 formaadis
            String strSisu;
            using (var cLoetavFail = new StreamReader(strFailinimi, Encoding.UTF8))
            {
                strSisu = cLoetavFail.ReadToEnd();
            }

            // Kontrollib faili tunnust
            if (strSisu.Substring(0, 4) == "E2R1")
            {
                // Juba arvutatud elementide suurused
                List<ELMÄRK> cArrMG = new List<ELMÄRK>();
                List<ELTÜHIK> cArrTH = new List<ELTÜHIK>();
                List<ELTAB> cArrTab = new List<ELTAB>();
                List<ELENTER> cArrENT = new List<ELENTER>();

                // Lähtestab dokumendi
                m_nKursor = 0;
                // The reset happens only after the header check, so a file with a wrong header
                // leaves the open document untouched.
                m_nShiftKursor = 0;
                m_arrPARAGRAAF.Clear();
                m_arrRIDA.Clear();
                m_nSuum = 100;

                // Parser state: the paragraph being filled, whether one is open, the current
                // highlight value from {E and the current font index from {F. The last two carry
                // over into later paragraphs.
                PARAGRAAF cPGraaf = null;
                bool bOnParagraaf = false;
                int nTM = 0;
                int nKiri = 0;
                m_arrJooksevKiri.Clear();
                for (int n = 4; n < strSisu.Length; n++)
                {
                    // strNwc is the two-character tag starting at n, or empty at the last
                    // character.
                    string strNw = strSisu.Substring(n, 1);
                    string strNwc = n + 1 < strSisu.Length ? strSisu.Substring(n, 2) : "";
                    // '>' closes the paragraph and stores it, with its elements in file order.
                    if (cPGraaf != null && strNw == ">")
                    {
                        m_arrPARAGRAAF.Add(cPGraaf);
                        cPGraaf = null;
                        bOnParagraaf = false;
                    }
                    else if (bOnParagraaf)
                    {
                        // {F: the text from n + 3 up to the next '}' is parsed into a KIRI. An
                        // equal font already in the list is reused, otherwise the new one is
                        // appended, and nKiri points at it for the elements that follow.
                        if (strNwc == "{F")
                        {
                            // Kirja muutus
                            int nF = strSisu.IndexOf("}", n);
                            string strFS = strSisu.Substring(n + 3, nF - (n + 3));
                            KIRI cFontSeadistus = new KIRI();
                            cFontSeadistus.LooSõnest(strFS);
                            bool bExists = false;
                            for (int nJ = 0; nJ < m_arrJooksevKiri.Count; nJ++)
                            {
                                if (m_arrJooksevKiri[nJ].Võrdle(cFontSeadistus))
                                {
                                    nKiri = nJ;
                                    bExists = true;
                                    break;
                                }
                            }
                            if (!bExists)
                            {
                                // Uue kirja lisamine
                                m_arrJooksevKiri.Add(cFontSeadistus);
                                nKiri = m_arrJooksevKiri.Count - 1;
                            }
                        }
                        else if (strNwc == "{E")
                        {
                            // Tekstitausta värvuse muutus
                            int nE = strSisu.IndexOf("}", n);
                            // {E: the value is read as an HTML color and stored as a Win32 color,
                            // the form JoonistaTekst passes to CreateSolidBrush.
                            nTM = ColorTranslator.ToWin32(ColorTranslator.FromHtml(strSisu.Substring(n + 3, nE - (n + 3))));
                        }
                        else if (strNwc == "{M")
                        {
                            // Märgi lisamine
                            int nM2 = strSisu.IndexOf("}", n);
                            string strMM = strSisu.Substring(n + 3, nM2 - (n + 3));
                            ELMÄRK cM = new ELMÄRK();
                            // {M: only the first character of the payload is used. n jumps to the
                            // '}', so the loop continues after the tag.
                            cM.m_sMärk = strMM[0];
                            cM.m_nKiri = nKiri;
                            cM.m_nEsiletõst = nTM;
                            // Vaadatakse, kas sama märgi suurus on juba arvutatud
                            bool bOnGI = false;
                            for (int nGI = 0; nGI < cArrMG.Count; nGI++)
                            {
                                ELMÄRK cGI = cArrMG[nGI];
                                if (cGI.m_sMärk == cM.m_sMärk && cGI.m_nKiri == cM.m_nKiri)
                                {
                                    // Kopeerib arvutatud suuruse
                                    cM.m_cSuurus = cGI.m_cSuurus;
                                    cM.m_nTõus = cGI.m_nTõus;
                                    cM.m_nIndeksKõrgus = cGI.m_nIndeksKõrgus;
                                    bOnGI = true;
                                }
                            }
                            if (!bOnGI)
                            {
                                // Järelikult tuleb suurus arvutada
                                cM.ArvutaSuurus(m_arrJooksevKiri, m_nSuum);
                                cArrMG.Add(cM);
                            }
                            cPGraaf.m_arrELEMENT.Add(cM);
                            n = nM2; //Jätab järgmise analüüsimata
                        }
                        else if (strNwc == "{T")
                        {
                            // Tabulaatori lisamine
                            ELTAB cM = new ELTAB();
                            // For {T, {N and {U nothing more is read and n is not moved, so the
                            // loop goes on over the tag's remaining characters.
                            cM.m_nKiri = nKiri;
                            cM.m_nEsiletõst = nTM;
                            // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                            bool bOnGI = false;
                            for (int nGI = 0; nGI < cArrTab.Count; nGI++)
                            {
                                ELTAB cGI = cArrTab[nGI];
                                if (cGI.m_nKiri == cM.m_nKiri)
                                {
                                    // Kopeerib arvutatud suuruse
                                    cM.m_cSuurus = cGI.m_cSuurus;
                                    cM.m_nTõus = cGI.m_nTõus;
                                    bOnGI = true;
                                }
                            }
                            if (!bOnGI)
                            {
                                // Järelikult tuleb suurus arvutada
                                cM.ArvutaSuurus(m_arrJooksevKiri, m_nSuum);
                                cArrTab.Add(cM);
                            }
                            cPGraaf.m_arrELEMENT.Add(cM);
                        }
                        else if (strNwc == "{N")
                        {
                            // Reavahetuse lisamine
                            ELENTER cM = new ELENTER();
                            cM.m_nKiri = nKiri;
                            cM.m_nEsiletõst = nTM;
                            // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                            bool bOnGI = false;
                            for (int nGI = 0; nGI < cArrENT.Count; nGI++)
                            {
                                ELENTER cGI = cArrENT[nGI];
                                if (cGI.m_nKiri == cM.m_nKiri)
                                {
                                    // Kopeerib arvutatud suuruse
                                    cM.m_cSuurus = cGI.m_cSuurus;
                                    cM.m_nTõus = cGI.m_nTõus;
                                    bOnGI = true;
                                }
                            }
                            if (!bOnGI)
                            {
                                // Järelikult tuleb suurus arvutada
                                cM.ArvutaSuurus(m_arrJooksevKiri, m_nSuum);
                                cArrENT.Add(cM);
                            }
                            cPGraaf.m_arrELEMENT.Add(cM);
                        }
                        else if (strNwc == "{U")
                        {
                            // Tühiku lisamine
                            ELTÜHIK cM = new ELTÜHIK();
                            cM.m_nKiri = nKiri;
                            cM.m_nEsiletõst = nTM;
                            // Vaadatakse, kas sama kirjaga suurus on juba arvutatud
                            bool bOnGI = false;
                            for (int nGI = 0; nGI < cArrTH.Count; nGI++)
                            {
                                ELTÜHIK cGI = cArrTH[nGI];
                                if (cGI.m_nKiri == cM.m_nKiri)
                                {
                                    // Kopeerib arvutatud suuruse
                                    cM.m_cSuurus = cGI.m_cSuurus;
                                    cM.m_nTõus = cGI.m_nTõus;
                                    cM.m_nLaius = cGI.m_nLaius;
                                    bOnGI = true;
                                }
                            }
                            if (!bOnGI)
                            {
                                // Järelikult tuleb suurus arvutada
                                cM.ArvutaSuurus(m_arrJooksevKiri, m_nSuum);
                                cArrTH.Add(cM);
                            }
                            cPGraaf.m_arrELEMENT.Add(cM);
                        }
                        else if (strNwc == "{P")
                        {
                            // Pildi lisamine
                            int nM2 = strSisu.IndexOf("}", n);
                            string strMM = strSisu.Substring(n + 3, nM2 - (n + 3));
                            ELPILT cM = new ELPILT();
                            // {P: the payload goes to ELPILT.LooSõnest, the picture is sized for
                            // m_nSuum, and n jumps to the closing brace.
                            cM.LooSõnest(strMM);
                            cM.m_nKiri = nKiri;
                            cM.m_nEsiletõst = nTM;
                            // Pildi suuruse arvutamine
                            cM.ArvutaSuurus(m_nSuum);
                            cPGraaf.m_arrELEMENT.Add(cM);
                            n = nM2; //Jätab järgmise analüüsimata
                        }
                    }
                    else if (strNw == "<")
                    {
                        // Uue paragraafi loomine
                        cPGraaf = new PARAGRAAF();
                        // '<' takes the next character as the alignment digit: 1 to 4 select
                        // VASAK, KESK, PAREM and RÖÖP, and other digits keep the new paragraph's
                        // default.
                        int nJo = Int32.Parse(strSisu.Substring(n + 1, 1));
                        if (nJo == 1)
                        {
                            cPGraaf.m_Joondus = PARAGRAAF.HoriJoondus.VASAK;
                        }
                        else if (nJo == 2)
                        {
                            cPGraaf.m_Joondus = PARAGRAAF.HoriJoondus.KESK;
                        }
                        else if (nJo == 3)
                        {
                            cPGraaf.m_Joondus = PARAGRAAF.HoriJoondus.PAREM;
                        }
                        else if (nJo == 4)
                        {
                            cPGraaf.m_Joondus = PARAGRAAF.HoriJoondus.RÖÖP;
                        }
                        bOnParagraaf = true;
                    }
                }

                // Lisab uued read
                for (int n = 0; n < m_arrPARAGRAAF.Count; n++)
                {
                    // One empty row per paragraph, linked to it, is created before ReastaElemendid
                    // runs.
                    RIDA cR = new RIDA();
                    cR.m_PARAGRAAF = m_arrPARAGRAAF[n];
                    m_arrRIDA.Add(cR);
                }

                LooOtsitavSisu();
                ReastaElemendid();

                // Redraws and scrolls to index 0; the window title then gets the part of the path
                // after the last backslash.
                Värskenda(true, false, false);

                // Muudab akna tiitliribal faili nime
                ((RaamAken)FindForm()).Text = "e2-Raamat - " + strFailinimi.Substring(strFailinimi.LastIndexOf('\\') + 1);
            }
            else
            {
                MessageBox.Show("Faili formaat ei sobi!");
            }
        }

        /// <summary>
        /// Builds the search text with one character per element of the five handled types, in
        /// paragraph order, so a string index matches a cursor index. Pictures add '\x0001' to keep
        /// that match.
        /// </summary>
        private void LooOtsitavSisu()
        {
            string strO = "";
            for (int nP = 0; nP < m_arrPARAGRAAF.Count; nP++)
            {
                PARAGRAAF cPGraaf = m_arrPARAGRAAF[nP];
                for (int nEl = 0; nEl < cPGraaf.m_arrELEMENT.Count; nEl++)
                {
                    ELEMENT cE = cPGraaf.m_arrELEMENT[nEl];
                    if (cE.GetType() == typeof(ELMÄRK))
                    {
                        strO = strO + ((ELMÄRK)cE).m_sMärk.ToString();
                    }
                    else if (cE.GetType() == typeof(ELENTER))
                    {
                        strO = strO + '\n'.ToString();
                    }
                    else if (cE.GetType() == typeof(ELTAB))
                    {
                        strO = strO + '\t'.ToString();
                    }
                    else if (cE.GetType() == typeof(ELTÜHIK))
                    {
                        strO += " ";
                    }
                    else if (cE.GetType() == typeof(ELPILT))
                    {
                        strO = strO + '\x0001'.ToString();
                    }
                }
            }

            // Uppercasing both this text and the query in Otsi makes the search ignore case.
            strO = strO.ToUpper();

            m_strSisu = strO;
        }

        public void Otsi(String strOtsitav)
        {
            // The query is uppercased to match m_strSisu. The Värskenda calls below pass
            // bBlokeeriKursor, so the match stays selected.
            strOtsitav = strOtsitav.ToUpper();

            // Search starts at the cursor and wraps to the start on a miss. This works
            // because m_strSisu holds one character per element in paragraph order, so a string
            // index equals a cursor index. For example, with the cursor at 10 and "AB" found at
            // 42, the selection becomes 42..44, with the cursor after the match.
            int n1 = m_strSisu.IndexOf(strOtsitav, m_nKursor, m_strSisu.Length - m_nKursor);
            if (n1 != -1)
            {
                m_nKursor = n1 + strOtsitav.Length;
                m_nShiftKursor = n1;
                Värskenda(true, true, false);
                return;
            }

            // The second pass searches the whole text, so it also finds a match that starts
            // before the cursor and runs past it.
            n1 = m_strSisu.IndexOf(strOtsitav, 0, m_strSisu.Length);
            if (n1 != -1)
            {
                m_nKursor = n1 + strOtsitav.Length;
                m_nShiftKursor = n1;
                Värskenda(true, true, false);
                return;
            }

            // Reached only when neither pass finds the text; cursor and selection stay as they
            // were.
            MessageBox.Show("Midagi ei leidnud!");
        }
    }
}
