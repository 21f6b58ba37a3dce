/*
 * Lists text import formats; each delimiter member carries a format string (DefaultValue) and a
 * German label (Description).
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ImportFramework
{
	public enum CSVFormat
	{
		[DefaultValue("Delimited(;)")]
		[Description("Strichpunkt-getrennt")]	
		SemiColonDelimited,
		[DefaultValue("CSVDelimited")]
		[Description("Komma-getrennt")]	
		ColonDelimited,
		[DefaultValue("TabDelimited")]
		[Description("Tab-getrennt")]
		TabDelimited,
		[DefaultValue("Delimited( )")]
		[Description("Leerzeichen-getrennt")]
		SpaceDelimited,
		/// <summary>
		/// Schema_ini and Installed carry no DefaultValue attribute.
		/// </summary>
		[Description("Definitions Datei")]	
		Schema_ini,
		Installed
	}
}
