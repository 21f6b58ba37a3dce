/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 5; KeinMahnVorgang
 * takes 1.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangMahnungStufe_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		KeinMahnVorgang = 1,
		Zahlungserinnerung = 2,
		ErsteMahnung = 3,
		ZweiteMahnung = 4,
		DritteMahnung = 5
	}
}
}
