/*
 * One validation outcome: its kind, a description, whether it passed and a message, which for
 * DataRowErrorXML is an XML text.
 */
using System;

namespace IxvoTia.OfficeKit.Business.Validation
{
    public sealed class ValidationResult
    {
        public enum ValidationType
        {
            StrictRule,
            Rule,
            Recommendation,
            Hint,
            DataRowErrorXML,
            Logical
        }

        public ValidationType TypeOfValidation;
        public String ValidationDescription;
        public Boolean Result;
        public String Message;
    }
}
