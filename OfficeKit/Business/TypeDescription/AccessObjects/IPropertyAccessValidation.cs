/*
 * Validation of a property access: either its current value or a given candidate value is checked,
 * with results added to the supplied collection.
 */
using IxvoTia.OfficeKit.Business.Validation;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects {
	public interface IPropertyAccessValidation {
		IValidationManager ValidationManager {
			get;
		}
		bool isValid(ValidationResultCollection Results);
		bool isValid(object Value, ValidationResultCollection Results);
	}
}
