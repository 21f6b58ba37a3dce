/*
 * Rejects a null reference or DBNull.Value and adds one result for it; any other value, empty
 * strings included, passes without adding a result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace IxvoTia.OfficeKit.Business.Validation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    [ValidationType(ValidationResult.ValidationType.StrictRule)]
    [ValidationMessage("Das Feld muss vorhanden sein!")]
    [ValidationDescription("Test auf vorhandenes Feld")]
    public class NotNullValidationAttribute : ValidationAttribute
    {
        public override bool isValid(object value, ValidationResultCollection Results)
        {
            // Returns directly instead of comparing counts, since this check adds at most one
            // result.
            if ((value == null) || (value == DBNull.Value))
            {
                Dictionary<string, string> MessageParameters = new Dictionary<string, string>();
                AddResult(Results, MessageParameters);
                return false;
            }
            return true;
        }
    }
}
