/*
 * String constants for the two Kassenbuch config ID fragments, Normal and Zusatz.
 */
namespace IxvoTia.Wo5.Datenpflege
{
	public static class ConfigIdFragment
	{
		public const string KassenbuchNormal = "Normal";
		public const string KassenbuchZusatz = "Zusatz";
	}
}
