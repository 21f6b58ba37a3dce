/*
 * Collects validation results and joins their messages into one text, one result per line,
 * expanding DataRowErrorXML messages through DataRowErrorInfo.
 */
using System;
using System.Collections.ObjectModel;
using static IxvoTia.OfficeKit.Shared.DataRowErrorHandling;
using System.Text;
using System.Xml;

namespace IxvoTia.OfficeKit.Business.Validation
{
    public sealed class ValidationResultCollection : Collection<ValidationResult>
    {
        public static String MessagesToString(ValidationResultCollection ValidationResults)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ValidationResult vr in ValidationResults)
            {
                // A line break goes before every entry except the first, so the text has no
                // trailing newline.
                if (sb.Length > 0) sb.Append(Environment.NewLine);
                if (vr.TypeOfValidation == ValidationResult.ValidationType.DataRowErrorXML)
                {
                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, no external DTDs or entities are fetched while
                    // loading.
                    doc.XmlResolver = null;
                    // LoadXml throws an XmlException when the message is not well-formed XML,
                    // which ends the whole join.
                    doc.LoadXml(vr.Message);
                    XmlNode node = doc.FirstChild;
                    
                    DataRowErrorInfo.GetErrorDetailInfo(sb, vr.ValidationDescription, node);
                }
                else
                {
                    sb.Append(vr.Message);
                }
            }
            return sb.ToString();
        }

        public String MessagesToString()
        {
            return MessagesToString(this);
        }

    }
}
