/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 3, none a template.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangMahnungVorgehen_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Frist_AufRechnungsdatum = 1,
		Frist_AufLetztenMahnvorgang = 2,
		Frist_AufAktuellesDatum = 3
	}
}
}
