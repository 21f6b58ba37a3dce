/*
 * Base for property validators. Each subclass tests a value and records failures through
 * AddResult, which fills a result's message, description and type from attributes declared on the
 * subclass. The dictionary overload renders the message, then hands it to the string overload,
 * which adds the result to the caller's collection.
 */
using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Business.Validation
{
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ValidationAttribute : Attribute
    {
        public abstract bool isValid(object value, ValidationResultCollection Results);

        /// <summary>
        /// Starts with type Rule and an empty description, then overrides each one from the
        /// subclass's ValidationDescription and ValidationType attributes if they are present.
        /// Inherited attributes are not read, because the false flag excludes them.
        /// </summary>
        protected void AddResult(ValidationResultCollection Results, string Message)
        {
            ValidationResult Res = new ValidationResult();
            Res.TypeOfValidation = ValidationResult.ValidationType.Rule;
            Res.ValidationDescription = string.Empty;
            Res.Message = Message;
            List<object> Attrib = new List<object>(this.GetType().GetCustomAttributes(typeof(ValidationDescriptionAttribute), false));
            foreach (Attribute A in Attrib)
                Res.ValidationDescription = ((ValidationDescriptionAttribute)A).Description;
            Attrib = new List<object>(this.GetType().GetCustomAttributes(typeof(ValidationTypeAttribute), false));
            foreach (Attribute A in Attrib)
                Res.TypeOfValidation = ((ValidationTypeAttribute)A).TypeOfValidation;
            Results.Add(Res);
        }

        protected void AddResult(ValidationResultCollection Results, Dictionary<string,string> Parameters)
        {
            // Only the first message attribute is used, since the loop returns after it. Without
            // one, the text falls back to Message, which is the type name followed by " failed!".
            List<object> Attrib = new List<object>(this.GetType().GetCustomAttributes(typeof(ValidationMessageAttribute), false));
            foreach (Attribute A in Attrib)
            {
                ValidationMessageAttribute Cast = (ValidationMessageAttribute)A;
                string Msg = Cast.CreateMessage(Parameters);
                AddResult( Results, Msg);
                return;
            }
            AddResult(Results, Message);
        }

        protected virtual  string Message
        {
            get
            {
                return this.GetType().ToString() + " failed!";
            }
        }
    }
}
