/*
 * Holds one wrapped row of a paragraph. PARAGRAAF.Paiguta fills the three metrics with the largest
 * values among its elements, and leaves pictures out of the ascent and the text height.
 */
using System.Collections.Generic;

namespace e2_Raamat.tekst
{
	public class RIDA
	{
		public PARAGRAAF m_PARAGRAAF;
		public List<ELEMENT> m_arrELEMENT;
		public int m_nKõrgus;
		public int m_nTõus;
		public int m_nTekstiKõrgus;
		public RIDA(){
			m_PARAGRAAF = null;
			m_arrELEMENT = new List<ELEMENT>();
			m_nKõrgus = 0;
			m_nTõus = 0;
			m_nTekstiKõrgus = 0;
		}
	}
}
