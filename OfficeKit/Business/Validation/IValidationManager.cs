/*
 * Validation of property accesses: isValid fills a result collection and returns the verdict, and
 * Validating and Validated pass the manager and ValidationEventArgs to their handlers.
 */
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Validation {
	public interface IValidationManager {
		event ValidatingEventHandler Validating;
		event ValidatedEventHandler Validated;
		bool isValid(IPropertyAccess PropertyToValidate, ValidationResultCollection Results);
	}

	public delegate void ValidatedEventHandler(IValidationManager sender, ValidationEventArgs e);

	public delegate void ValidatingEventHandler(IValidationManager sender, ValidationEventArgs e);
}
