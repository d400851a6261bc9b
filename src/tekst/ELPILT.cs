using System;
using System.Drawing;
using System.IO;

namespace e2_Raamat.tekst
{
	public class ELPILT : ELEMENT
	{
		public Bitmap m_bmKujutis;
		public ELPILT() : base(){
			m_bmKujutis = null;
		}

		// {P:…} väärtus on pildifaili (PNG, JPEG, GIF, BMP) base64
		public void LooSõnest(string strSõne){
			m_bmKujutis = new Bitmap(new MemoryStream(Convert.FromBase64String(strSõne)));
		}

		public void ArvutaSuurus(int nSuum){
			m_cSuurus = new Size(m_bmKujutis.Width * nSuum / 100, m_bmKujutis.Height * nSuum / 100);
		}

		/// <summary>
		/// Draws the picture on the row's bottom, where Joonista's cursor frame expects it, tinted
		/// with the selection colour when selected.
		/// </summary>
		public override void Joonista(Point ptRida, IntPtr hDC, int nReaKõrgus, bool bValitud){
			Rectangle rPilt = new Rectangle(ptRida.X + m_ptPositsioon.X, ptRida.Y + m_ptPositsioon.Y + nReaKõrgus - m_cSuurus.Height, m_cSuurus.Width, m_cSuurus.Height);
			using(Graphics g = Graphics.FromHdc(hDC)){
				g.DrawImage(m_bmKujutis, rPilt);
				if(bValitud){
					using(Brush brValik = new SolidBrush(Color.FromArgb(128, SystemColors.Highlight))){
						g.FillRectangle(brValik, rPilt);
					}
				}
			}
		}
	}
}
