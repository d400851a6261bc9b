/*
 * Measures a space as one space character and saves that width in m_nLaius. PARAGRAAF.ReastaRead
 * uses the saved width to restore m_cSuurus.Width before each rewrap.
 */
using System.Collections.Generic;

namespace e2_Raamat.tekst
{
	public class ELTÜHIK : ELEMENT
	{
		// Loomulik laius; rööpjoondus laiendab ainult m_cSuurus.Width
		public int m_nLaius;
		public ELTÜHIK() : base(){
			m_nLaius = 0;
		}

		public void ArvutaSuurus(List<KIRI> arrKiri, int nSuum){
			Mõõda(arrKiri, nSuum, " ");
			m_nLaius = m_cSuurus.Width;
		}
	}
}
