using System.Collections.Generic;

namespace e2_Raamat.tekst
{
	public class ELENTER : ELEMENT
	{
		public ELENTER() : base(){
		}

		// Reavahetus on tühiku laiune, et valik ja kursor sellel näha oleksid
		public void ArvutaSuurus(List<KIRI> arrKiri, int nSuum){
			Mõõda(arrKiri, nSuum, " ");
		}
	}
}
