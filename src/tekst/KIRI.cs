using System.Drawing;
using System.Globalization;

namespace e2_Raamat.tekst
{
	/// <summary>
	/// One entry of the document's font table, read from a {F:family;size;style;#RRGGBB;subscript} code.
	/// </summary>
	public class KIRI
	{
		public string m_strPere;
		public float m_fSuurus;
		public FontStyle m_Stiil;
		public Color m_cVärv;
		public bool m_bAlaindeks;
		// Viimati loodud kirjad (täissuurus, alaindeks); hoiab need elus, kuni joonistamine nende käepidet kasutab
		private Font[] m_arrFont;
		public KIRI(){
			m_strPere = SystemFonts.DefaultFont.FontFamily.Name;
			m_fSuurus = SystemFonts.DefaultFont.SizeInPoints;
			m_Stiil = FontStyle.Regular;
			m_cVärv = Color.Black;
			m_bAlaindeks = false;
			m_arrFont = new Font[2];
		}

		public void LooSõnest(string strSõne){
			string[] arrOsa = strSõne.Split(';');
			m_strPere = arrOsa[0];
			m_fSuurus = float.Parse(arrOsa[1], CultureInfo.InvariantCulture);
			m_Stiil = (FontStyle)int.Parse(arrOsa[2]);
			m_cVärv = ColorTranslator.FromHtml(arrOsa[3]);
			m_bAlaindeks = arrOsa[4] == "1";
		}

		public bool Võrdle(KIRI cKiri){
			return m_strPere == cKiri.m_strPere && m_fSuurus == cKiri.m_fSuurus && m_Stiil == cKiri.m_Stiil &&
				m_cVärv.ToArgb() == cKiri.m_cVärv.ToArgb() && m_bAlaindeks == cKiri.m_bAlaindeks;
		}

		/// <summary>
		/// The font at the zoom in per cent; bIndeks asks for the smaller subscript size when this
		/// setting is a subscript.
		/// </summary>
		public Font TooKiri(int nSuum, bool bIndeks){
			int n = bIndeks && m_bAlaindeks ? 1 : 0;
			float fSuurus = m_fSuurus * nSuum / 100 * (n == 1 ? 0.6f : 1);
			if(m_arrFont[n] == null || m_arrFont[n].Size != fSuurus){
				// Teise suumi kiri enam ei joonista
				m_arrFont[n]?.Dispose();
				m_arrFont[n] = new Font(m_strPere, fSuurus, m_Stiil);
			}
			return m_arrFont[n];
		}

		public Color TooKirjavärv(){
			return m_cVärv;
		}
	}
}
