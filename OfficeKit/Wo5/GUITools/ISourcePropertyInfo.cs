using System;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
	/// <summary>
	/// Implemented by list items whose properties are not plain members (for example the detail
	/// binding rows); lets a grid find a column's property, value type and maximum text length.
	/// </summary>
	public interface ISourcePropertyInfo
	{
		PropertyDescriptor GetProperty(string PropertyName);
		Type GetValueType(PropertyDescriptor Property);
		/// <summary>
		/// -1 when the length is not limited or not known.
		/// </summary>
		int GetMaxLength(PropertyDescriptor Property);
	}
}
