/*
 * Declares two stock mode enums, each with explicit values 0 and 1.
 */
namespace IxvoTia.Wo5.Datenpflege
{
	enum BestandNullMode
	{
		AltesBehalten = 0,
		StandardSetzen = 1,
	}

	enum BestandValueMode
	{
		Verrechnen = 0,
		Setzen = 1,
	}
}
