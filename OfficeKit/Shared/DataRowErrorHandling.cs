/*
 * Stores and reads typed per-column error messages in a DataRow's RowError. The messages are
 * encoded as an XML fragment of error-type elements, each holding one element per column with the
 * message in the Fehler attribute. The readers wrap RowError in an Errors root and parse it into
 * nested dictionaries keyed type-then-column or column-then-type. SetTypedError reads the first
 * form, edits one entry and writes it back through SetErrorText. DataRowErrorInfo serves the
 * column view through IDataErrorInfo, and the table and data set helpers collect one
 * DataRowErrorInfo per row that has errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Xml;

namespace IxvoTia.OfficeKit.Shared
{
    public static class DataRowErrorHandling
    {

        /// <summary>
        /// Fehlertyp für Berechnungsfehler
        /// </summary>
        public const string CalculationError = "BerechnungsFehler";
        /// <summary>
        /// Fehlertyp für Konkurenzprübleme
        /// </summary>
        public const string ConcurrencyError = "Konkurenzzugriff";


        /// <summary>
        /// Attributname für BerechnungsFehler-Beschreibungen
        /// </summary>
        private const string CalcErrorMsgAtt = "Fehler";


        /// <summary>
        /// These are the nested dictionaries for the two views: TypeColumnErrorDictionary maps an
        /// error type to its column entries, ColumnTypeErrorDictionary maps a column name to its
        /// type entries, and the two leaf dictionaries map the remaining name to the XML element.
        /// </summary>
        public sealed class TypeColumnErrorDictionary : Dictionary<string, ColumnErrorDictionary>
        {
        }
        public sealed class ColumnTypeErrorDictionary : Dictionary<string, TypeErrorDictionary>
        {
        }
        public sealed class TypeErrorDictionary : Dictionary<string, XmlNode>
        {
        }
        public sealed class ColumnErrorDictionary : Dictionary<string, XmlNode>
        {
        }

        /// <summary>
        /// Holt die Fehlerinformationen der Spaltenbezogen organisierten Fehlerinformationen diese einzeln sortiert nach ihren Fehlertypen
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static ColumnTypeErrorDictionary GetColumnErrors(DataRow Row)
        {
            if (Row == null)
            {
                return null;
            }
            // A row with only column errors set through SetColumnError still has HasErrors true,
            // so parsing goes on with an empty RowError and returns an empty dictionary rather
            // than null.
            if (!Row.HasErrors)
            {
                return null;
            }


            ColumnTypeErrorDictionary Ret = new ColumnTypeErrorDictionary();

            string msg = Row.RowError;

            XmlDocument doc = new XmlDocument();
            // For example, the RowError <BerechnungsFehler><Preis Fehler="zu hoch"
            // /></BerechnungsFehler> yields Ret["Preis"]["BerechnungsFehler"] holding the Preis
            // element. A plain-text RowError becomes a text node without children and gives an
            // empty dictionary, while unbalanced markup makes LoadXml throw an XmlException.
            doc.LoadXml("<Errors>" + msg + "</Errors>");
            XmlNode xd = doc.FirstChild;


            for (int i = 0; i < xd.ChildNodes.Count; i++)
            {
                XmlNode xdChild = xd.ChildNodes[i];
                for (int k = 0; k < xdChild.ChildNodes.Count; k++)
                {
                    XmlNode xdGrandChild = xdChild.ChildNodes[k];
                    TypeErrorDictionary ErrorByType;
                    if (!Ret.TryGetValue(xdGrandChild.Name, out ErrorByType))
                    {
                        ErrorByType = new TypeErrorDictionary();
                        Ret.Add(xdGrandChild.Name, ErrorByType);
                    }
                    // Indexer assignment rather than Add means a column repeated under one type
                    // keeps the later element instead of throwing.
                    ErrorByType[xdChild.Name] = xdGrandChild;

                }
            }
            return Ret;
        }
        /// <summary>
        /// Holt die Fehlerinformationen der Spaltenbezogen organisierten Fehlerinformationen diese einzeln zusammen gefasst nach ihren Fehlertypen
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static TypeColumnErrorDictionary GetTypedErrors(DataRow Row)
        {
            if (Row == null)
            {
                return null;
            }
            if (!Row.HasErrors)
            {
                return null;
            }


            TypeColumnErrorDictionary Ret = new TypeColumnErrorDictionary();

            string msg = Row.RowError;

            XmlDocument doc = new XmlDocument();
            // The same example RowError yields Ret["BerechnungsFehler"]["Preis"]. A plain-text
            // RowError gives a single "#text" key with an empty column dictionary, because the
            // text node is read as a type element.
            doc.LoadXml("<Errors>" + msg + "</Errors>");
            XmlNode xd = doc.FirstChild;


            for (int i = 0; i < xd.ChildNodes.Count; i++)
            {
                XmlNode xdChild = xd.ChildNodes[i];
                ColumnErrorDictionary TypeErrors;
                if (!Ret.TryGetValue(xdChild.Name, out TypeErrors))
                {
                    TypeErrors = new ColumnErrorDictionary();
                    Ret.Add(xdChild.Name, TypeErrors);
                }
                for (int k = 0; k < xdChild.ChildNodes.Count; k++)
                {
                    XmlNode xdGrandChild = xdChild.ChildNodes[k];
                    TypeErrors[xdGrandChild.Name] = xdGrandChild;
                }
            }
            return Ret;
        }
        /// <summary>
        /// Rebuilds the RowError fragment from a type-then-column dictionary, as the inverse of
        /// GetTypedErrors. Only element names and attributes are copied, so child content is lost
        /// and nodes from any XmlDocument can be used. An empty dictionary gives an empty string,
        /// and a key that is not a valid XML name makes CreateElement throw.
        /// </summary>
        public static string SetErrorText(TypeColumnErrorDictionary Errors)
        {

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Errors></Errors>");
            XmlNode xd = doc.FirstChild;



            foreach (KeyValuePair<string, ColumnErrorDictionary> KV1 in Errors)
            {
                XmlNode TypeError = xd.AppendChild(doc.CreateElement(KV1.Key));
                foreach (KeyValuePair<string, XmlNode> KV2 in KV1.Value)
                {
                    XmlElement ColumnError = doc.CreateElement(KV2.Key);
                    foreach (XmlAttribute I in KV2.Value.Attributes)
                    {
                        ColumnError.SetAttribute(I.Name, I.Value);
                    }
                    TypeError.AppendChild(ColumnError);
                }
            }
            // InnerXml leaves out the Errors root, which matches the fragment that the readers
            // wrap again before parsing.
            return xd.InnerXml;

        }
        /// <summary>
        /// Setzt Fehlerinformationen für Berechnungsfehler
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Message"></param>
        public static void SetCalculationError(DataRow Row, DataColumn Column, string Message)
        {
            SetTypedError(CalculationError, Row, Column, Message);
        }
        /// <summary>
        /// Setzt Fehlerinformationen für <paramref name="ErrorType"/> Fehler für die angegebene Spalte/Property/Edm-Datenreihe
        /// </summary>
        /// <param name="ErrorType">Fehlertyp auf den der Fehler gesetzt wird.
        /// Verschiedene Fehlertypen können auch zusammen auf eine Spalte gesetzt werden. Für einen Fehlertyp kann mehrere Spalten auf Fehler gesetzt werden.
        /// Ein Fehlertyp für eine Spalte kann nur einfach gesetzt werden. Die letzte Setzung überschreibt die alten automatisch.</param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Message"></param>
        public static void SetTypedError(string ErrorType, DataRow Row, DataColumn Column, string Message)
        {
            // This is a read-modify-write of RowError: parse by type, change one column entry,
            // then serialize back. Any exception is swallowed and leaves RowError unchanged,
            // whether from malformed existing XML, a null Row or Column, or a column name that is
            // not a valid XML name, such as one containing a space.
            try
            {
                TypeColumnErrorDictionary Errors = GetTypedErrors(Row);
                if (Errors == null)
                {
                    Errors = new TypeColumnErrorDictionary();
                }
                ColumnErrorDictionary ColumnErrorDictionary;
                if (!Errors.TryGetValue(ErrorType, out ColumnErrorDictionary))
                {
                    //Wenn kein Fehler gibt lass ich es bleiben
                    if (String.IsNullOrEmpty(Message))
                    {
                        return;
                    }

                    ColumnErrorDictionary = new ColumnErrorDictionary();
                    Errors.Add(ErrorType, ColumnErrorDictionary);
                }
                else
                {

                    // An empty Message clears this type's entry for the column, and if that was
                    // its last column the type element goes too. RowError is rewritten only when
                    // something was removed.
                    if (String.IsNullOrEmpty(Message))
                    {
                        if (ColumnErrorDictionary.ContainsKey(Column.ColumnName))
                        {
                            ColumnErrorDictionary.Remove(Column.ColumnName);
                            if (ColumnErrorDictionary.Count == 0)
                            {
                                Errors.Remove(ErrorType);
                            }

                            Row.RowError = SetErrorText(Errors);
                        }
                        return;
                    }

                }

                XmlNode e;
                XmlElement e2;
                // Example: with no errors yet, ErrorType BerechnungsFehler, column Menge and
                // message zu groß leave RowError with a BerechnungsFehler element holding Menge
                // with Fehler="zu groß". A second call for Menge overwrites that attribute instead
                // of adding an element.
                if (ColumnErrorDictionary.TryGetValue(Column.ColumnName, out e) && e is XmlElement)
                {
                    e2 = (XmlElement)e;

                    e2.SetAttribute(DataRowErrorHandling.CalcErrorMsgAtt, Message);
                }
                else
                {
                    // A throwaway XmlDocument is enough, because SetErrorText copies only the name
                    // and attributes into its own document.
                    e2 = new XmlDocument().CreateElement(Column.ColumnName);
                    e2.SetAttribute(DataRowErrorHandling.CalcErrorMsgAtt, Message);
                    ColumnErrorDictionary.Add(e2.Name, e2);
                }

                Row.RowError = SetErrorText(Errors);
            }
            catch
            {
            }
        }



        /// <summary>
        /// IDataErrorInfo view of one row's typed errors, parsed into the column-then-type form.
        /// Equals and GetHashCode follow the wrapped row, so two instances for the same row compare
        /// equal.
        /// </summary>
        public class DataRowErrorInfo : IDataErrorInfo
        {
            /// <summary>
            /// Returns the cached instance when it wraps the same row and a new one otherwise; a
            /// null cache always gives a new instance.
            /// </summary>
            public static DataRowErrorInfo GetActualDataErrorInfo(DataRowErrorInfo CachedInfo, DataRow Row)
            {
                if (CachedInfo != null && CachedInfo.Row.Equals(Row))
                    return CachedInfo;
                else
                    return new DataRowErrorInfo(Row);

            }
            private DataRow Row;
            public DataRowErrorInfo(DataRow Row)
            {
                this.Row = Row;
            }

            #region IDataErrorInfo Member
            private string LastError;
            private ColumnTypeErrorDictionary ColumnErrors;
            /// <summary>
            /// Gives one line per column and error type in the form Type(Column), and an empty
            /// string when the row has no errors.
            /// </summary>
            public string Error
            {
                get
                {
                    StringBuilder sb = new StringBuilder();
                    return GetShortErrorInfos(sb).ToString();

                }
            }

            /// <summary>
            /// Appends into the caller's builder and returns it, so several rows can be rendered
            /// into one text, as RenderDataTableErrorShortInfos does.
            /// </summary>
            public StringBuilder GetShortErrorInfos(StringBuilder RowError)
            {
                EnsureValidErrorData();


                if (ColumnErrors == null)
                {
                    if (LastError != null)
                        return RowError.AppendLine(Row.RowError);
                    else
                        return RowError;
                }
                foreach (KeyValuePair<string, TypeErrorDictionary> KV1 in ColumnErrors)
                    foreach (KeyValuePair<string, XmlNode> KV2 in KV1.Value)
                    {
                        GetErrorShortInfo(RowError, KV1.Key, KV2);
                    }
                return RowError;
            }
            /// <summary>
            /// Detail text for one column: for each error type, a "Type:" line followed by
            /// Name(Value) pairs, e.g. BerechnungsFehler: then a line break and "Fehler(zu groß) ".
            /// It is null when the row has no errors and empty when only other columns have errors.
            /// </summary>
            public string this[string columnName]
            {
                get
                {
                    EnsureValidErrorData();
                    if (ColumnErrors == null)
                    {
                        return null;
                    }
                    StringBuilder sb = new StringBuilder();
                    TypeErrorDictionary KV1;
                    if (ColumnErrors.TryGetValue(columnName, out KV1))
                    {
                        foreach (KeyValuePair<string, XmlNode> KV2 in KV1)
                        {
                            GetErrorDetailInfo(sb, KV2);
                        }
                    }
                    return sb.ToString();
                }
            }

            /// <summary>
            /// Returns null both when the row has no errors and when this column has none.
            /// </summary>
            public TypeErrorDictionary GetTypedErrorInfos(string columnName)
            {
                EnsureValidErrorData();
                if (ColumnErrors == null)
                {
                    return null;
                }
                TypeErrorDictionary KV1 = null;
                ColumnErrors.TryGetValue(columnName, out KV1);
                return KV1;
            }
            public ColumnTypeErrorDictionary GetColumnTypedErrorInfos()
            {
                EnsureValidErrorData();
                return ColumnErrors;
            }
            private static StringBuilder GetErrorDetailInfo(StringBuilder sb, KeyValuePair<string, XmlNode> KV2)
            {
                return GetErrorDetailInfo(sb, KV2.Key, KV2.Value);
            }

            /// <summary>
            /// Writes the type name, a colon and a line break, then every attribute of the element
            /// as Name(Value) followed by a space.
            /// </summary>
            public static StringBuilder GetErrorDetailInfo(StringBuilder sb, string ErrorTyp, XmlNode ErrorData)
            {

                switch (ErrorTyp)
                {
                    case CalculationError:
                        sb.AppendFormat("{1}:{0}", Environment.NewLine
                                                        , ErrorTyp);
                        foreach (XmlAttribute I in ErrorData.Attributes)
                            sb.Append(I.Name).Append("(").Append(I.Value).Append(") ");
                        break;
                    case ConcurrencyError:
                        sb.AppendFormat("{1}:{0}", Environment.NewLine
                                                        , ErrorTyp);
                        foreach (XmlAttribute I in ErrorData.Attributes)
                            sb.Append(I.Name).Append("(").Append(I.Value).Append(") ");
                        break;
                    default:
                        sb.AppendFormat("{1}:{0}", Environment.NewLine
                                                    , ErrorTyp);
                        foreach (XmlAttribute I in ErrorData.Attributes)
                            sb.Append(I.Name).Append("(").Append(I.Value).Append(") ");
                        break;
                }
                return sb;
            }
            private static StringBuilder GetErrorShortInfo(StringBuilder sb, string Column, KeyValuePair<string, XmlNode> KV2)
            {
                // Column is the column name and KV2.Key is the error type, giving lines such as
                // BerechnungsFehler(Preis).
                sb.AppendFormat("{1}({2}){0}"
                                    , Environment.NewLine
                                    , KV2.Key
                                    , Column);
                return sb;
            }
            /// <summary>
            /// While the row has errors, this re-parses RowError through GetColumnErrors when
            /// nothing is parsed yet or when LastError differs from RowError. A row without errors
            /// resets both fields to null, which the readers treat as having no errors.
            /// </summary>
            private void EnsureValidErrorData()
            {
                if (Row.HasErrors)
                {
                    if (!String.Equals(LastError, Row.RowError)
                            || ColumnErrors == null)
                    {
                        ColumnErrors = DataRowErrorHandling.GetColumnErrors(Row);
                    }
                }
                else
                {
                    LastError = null;
                    ColumnErrors = null;
                }
            }
            #endregion

            public override bool Equals(object obj)
            {
                if (!(obj is DataRowErrorInfo))
                    return false;
                return Row.Equals(((DataRowErrorInfo)obj).Row);
            }
            public override int GetHashCode()
            {
                return Row.GetHashCode();
            }
        }

        /// <summary>
        /// Returns null when the set has no errors; otherwise it maps each table with erroneous
        /// rows to one DataRowErrorInfo per such row, leaving out tables with none.
        /// </summary>
        public static Dictionary<DataTable, DataRowErrorInfo[]> GetDataSetErrors(DataSet Set)
        {
            if (!Set.HasErrors)
                return null;
            Dictionary<DataTable, DataRowErrorInfo[]> Ret = new Dictionary<DataTable, DataRowErrorInfo[]>();
            foreach (DataTable T in Set.Tables)
            {
                DataRowErrorInfo[] T1 = GetDataTableErrors(T);
                if (T1 != null && T1.Length > 0)
                    Ret.Add(T, T1);
            }
            return Ret;

        }

        /// <summary>
        /// Returns null when the table has no errors; otherwise it returns an array, in row order,
        /// with one entry for each row whose HasErrors is true.
        /// </summary>
        public static DataRowErrorInfo[] GetDataTableErrors(DataTable Table)
        {
            if (Table.HasErrors)
            {
                List<DataRowErrorInfo> Ret = new List<DataRowErrorInfo>();
                foreach (DataRow T in Table.Rows)
                    if (T.HasErrors)
                        Ret.Add(new DataRowErrorInfo(T));
                return Ret.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Writes the display name and a colon on one line, then each row's short infos. ErrorInfo
        /// must not be null, so check a GetDataTableErrors result first.
        /// </summary>
        public static StringBuilder RenderDataTableErrorShortInfos(StringBuilder sb, string TableDisplayName, DataRowErrorInfo[] ErrorInfo)
        {
            sb.Append(TableDisplayName).AppendLine(":");
            foreach (DataRowErrorInfo I in ErrorInfo)
                I.GetShortErrorInfos(sb);
            return sb;

        }

    }
}
