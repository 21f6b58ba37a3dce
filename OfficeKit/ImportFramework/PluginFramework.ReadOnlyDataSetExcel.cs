/*
 * Reads an Excel workbook into a DataSet through the Jet OLE DB provider, and lets the user pick
 * the workbook with a file dialog. GetImportFilePath calls the subclass's GetImportFilePath_Imp
 * and keeps its display text, which DisplayLastSource then returns, so that property reflects only
 * the latest pick. GetDataSet is separate and takes any path, usually the one the dialog returned.
 * It opens the file, settles the sheet name and fills one table named after that sheet.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ImportFramework
{
  public abstract class ImportDataSetReader
  {
    public abstract DataSet GetDataSet(string file, bool UseHeaders, ref string Sheetname);

    protected System.Text.Encoding SourceEncoding;
    protected System.Text.Encoding TargetEncoding;
    private string _DisplayLastSource;

    /// <summary>
    /// Re-encodes a text file line by line. WriteLine appends the writer's own line terminator, so
    /// line endings are normalized and a last line without a terminator gains one. A missing target
    /// encoding is set once to code page 0, the platform default, and stays in the field for later
    /// calls.
    /// </summary>
    protected virtual void CopyFileToEncoding(string source, string target)
    {
      if(this.TargetEncoding == null) this.TargetEncoding = System.Text.Encoding.GetEncoding(0);

      using(System.IO.StreamReader sr = this.SourceEncoding != null ? new System.IO.StreamReader(source, this.SourceEncoding) : new System.IO.StreamReader(source))
      using(System.IO.StreamWriter sw = new System.IO.StreamWriter(target, false, this.TargetEncoding))
      {
        while(!sr.EndOfStream) sw.WriteLine(sr.ReadLine());
      }
    }

    protected abstract string GetImportFilePath_Imp(out string DisplaySource);

    public string GetImportFilePath()
    {
      return GetImportFilePath_Imp(out this._DisplayLastSource);
    }

    /// <summary>
    /// Null until GetImportFilePath has run; for the Excel reader it is also null after a cancelled
    /// dialog.
    /// </summary>
    public string DisplayLastSource
    {
      get { return this._DisplayLastSource; }
    }
  }

  public sealed class ImportDataSetReader_EXCEL : ImportDataSetReader
  {
    /// <summary>
    /// Factory equivalent to the public constructor; no further setup runs.
    /// </summary>
    public static ImportDataSetReader_EXCEL Create()
    {
    return new ImportDataSetReader_EXCEL();
    }

    public ImportDataSetReader_EXCEL()
    {
    }

    private void Init() { }

    /// <summary>
    /// Set to the chosen file's folder after each confirmed pick, so the next dialog opens there;
    /// while empty, the dialog starts in the Personal (My Documents) folder.
    /// </summary>
    public string InitialDirectory
    {
        get; set;
    }

    public string FileName
    {
      get; set;
    }
    
    /// <summary>
    /// Other OLE DB errors on open are rethrown, and a sheet name that is not found throws
    /// ArgumentException. On success SheetName holds the sheet actually read, so a caller that
    /// passed an empty name learns which sheet was used.
    /// </summary>
    public override DataSet GetDataSet(string file, bool UseHeaders, ref string SheetName)
    {
    DataSet ds = new DataSet();

      string ConnectionString = "Data Source=\"" + file + "\";"+ "Provider=Microsoft.Jet.OLEDB.4.0;";
      // With HDR=Yes the first row supplies the column names; with HDR=No the first row is read as
      // data.
      if(UseHeaders)
        ConnectionString += "Extended Properties=\"Excel 8.0;HDR=Yes\"";
      else
        ConnectionString += "Extended Properties=\"Excel 8.0;HDR=No\"";
    using (OleDbConnection conn = new OleDbConnection())
    {
      conn.ConnectionString = ConnectionString;
      // A name passed in by the caller selects that sheet; an empty name selects the first sheet.
      // Up to three attempts to open. If all fail on E_FAIL and the user keeps retrying, null is
      // returned.
      for(int i = 0; conn.State != ConnectionState.Open && i < 3; i++)
      {
        try
        {
          conn.Open();
        }
        catch(OleDbException ex)
        {
          // ErrorCode is the signed HRESULT; the cast to uint lets it match the unsigned constant.
          switch((uint)ex.ErrorCode)
          {
            case 0x80004005u: // E_FAIL
              switch(MessageBox.Show("Ein anderes Programm verhindert den Zugriff auf die Datei. Bitte schließen Sie dieses.", "Datei kann nicht geöffnet werden", MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
              {
                case DialogResult.None:
                case DialogResult.Cancel:
                case DialogResult.Abort:
                case DialogResult.Ignore:
                case DialogResult.No:
                  return null;
              }
              // Retry lands here, and the loop tries again while attempts remain.
              break;

            default:
              throw;
          }
        }
      }
      if(conn.State != ConnectionState.Open)
        return null;
      try
      {
      // The fourth restriction filters on the table type, so only entries of type TABLE are
      // listed.
      DataTable schemaTable = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[]{ null, null, null, "TABLE" });
        if(string.IsNullOrEmpty(SheetName))
        {
          SheetName = schemaTable.Rows[0]["Table_Name"].ToString();
        }
        else
        {
        // Single quotes are doubled for the DataTable filter syntax, so a sheet O'Brien becomes
        // the literal 'O''Brien'.
        DataRow[] Res = schemaTable.Select("[Table_Name]='" + SheetName.Replace("'", "''") + "'");
          if(Res.Length == 0)
          {
            throw new ArgumentException("The given Sheet does not exist!", "SheetName");
          }
        }

        // A closing bracket is doubled to keep the bracketed name intact: A]B becomes [A]]B].
        string selectCommand = "SELECT * FROM [" + SheetName.Replace("]", "]]") + "]";
        OleDbDataAdapter adapter = new OleDbDataAdapter(selectCommand, conn);
        // The filled table takes the sheet name as its TableName, so callers can find it in
        // ds.Tables by that name.
        adapter.Fill(ds, SheetName); //Select data and fill the data into the dataset
      }
      finally
      {
        // Closes the connection even when the sheet lookup or the fill throws; the using block
        // disposes it afterwards.
        conn.Close();
      }
      return ds;
      }
    }

    /// <summary>
    /// A cancelled dialog gives an empty path and a null display source. Any exception gives an
    /// empty path, with the message wrapped as &lt;&lt;message&gt;&gt; as the display source.
    /// </summary>
    protected override string GetImportFilePath_Imp(out string DisplaySource)
    {
    string Result;
      try
      {
        using(OpenFileDialog myDialog = new OpenFileDialog())
        {
          myDialog.Title = "EXCEL Import Datei öffnen";
          myDialog.DefaultExt = "xls";
          myDialog.Filter = "EXCEL Datei (.xls)|*.xls";
          myDialog.RestoreDirectory = true;
          if(string.IsNullOrEmpty(this.InitialDirectory))
          {
            myDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
          }
          else
          {
            myDialog.InitialDirectory = this.InitialDirectory;
          }
          if(string.IsNullOrEmpty(this.FileName))
          {
            myDialog.FileName = string.Empty;
          }
          else
          {
            myDialog.FileName = this.FileName;
          }
          if(myDialog.ShowDialog() == DialogResult.OK)
          {
            this.InitialDirectory = System.IO.Path.GetDirectoryName(myDialog.FileName);
            Result = this.FileName = DisplaySource = myDialog.FileName;
          }
          else
          {
            DisplaySource = null;
            Result = string.Empty;
          }
        }
      }
      catch(Exception ex)
      {
        DisplaySource = "<<" + ex.Message + ">>";
        Result = string.Empty;
      }
      return Result;
    }
  }

}
