/*
 * Checks that a string's length or a collection's element count does not exceed a limit set in the
 * constructor, and adds one result to the shared collection when it does. Values of any other
 * type, null included, add a hint-typed result instead, so they also report failure. The method
 * returns true only when it added nothing, which it tells by comparing the collection's count
 * before and after.
 */
using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Business.Validation
{
    [ValidationDescription("Test auf maximal zulässige Länge"), ValidationType(ValidationResult.ValidationType.StrictRule)]
    [ValidationMessage("Die aktuelle Länge ist [Len]. Zulässig ist jedoch nur [maxLen].")]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MaxLengthValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Limit given to the constructor. A length equal to it passes; only greater lengths fail.
        /// </summary>
        int theMaxLength = -1;
        public MaxLengthValidationAttribute(int MaxLength) 
        {
            theMaxLength = MaxLength;
        }
    
        public override bool isValid(object value, ValidationResultCollection Results)
        {
            // Count before this check. The return compares against it, so entries already in a
            // shared collection don't affect the outcome.
            int Cnt = Results.Count;
            if (value is string)
            {
                if (((string)value).Length > theMaxLength)
                {
                    // The keys match the [Len] and [maxLen] placeholders of this class's message.
                    // For example, a 12-character string with limit 10 yields "Die aktuelle Länge
                    // ist 12. Zulässig ist jedoch nur 10."
                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("Len", ((string)value).Length.ToString());
                    Parameters.Add("maxLen", theMaxLength.ToString());
                    AddResult( Results, Parameters);
                }
            }
            else if (value is System.Collections.ICollection)
            {
                if (((System.Collections.ICollection)value).Count > theMaxLength)
                {
                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("Len", ((System.Collections.ICollection)value).Count.ToString());
                    Parameters.Add("maxLen", theMaxLength.ToString());
                    AddResult(Results, Parameters);
                }
            }
            else if (value is ICollection<object>)
            {
                // Only values that are not a non-generic ICollection reach this test.
                if (((ICollection<object>)value).Count > theMaxLength)
                {
                    Dictionary<string, string> Parameters = new Dictionary<string, string>();
                    Parameters.Add("Len", ((ICollection<object>)value).Count.ToString());
                    Parameters.Add("maxLen", theMaxLength.ToString());
                    AddResult(Results, Parameters);
                }
            }
            else
            {
                // Built directly rather than through AddResult, so its type, description and
                // message are set here and not taken from the class attributes.
                ValidationResult VR = new ValidationResult();
                VR.Message = "Validation failed! Wrong DataType for this kind of Validation!";
                VR.TypeOfValidation = ValidationResult.ValidationType.Hint;
                VR.ValidationDescription = "Test for maximum Length";
                Results.Add(VR);
            }
            return Cnt >= Results.Count;
        }
    }
}
