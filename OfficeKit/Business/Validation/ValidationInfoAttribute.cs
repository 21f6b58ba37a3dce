/*
 * Supplies the class-level attributes that validators read to describe their results: a
 * description text, a result type and a message template. A template's bracketed names are filled
 * by CreateMessage. It hands the template, a shared regular expression and the caller's parameter
 * dictionary to a one-shot helper, which performs the replacement in its constructor and exposes
 * the finished text through Result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IxvoTia.OfficeKit.Business.Validation
{
    /// <summary>
    /// Diese Attribute werden von der Validierung verwendet um Informationen 
    /// nach außen preiszugeben.
    /// </summary>
    public abstract class ValidationInfoAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ValidationDescriptionAttribute : ValidationInfoAttribute
    {
        public ValidationDescriptionAttribute(string Description)
        {
            this.Description = Description;
        }

        string _Description;
        public string Description
        {
            get { return _Description; }
            private set { _Description = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ValidationTypeAttribute : ValidationInfoAttribute
    {
        public ValidationTypeAttribute(ValidationResult.ValidationType TypeOfValidation)
        {
            this.TypeOfValidation = TypeOfValidation;
        }

        ValidationResult.ValidationType _TypeOfValidation;
        public ValidationResult.ValidationType TypeOfValidation
        {
            get { return _TypeOfValidation; }
            private set { _TypeOfValidation = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ValidationMessageAttribute : ValidationInfoAttribute
    {
        /// <summary>
        /// Matches any bracketed span, including an empty "[]", to count the placeholders in a
        /// template.
        /// </summary>
        static Regex CntParameters = new Regex(@"\[[^\]]*\]");
        /// <summary>
        /// Captures the text between the brackets as Name so the replacer can look it up.
        /// </summary>
        static Regex InsertParameters = new Regex(@"\[(?<Name>[^\]]*)\]",RegexOptions.Singleline);

        public ValidationMessageAttribute(string Message)
        {
            MatchCollection c = CntParameters.Matches(Message);
            ParamterCnt = c.Count;
            _Message = Message;
        }

        int ParamterCnt;
        string _Message;

        public string CreateMessage(Dictionary<string, string> Parameters)
        {
            ParameterInsertString i = new ParameterInsertString(_Message, InsertParameters, Parameters);
            return i.Result;
        }
    }

    internal sealed class ParameterInsertString
    {
        public ParameterInsertString(string Input, Regex Finder, Dictionary<string, string> Parameters)
        {
            // Parameters is held only while Replace runs, because Replacer reads it, and it is
            // cleared afterwards.
            this.Parameters = Parameters;
            this.Result = Finder.Replace(Input, new MatchEvaluator(this.Replacer));
            this.Parameters = null;
        }

        string _Result;
        public string Result
        {
            get { return _Result; }
            private set { _Result = value; }
        }

        Dictionary<string, string> Parameters;

        /// <summary>
        /// Returns the dictionary value for the placeholder's name. An empty name, or one missing
        /// from the dictionary, yields an empty string, so "[x]" with no x entry disappears from
        /// the text.
        /// </summary>
        string Replacer(Match m)
        {
            string Name = m.Groups["Name"].Value;
            if (string.IsNullOrEmpty(Name))
                return string.Empty;
            if (Parameters.ContainsKey(Name))
                return Parameters[Name];
            else
                return string.Empty;
        }
    }

}
