/*
 * Extends the null check by also rejecting an empty string or a collection with no elements. The
 * base check runs first, and when it fails it has already added its result, so the emptiness tests
 * are skipped. Because AddResult reads the message attributes of the runtime type, a null value
 * reported by the base also carries this class's message.
 */
using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Business.Validation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    [ValidationDescription("Test auf vorhandenen Inhalt"), ValidationType(ValidationResult.ValidationType.StrictRule)]
    [ValidationMessage("Der Inhalt darf nicht leer sein!")]
    public sealed class NotNullNotEmptyValidationAttribute  : NotNullValidationAttribute
    {
        public override bool isValid(object value, ValidationResultCollection Results)
        {
            int Cnt = Results.Count;
            // The base adds a result and returns false for null or DBNull; in that case nothing
            // more is added here.
            if (base.isValid(value, Results))
            {
                if (value is string)
                {
                    if (((string)value) == String.Empty)
                    {
                        // An empty dictionary is enough because this class's message has no
                        // placeholders.
                        Dictionary<string, string> MessageParameters = new Dictionary<string, string>();
                        AddResult(Results, MessageParameters);
                    }
                }
                else if (value is System.Collections.ICollection)
                {
                    if (((System.Collections.ICollection)value).Count == 0)
                    {
                        Dictionary<string, string> MessageParameters = new Dictionary<string, string>();
                        AddResult(Results, MessageParameters);
                    }
                }
                // Chained with else, so a value that is both an ICollection and an
                // ICollection<object> is tested once and an empty one adds one result.
                else if (value is ICollection<object>)
                {
                    if (((ICollection<object>)value).Count == 0)
                    {
                        Dictionary<string, string> MessageParameters = new Dictionary<string, string>();
                        AddResult(Results, MessageParameters);
                    }
                }
            }
            // True only when neither the base nor the checks above added a result. Entries already
            // in the collection before the call are ignored.
            return Cnt >= Results.Count;
        }
    }
}
