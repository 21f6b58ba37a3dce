/*
 * Read-only access by list position to business objects, as implemented by
 * BusinessClassCollection.
 */
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.BusinessObjects {
	public interface IBOList {
		BusinessClassBase this[int index] {
			get;
		}
	}
}
