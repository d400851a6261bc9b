using System;
using System.Collections.Generic;

namespace e2_Raamat.tekst
{
	public class PARAGRAAF
	{
		public enum HoriJoondus { VASAK, KESK, PAREM, RÖÖP }

		public List<ELEMENT> m_arrELEMENT;
		public HoriJoondus m_Joondus;
		public PARAGRAAF(){
			m_arrELEMENT = new List<ELEMENT>();
			m_Joondus = HoriJoondus.VASAK;
		}

		/// <summary>
		/// Replaces this paragraph's rows in arrRIDA, where they stand, with its elements wrapped to
		/// nLaius. A row breaks after the last space or tab that fits, a word wider than the row
		/// where it no longer fits, and always after a line break; every row holds an element.
		/// </summary>
		public void ReastaRead(List<RIDA> arrRIDA, int nLaius){
			int nKoht = arrRIDA.FindIndex(r => r.m_PARAGRAAF == this);
			arrRIDA.RemoveAll(r => r.m_PARAGRAAF == this);

			List<RIDA> arrUued = new List<RIDA>();
			RIDA cRida = new RIDA();
			int nX = 0;
			int nMurre = -1;		// viimase mahtunud tühiku või tabulaatori indeks reas
			foreach(ELEMENT cE in m_arrELEMENT){
				// Rööpjoonduse eelmine laiendus ei loe
				if(cE is ELTÜHIK) cE.m_cSuurus.Width = ((ELTÜHIK)cE).m_nLaius;
				if(cRida.m_arrELEMENT.Count > 0 && nX + cE.m_cSuurus.Width > nLaius){
					// Murrab pärast viimast tühikut; selle järel olev sõna läheb uude ritta
					RIDA cUus = new RIDA();
					int nAlates = nMurre + 1;
					if(nMurre >= 0){
						cUus.m_arrELEMENT.AddRange(cRida.m_arrELEMENT.GetRange(nAlates, cRida.m_arrELEMENT.Count - nAlates));
						cRida.m_arrELEMENT.RemoveRange(nAlates, cRida.m_arrELEMENT.Count - nAlates);
					}
					arrUued.Add(cRida);
					cRida = cUus;
					nX = 0;
					foreach(ELEMENT cV in cRida.m_arrELEMENT) nX += cV.m_cSuurus.Width;
					nMurre = -1;
					// Reast laiem sõna murtakse sealt, kus see enam ei mahu
					if(cRida.m_arrELEMENT.Count > 0 && nX + cE.m_cSuurus.Width > nLaius){
						arrUued.Add(cRida);
						cRida = new RIDA();
						nX = 0;
					}
				}
				cRida.m_arrELEMENT.Add(cE);
				nX += cE.m_cSuurus.Width;
				if(cE is ELTÜHIK || cE is ELTAB) nMurre = cRida.m_arrELEMENT.Count - 1;
				if(cE is ELENTER){
					arrUued.Add(cRida);
					cRida = new RIDA();
					nX = 0;
					nMurre = -1;
				}
			}
			if(cRida.m_arrELEMENT.Count > 0) arrUued.Add(cRida);

			for(int nR = 0; nR < arrUued.Count; nR++){
				Paiguta(arrUued[nR], nLaius, nR == arrUued.Count - 1);
			}
			arrRIDA.InsertRange(nKoht, arrUued);
		}

		/// <summary>
		/// Sets the row's metrics and its elements' positions after alignment.
		/// </summary>
		private void Paiguta(RIDA cRida, int nLaius, bool bViimane){
			cRida.m_PARAGRAAF = this;
			int nX = 0;
			int nLõpp = -1;		// viimane nähtav element; rööpjoondus laiendab ainult sellele eelnevaid tühikuid
			for(int n = 0; n < cRida.m_arrELEMENT.Count; n++){
				ELEMENT cE = cRida.m_arrELEMENT[n];
				nX += cE.m_cSuurus.Width;
				if(!(cE is ELTÜHIK || cE is ELTAB || cE is ELENTER)) nLõpp = n;
				cRida.m_nKõrgus = Math.Max(cRida.m_nKõrgus, cE.m_cSuurus.Height);
				if(!(cE is ELPILT)){
					cRida.m_nTõus = Math.Max(cRida.m_nTõus, cE.m_nTõus);
					cRida.m_nTekstiKõrgus = Math.Max(cRida.m_nTekstiKõrgus, cE.m_cSuurus.Height);
				}
			}
			int nVaba = Math.Max(0, nLaius - nX);

			int nNihe = 0;
			if(m_Joondus == HoriJoondus.KESK) nNihe = nVaba / 2;
			else if(m_Joondus == HoriJoondus.PAREM) nNihe = nVaba;
			else if(m_Joondus == HoriJoondus.RÖÖP && !bViimane){
				// Jagab vaba ruumi sisu sees olevatele tühikutele
				int nTühikuid = 0;
				for(int n = 0; n < nLõpp; n++){
					if(cRida.m_arrELEMENT[n] is ELTÜHIK) nTühikuid++;
				}
				for(int n = 0; n < nLõpp && nTühikuid > 0; n++){
					if(cRida.m_arrELEMENT[n] is ELTÜHIK){
						int nLisa = nVaba / nTühikuid;
						cRida.m_arrELEMENT[n].m_cSuurus.Width += nLisa;
						nVaba -= nLisa;
						nTühikuid--;
					}
				}
			}

			nX = nNihe;
			foreach(ELEMENT cE in cRida.m_arrELEMENT){
				cE.m_ptPositsioon = new System.Drawing.Point(nX, 0);
				nX += cE.m_cSuurus.Width;
			}
		}
	}
}
