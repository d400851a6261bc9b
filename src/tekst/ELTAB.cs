using System.Collections.Generic;

namespace e2_Raamat.tekst
{
	public class ELTAB : ELEMENT
	{
		public ELTAB() : base(){
		}

		// Tabulaator on nelja tühiku laiune
		public void ArvutaSuurus(List<KIRI> arrKiri, int nSuum){
			Mõõda(arrKiri, nSuum, "    ");
		}
	}
}
