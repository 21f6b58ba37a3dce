/*
 * Tags a property with the name of a business class; the Type is looked up from that name on every
 * read and is not cached.
 */
using System;
using IxvoTia.OfficeKit.Business.BusinessObjects;

namespace IxvoTia.OfficeKit.Business.BusinessObjects {
	[Serializable]
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ListContentTypeAttribute : Attribute {
		string TypeName;

		public ListContentTypeAttribute(string TypeName) {
			this.TypeName = TypeName;
		}

		public Type Type {
			get {
				return BusinessClassBase.FindBusinessClassType(this.TypeName);
			}
		}
	}
}
