/*
 * Reads a CSV file into a DataSet through the Jet OLE DB text driver, using a Schema.ini text that
 * describes the file layout. The static factory picks a constructor from the CSV format and the
 * import definitions, or asks the user for a schema file, and returns null on failure.
 * Construction fixes a working directory with the file names import.csv and Schema.ini. GetDataSet
 * then writes the schema, copies the chosen file in as import.csv, queries it as table import#csv
 * and deletes the copy. GetImportFilePath_Imp lets the user pick the source file and remembers its
 * folder and name for the next dialog.
 */
using System;
using System.Data;
using IxvoTia.OfficeKit.Helpers;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public sealed class ImportDataSetReader_CSV : ImportDataSetReader
    {
        /// <summary>
        /// Any exception thrown by a constructor is swallowed and becomes null. Installed with null
        /// definitions makes the definitions constructor throw ArgumentNullException, so it yields
        /// null. With definitions, every format uses them; without definitions, a delimited format
        /// gets a generated standard schema.
        /// </summary>
        public static ImportDataSetReader_CSV Create(string CSVImportPath, CSVFormat CSV_Format, IImportDefinitions ImportDefinitions)
        {
            try
            {
                switch (CSV_Format)
                {
                    case CSVFormat.Schema_ini:
                        // Schema_ini without definitions breaks out of the switch, which is the
                        // only path to the schema dialog below.
                        if (ImportDefinitions != null) return new ImportDataSetReader_CSV(CSVImportPath, ImportDefinitions);
                        break;
                    case CSVFormat.Installed:
                        return new ImportDataSetReader_CSV(CSVImportPath, ImportDefinitions);
                    case CSVFormat.SemiColonDelimited:
                    case CSVFormat.ColonDelimited:
                    case CSVFormat.TabDelimited:
                    case CSVFormat.SpaceDelimited:
                    default:
                        if (ImportDefinitions == null) return new ImportDataSetReader_CSV(CSVImportPath, CSV_Format);
                        return new ImportDataSetReader_CSV(CSVImportPath, ImportDefinitions);
                }
            }
            catch (Exception) { return null; }

            #region Schema not avail

            // A cancelled dialog yields null, and so does an empty schema file, because the reader
            // is only built from non-empty text.
            string Schema = null;
            using (var OFD = new OpenFileDialog())
            {
                OFD.Title = "CSV Schema Definition wählen";
                OFD.Filter = "CSV Schema Definition|*.schema.ini;Schema.ini";

                DialogResult result = OFD.ShowDialog();
                if (result == DialogResult.OK || result == DialogResult.Yes)
                    Schema = System.IO.File.ReadAllText(OFD.FileName);
                else
                    return null;
            }

            if (!string.IsNullOrEmpty(Schema))
            {
                // The private constructor leaves Schema unset, so the object initializer supplies
                // it; the private setter is reachable here because this code is inside the class.
                try { return new ImportDataSetReader_CSV(CSVImportPath){ Schema = Schema }; }
                catch (Exception) { return null; }
            }
            else return null;
            #endregion

        }

        public ImportDataSetReader_CSV(string CSVImportPath, CSVFormat CSV_Format)
            : this(CSVImportPath)
        {
            // Only the four delimited formats get a generated schema; any other value throws
            // NotSupportedException.
            switch (CSV_Format)
            {
                case CSVFormat.SemiColonDelimited:
                case CSVFormat.ColonDelimited:
                case CSVFormat.TabDelimited:
                case CSVFormat.SpaceDelimited:
                    Schema = GetStandardSchemaIniFromCsvFormat(CSV_Format);
                    break;
                default: throw new NotSupportedException("This Ctor is not valid for CSVFormat " + CSV_Format.ToString());
            }
        }
        public ImportDataSetReader_CSV(string CSVImportPath, IImportDefinitions ImportDefinitions)
            : this(CSVImportPath)
        {
			// Needs non-null definitions and a non-empty text from GetSchemaIni, otherwise
			// ArgumentNullException or InvalidDataException, whose message names the definition
			// through GetName.
			if (ImportDefinitions == null) 
				throw new ArgumentNullException(string.Format("Die ImportDefinition ist nicht verfügbar!", Environment.NewLine));
			Schema = ImportDefinitions.GetSchemaIni();
            if( string.IsNullOrEmpty(Schema))
                throw new System.IO.InvalidDataException(string.Format("Die ImportDefinition '{1}' ist fehlerhaft!", Environment.NewLine, ImportDefinitions.GetName()));
        }

        private ImportDataSetReader_CSV(string CSVImportPath)
        {
            this.CSVImportPath = CSVImportPath;
            // The Jet text driver reads the layout from a Schema.ini in the data source folder, in
            // a section named after the data file, so both files share CSVImportPath; a directory
            // D gives D\import.csv and D\Schema.ini.
            ImportPath = System.IO.Path.Combine(CSVImportPath, "import.csv");
            SchemaPath = System.IO.Path.Combine(CSVImportPath, "Schema.ini");
        }

        private void Init()
        {
            // Deletes any earlier Schema.ini and writes Schema on every call, so the driver sees
            // this reader's layout rather than one left in the folder.
            using (var Security = new OfficeKitHelpers.AllUsersRWFile(SchemaPath, true, true))
            {
                if (!string.IsNullOrEmpty(SchemaPath) && System.IO.File.Exists(SchemaPath))
                    System.IO.File.Delete(SchemaPath);
                System.IO.File.WriteAllText(SchemaPath, Schema);
            }
        }
        
        /// <summary>
        /// Returns the chosen file's text, or null when the dialog is not confirmed with OK or Yes.
        /// </summary>
        private static string LoadSchemaFromFile()
        {
            string Schema = null;
            using (var OFD = new OpenFileDialog())
            {
                OFD.Title = "Schema Definition wählen";
                OFD.Filter = "Schema Definition|*.schema.ini;Schema.ini";

                DialogResult result = OFD.ShowDialog();
                if (result == DialogResult.OK || result == DialogResult.Yes)
                    Schema = System.IO.File.ReadAllText(OFD.FileName);
            }
            return Schema;
        }

        private static string GetStandardSchemaIniFromCsvFormat(CSVFormat format)
        {
            switch (format)
            {
                case CSVFormat.Schema_ini:
                case CSVFormat.Installed:
                    throw new ArgumentException(string.Format("'{1}' is not supported!", Environment.NewLine, format.ToString()));
                default:
                    // Produces a single [import.csv] section with the Format value from the enum
                    // member's default value, a double quote as text delimiter, a point as decimal
                    // symbol and the ANSI character set. Schema_ini and Installed throw
                    // ArgumentException instead.
                    return string.Format("[import.csv]{0}Format={1}{0}TextDelimiter={2}{0}DecimalSymbol=.{0}CharacterSet=ANSI",
                            Environment.NewLine, EnumProperties<CSVFormat>.GetDefaultValue(format), '\"');
            }
        }

        public string CSVImportPath { get; private set; }
        public string ImportPath { get; private set; }
        public string SchemaPath { get; private set; }
        public string Schema { get; private set; }
        /// <summary>
        /// Appears only in the file dialog's filter label and does not feed the schema.
        /// </summary>
        public string Delimiter { get; set; }

        public override DataSet GetDataSet(string file, bool UseHeaders, ref string SheetName)
        {
            var ds = new DataSet();
            // Schema.ini must be written and the file copied to import.csv before the connection
            // opens, so that the driver finds both.
            Init();
            using (var Security = new OfficeKitHelpers.AllUsersRWFile(ImportPath, true, true))
                CopyFileToEncoding(file, ImportPath);

            using (IxvoTia.Jet.JetConnection cn = new IxvoTia.Jet.JetConnection())
            {
                cn.ConnectionString = "Data Source=\"" + CSVImportPath + "\";Provider=Microsoft.Jet.OLEDB.4.0;";
                if (UseHeaders)
                    cn.ConnectionString += "Extended Properties=\"text;HDR=Yes;FMT=Delimited\"";
                else
                    cn.ConnectionString += "Extended Properties=\"text;HDR=No;FMT=Delimited\"";

                // Jet names a text table after its file, with the dot replaced by '#'. SheetName
                // is set before Open, so the caller gets the name even if opening fails.
                SheetName = "import#csv";
                cn.Open();
                try
                {
                    String tableName = SheetName;
                    string sql = "SELECT * FROM [" + tableName + "]";
                    IxvoTia.Jet.JetDataAdapter da = new IxvoTia.Jet.JetDataAdapter { SelectCommand = new IxvoTia.Jet.JetCommand { CommandText = sql, Connection = cn } };
                    da.Fill(ds, tableName);
                    SheetName = tableName;
                }
                finally
                {
                    // The copy is removed even if the query fails; Schema.ini stays until the next
                    // Init replaces it.
                    if (System.IO.File.Exists(ImportPath)) System.IO.File.Delete(ImportPath);
                    cn.Close();
                }
            }
            return ds;
        }

        /// <summary>
        /// The dialog starts in the last remembered folder, or in the Personal folder when none is
        /// set. On OK, the path is stored and returned, and also used as DisplaySource. On cancel,
        /// DisplaySource is null. On an exception, DisplaySource holds the message wrapped in
        /// &lt;&lt; &gt;&gt;. Both failure paths return an empty string.
        /// </summary>
        protected override string GetImportFilePath_Imp(out string DisplaySource)
        {
            try
            {
                using (var OFD = new OpenFileDialog())
                {
                    OFD.Title = "CSV Import Datei öffnen";
                    OFD.DefaultExt = "csv";
                    OFD.Filter = string.Format("CSV Datei (.csv)-({0})|*.csv", Delimiter);
                    OFD.RestoreDirectory = true;

                    if (string.IsNullOrEmpty(InitialDirectory))
                        OFD.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    else
                        OFD.InitialDirectory = InitialDirectory;

                    if (string.IsNullOrEmpty(FileName))
                        OFD.FileName = string.Empty;
                    else
                        OFD.FileName = FileName;

                    if (OFD.ShowDialog() == DialogResult.OK)
                    {
                        InitialDirectory = System.IO.Path.GetDirectoryName(OFD.FileName);
                        return FileName = DisplaySource = OFD.FileName;
                    }
                    DisplaySource = null;
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                DisplaySource = "<<" + e.Message + ">>";
                return string.Empty;
            }
        }
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }
    }
}
