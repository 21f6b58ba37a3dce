using IxvoTia.OfficeKit.Business.Validation;
using System.Drawing.Design;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Design;


namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	/// <summary>
	/// Kapselt die Zugriffsinformationen der Zusatzliste.
	/// </summary>
	/// <remarks>
	/// Jedes dieser Objekte steht für eine Eigenschaft im Business-Objekt.
	/// D.h. bei gegebener Instanz kann durch Anwendung von GetValue und SetValue gelesen und geschrieben werden.
	/// </remarks>
	public sealed class IBusinessPropertyAccessCollection : IPropertyAccessCollection
	{
		/// <summary>
		/// Returns a copy so that callers never change the prototype held in the collection.
		/// </summary>
		public IBusinessPropertyAccess getFromProtoType(int index)
		{
			return ((IBusinessPropertyAccess)this[index]).CreateCopy();
		}

		public IBusinessPropertyAccess getFromProtoType(string key)
		{
			return ((IBusinessPropertyAccess)this[key]).CreateCopy();
		}

	}

	/// <summary>
	/// Kapelt alle Informationen, die abgerufen werden, wenn auf eine Eigenschaft zugegriffen werden soll.
	/// </summary>
	public sealed class IBusinessEventAccessCollection : IEventAccessCollection
	{
		/// <summary>
		/// Same copy-on-read rule as for properties.
		/// </summary>
		public IBusinessEventAccess getFromProtoType(int index)
		{
			return ((IBusinessEventAccess)this[index]).CreateCopy();
		}

		public IBusinessEventAccess getFromProtoType(string key)
		{
			return ((IBusinessEventAccess)this[key]).CreateCopy();
		}
	}
}
