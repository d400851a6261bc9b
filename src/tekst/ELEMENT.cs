using System;
using System.Collections.Generic;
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

		// Kõik elemendid mõõdetakse ühtemoodi (nagu stubs/win32 TextOut), et ühe TextOut'iga
		// joonistatud märgid langeksid kokku nende laiuste summaga.
		private static Graphics s_gMõõt = Graphics.FromImage(new Bitmap(1, 1));
		private static StringFormat s_sfMõõt = new StringFormat(StringFormat.GenericTypographic){
			FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.MeasureTrailingSpaces
		};

		protected static int MõõdaLaius(string strTekst, Font fKiri){
			return (int)Math.Round(s_gMõõt.MeasureString(strTekst, fKiri, PointF.Empty, s_sfMõõt).Width);
		}

		/// <summary>
		/// Sets the size from strTekst in the element's full-size font: its width, the font's height
		/// and m_nTõus, the font's ascent in pixels.
		/// </summary>
		protected void Mõõda(List<KIRI> arrKiri, int nSuum, string strTekst){
			Font fKiri = arrKiri[m_nKiri].TooKiri(nSuum, false);
			FontFamily cPere = fKiri.FontFamily;
			m_cSuurus = new Size(MõõdaLaius(strTekst, fKiri), fKiri.Height);
			m_nTõus = (int)Math.Round(fKiri.GetHeight(s_gMõõt) * cPere.GetCellAscent(fKiri.Style) / cPere.GetLineSpacing(fKiri.Style));
		}

		/// <summary>
		/// Paints the background of a space, tab or line break as JoonistaTekst does for characters:
		/// the selection colour, else the highlight unless it is 0x0FFFFFFF.
		/// </summary>
		public virtual void Joonista(Point ptRida, IntPtr hDC, int nReaKõrgus, bool bValitud){
			if(!bValitud && m_nEsiletõst == 0x0FFFFFFF) return;
			int nX = ptRida.X + m_ptPositsioon.X;
			int nY = ptRida.Y + m_ptPositsioon.Y;
			WIN32.RECT rTaust = new WIN32.RECT(nX, nY, nX + m_cSuurus.Width, nY + nReaKõrgus);
			IntPtr hPintsel = WIN32.CreateSolidBrush(bValitud ? ColorTranslator.ToWin32(SystemColors.Highlight) : m_nEsiletõst);
			WIN32.FillRect(hDC, ref rTaust, hPintsel);
			WIN32.DeleteObject(hPintsel);
		}
	}
}
