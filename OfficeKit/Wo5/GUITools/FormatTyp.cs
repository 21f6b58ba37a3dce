/*
 * Six formatting kinds, implicitly numbered 0 (Text) through 5 (StripToFloat).
 */
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
	public enum FormatTyp
	{
		Text,
		Percent,
		Currency,
		Float,
		Weight_Kg,
		StripToFloat
	}
}
