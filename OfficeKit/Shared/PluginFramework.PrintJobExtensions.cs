/*
 * Turns the columns of one DataRow into named print variables stored in a PrintJob's
 * ExtraSettings. AddOwnerVars copies every column, with images decoded, into the shared
 * "Dokument.Spezialdaten" dictionary under names of the form Key.ExtDataColumnName. AddSystemVars
 * instead builds a fresh dictionary of fixed address fields for "Dokument.Eigendaten" or
 * "Dokument.Fremddaten". There AddItems looks each field up by a normalized column name, and
 * ObjectConverter expands the column value into suffix/value pairs, such as formatted percent or
 * currency text or an image with its size. The TypedName classes supply each field's expected type
 * and default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;

using PrintJob = IxvoTia.OfficeKit.Printing.PrintJob;
using ColumnTypes = IxvoTia.OfficeKit.Shared.DataColumnParser.ColumnTypes;
using System.IO;

namespace IxvoTia.OfficeKit.Shared
{

  public static class PrintJobHelpers
  {

    /// <summary>
    /// Adds one entry per column of the row's table. Dictionary.Add throws ArgumentException on a
    /// repeated name, so the same Key and columns can be added only once per print job. If the key
    /// already holds a value that is not such a dictionary, that value is kept under "Unknown" in
    /// the new dictionary.
    /// </summary>
    public static void AddOwnerVars(PrintJob PJ, string Key, DataRow dataRow)
    {
    object tmp;
      Dictionary<string, object> ExtraSettings;
      if(!PJ.ExtraSettings.TryGetValue("Dokument.Spezialdaten", out tmp))
      {
        ExtraSettings = new Dictionary<string, object>();
        PJ.ExtraSettings["Dokument.Spezialdaten"] = ExtraSettings;
      }
      else if(!(tmp is Dictionary<string, object>))
      {
        ExtraSettings = new Dictionary<string, object>();
        PJ.ExtraSettings["Dokument.Spezialdaten"] = ExtraSettings;
        ExtraSettings.Add("Unknown", tmp);
      }
      else
      {
        ExtraSettings = (Dictionary<string, object>)tmp;
      }
      StringBuilder sb = new StringBuilder();

      foreach(DataColumn col in dataRow.Table.Columns)
      {
        // Clears the builder so that each variable name starts fresh.
        sb.Length = 0;
        DataColumnParser.DataColumnParseResult Result = new DataColumnParser.DataColumnParseResult(col.ColumnName);
        object o = dataRow[col];

        switch(Result.GridColumnType)
        {
          case ColumnTypes.Image:
            // Image columns are expected to hold byte arrays. A null value makes the MemoryStream
            // constructor throw.
            // The stream is left open, as GDI+ expects the stream of a bitmap to stay open for
            // the life of the Image, which the print draws later.
            o = System.Drawing.Image.FromStream(new MemoryStream(o as byte[]));
            break;
          default:
            break;
        }

        ExtraSettings.Add(sb.Append(Key).Append('.').Append(Result.ExtDataColumnName).ToString(), o);
      }
    }

    /// <summary>
    /// Returns the variable name for the column and fills Names with suffixes for that name and
    /// Values with the matching values, paired by index. A plain column whose name starts with an
    /// underscore returns null and leaves both arrays null. An Rtf column returns the name with
    /// empty arrays.
    /// </summary>
    public static string ObjectConverter(DataColumnParser.DataColumnParseResult Result, object Input, SettingsDictionaryContainer Settings, out string[] Names, out object[] Values)
    {
      Values = null;
      Names = null;
      List<string> names = new List<string>();
      List<object> values = new List<object>();

      if(Result.IDType == DataColumnParser.IDTypes.None)
      {
        if(Result.DataColumnName.StartsWith("_")) return null;

        string Format;
        switch(Result.GridColumnType)
        {
          case ColumnTypes.Rtf:
            break;

          case ColumnTypes.Percent:
            Format = FloatFormatHelpers.GetPercentFormat(Result.TypeNumParameter, Settings);

            // The raw input comes first under an empty suffix, so the base name keeps the original
            // value, NullCreator included; only the "_Percent" entry is formatted.
            names.Add(string.Empty);
            values.Add(Input);

            string s = string.Empty;
            StaticHelper.NullCreator nc = Input as StaticHelper.NullCreator;
            if(nc != null)
            {
              Input = nc.GetValue();
            }
            if(Input!=null && Input!=DBNull.Value)
            {
              // Input must box a double or a decimal; unboxing any other type, such as an int,
              // throws InvalidCastException.
              double input = (double)(Input is decimal ? (double)(decimal)Input : (double)Input);
              s = input.ToString(Format);
            }
            names.Add("_Percent");
            values.Add(s);
            
            break;

          case ColumnTypes.Currency:
            Format = FloatFormatHelpers.GetCurrencyFormat(Result.TypeNumParameter, Settings);

            names.Add(string.Empty);
            values.Add(Input);

            string t = string.Empty;
            nc = Input as StaticHelper.NullCreator;
            if(nc != null)
            {
              Input = nc.GetValue();
            }
            if(Input != null && Input != DBNull.Value)
            {
              // Same rule in reverse: a boxed double is converted, and anything other than a
              // double or a decimal throws on unboxing.
              decimal input = Input is double ? (decimal)(double)Input : (decimal)Input;
              t = input.ToString(Format);
            }
            names.Add("_Currency");
            values.Add(t);

            break;

          case ColumnTypes.Image:
            names.Add(string.Empty);
            System.Drawing.Bitmap bmp = null;
            // A value that is not a byte array, or bytes that do not decode as an image, fall back
            // to the 1x1 bitmap below, so the _W and _H entries are always present.
            if(Input is byte[])
            {
              try
              {
                bmp = new System.Drawing.Bitmap(new MemoryStream((byte[])Input));
              // ReSharper disable once EmptyGeneralCatchClause
              }catch{}
            }
            if(bmp==null)
            {
              bmp = new System.Drawing.Bitmap(1,1);
            }
            values.Add(bmp);
            names.Add("_W");
            values.Add(bmp.Width);
            names.Add("_H");
            values.Add(bmp.Height);
            break;

          default:
            names.Add(string.Empty);
            values.Add(Input);
            break;
        }
      }
      else
      {
        // ID columns skip formatting and pass the raw value under the name alone.
        Result.HasPrefix = false;
        names.Add(string.Empty);
        values.Add(Input);
      }
      Values = values.ToArray();
      Names = names.ToArray();
      return Result.ExtDataColumnName;
    }

    /// <summary>
    /// PJ.ExtraSettings[Key] is replaced even when the result is false, so an unsupported key
    /// leaves an empty dictionary there and drops any earlier value.
    /// </summary>
    public static bool AddSystemVars(PrintJob PJ, string Key, DataRow dataRow, SettingsDictionaryContainer GlobalSettings)
    {
      Dictionary<string, object> VarDic = new Dictionary<string, object>();
      bool Result = AddSystemVarsImpl(VarDic, Key, dataRow, GlobalSettings);
      PJ.ExtraSettings[Key] = VarDic;
      return Result;
    }

    public static bool AddSystemVarsImpl(Dictionary<string, object> VarDic, string Key, DataRow dataRow, SettingsDictionaryContainer GlobalSettings)
    {
    // Field names are resolved through this mapping, so a field with no matching column still gets
    // its default value. Names and columns meet regardless of case, blanks and underscores, so the
    // own data editor's columns VorName, AnschriftAbsenderKurz and Logo_DPI give "Vorname",
    // "Anschrift Absender kurz" and "LogoDPI".
    Dictionary<string, DataColumn> Mapping = new Dictionary<string, DataColumn>(StringComparer.OrdinalIgnoreCase);
    foreach(KeyValuePair<string, DataColumn> pair in DataColumnParser.GetMappingDictionary(dataRow.Table))
      Mapping[pair.Key.Replace(" ", "").Replace("_", "")] = pair.Value;

      // Only the two document keys fill VarDic, common fields first; "Global.Benutzer" and any
      // other key return false and leave it empty.
      switch(Key)
      {
        case "Global.Benutzer":
          return false;

        case "Dokument.Eigendaten":
          AddItems(COMMON_Fields, dataRow, VarDic, Mapping, GlobalSettings);
          AddItems(EIGENDATEN_Fields, dataRow, VarDic, Mapping, GlobalSettings);
          break;

        case "Dokument.Fremddaten":
          AddItems(COMMON_Fields, dataRow, VarDic, Mapping, GlobalSettings);
          AddItems(FREMDDATEN_Fields, dataRow, VarDic, Mapping, GlobalSettings);
          break;

        default:
          return false;
      }

    return true;
    }

    /// <summary>
    /// For a matched field the default is written first, then overwritten by the first converted
    /// value whose runtime type fits the field's type. If none fits, for instance a DBNull or a
    /// string read for an int field, the default stays. A Bitmap-typed field instead stores every
    /// pair with its suffix, so an image column mapped to Logo yields Logo, Logo_W and Logo_H.
    /// </summary>
    private static void AddItems(TypedName[] Items, DataRow Source, Dictionary<string, object> Target, Dictionary<string, DataColumn> Mapping, SettingsDictionaryContainer GlobalSettings)
    {
    DataColumn col;
    object[] valuesA;
    string[] namesA;
    DataColumnParser.DataColumnParseResult result;

      foreach(TypedName item in Items)
      {
        if(Mapping.TryGetValue(item.Name.Replace(" ", "").Replace("_", ""), out col))
        {
          result = new DataColumnParser.DataColumnParseResult(col.ColumnName);
          Target[item.Name] = item.Empty;
          // A null return means the column name starts with an underscore, and the field keeps its
          // default.
          if(ObjectConverter(result, Source[col], GlobalSettings, out namesA, out valuesA) != null)
          {
            for(int j = 0; j < valuesA.Length; j++)
            {
              object o = valuesA[j];
              if(typeof(System.Drawing.Bitmap).IsAssignableFrom(item.Type))
              {
                Target[item.Name + namesA[j]] = o;
              }
              else if(item.Type.IsAssignableFrom(o.GetType()))
              {
                Target[item.Name] = o;
                break; // Assume if it is correct for one, it is for all other...
              }
            }
          }
        }
        else if(!Target.ContainsKey(item.Name))
        {
          // if the value is already there don't change it. (The foreach loop can add multiple times the same value)
          Target[item.Name] = item.Empty;
        }
      }
    }


/******************************************************
 * 
 * Common address data, added for the printing process
 * as variables.
 * 
 *****************************************************/

    private static readonly TypedName[] COMMON_Fields = new TypedName[]
    {
      new StringName("Anrede in Korrespondenz"),
      new StringName("Anrede"),
      new StringName("Titel"),
      new StringName("Vorname"),
      new StringName("Nachname"),
      new StringName("Firma"),
      new StringName("Zusatz1"),
      new StringName("Zusatz2"),
      new StringName("Strasse"),
      new StringName("PLZ"),
      new StringName("Ort"),
      new StringName("Ortsteil"),
      new StringName("Land"),
      new StringName("LandLang"),
      new StringName("Telefon1"),
      new StringName("Telefon2"),
      new StringName("Fax"),
      new StringName("Email"),
      new StringName("Mobil"),
      new StringName("WWW"),
      new StringName("USTIdNr"),
    };

/******************************************************
 * 
 * Addtional store of Eigendaten.
 * 
 *****************************************************/

    private static readonly TypedName[] EIGENDATEN_Fields = new TypedName[]
      {
        new StringName("Fusszeilentext1"),
        new StringName("Fusszeilentext2"),
        new StringName("Fusszeilentext3"),
        new StringName("Fusszeilentext4"),
        new StringName("Signatur"),
        new StringName("Anschrift Absender kurz"),
        new TypedName<System.Drawing.Bitmap>("Logo", new System.Drawing.Bitmap(1, 1)),
        new TypedName<int>("LogoDPI", 300),
        new BoolName("Print_AbsenderHeaderLogo", true),
        new BoolName("Print_AbsenderHeaderData", true),
        new BoolName("Print_AdresseNachDIN", true),
        new BoolName("Print_Fusszeilen", true),
        new BoolName("Print_AbsenderFaxData", true),
      };

/******************************************************
 * 
 * Addtional store of Fremddaten.
 * 
 *****************************************************/

    private static readonly TypedName[] FREMDDATEN_Fields = new TypedName[]
      {
        new StringName("Kundennummer"),
        new TypedName<int>("Preisgruppe", 0),
        new StringName("Unsere Nummer dort"),
        new StringName("Bemerkung"),
        new StringName("Suchnotiz"),
      };


    /// <summary>
    /// Describes one fixed print variable: its name, the type a column value must have to be used,
    /// and the value stored when no usable value exists.
    /// </summary>
    private class TypedName
    {
      public TypedName(Type type, string name)
      {
        this.type = type;
        this.name = name;
      }

      public Type Type
      {
        get { return this.type; }
      }

      public string Name
      {
        get { return this.name; }
      }

      public object Empty
      {
        get { return this._empty; }
      }

      private Type type;
      private string name;

      protected object _empty;
    }

    /// <summary>
    /// The type parameter is named Type and hides System.Type inside this class, which is why
    /// EmptyTypes is qualified as System.Type.EmptyTypes below.
    /// </summary>
    private class TypedName<Type> : TypedName
    {
      public TypedName(string name)
        : base(typeof(Type), name)
      {
        // Empty is filled with a parameterless instance only when the type has a public
        // parameterless constructor. Otherwise it stays null unless a subclass or the two-argument
        // constructor sets it.
        try
        {
          if(TypeHasEmptyCtor)
          {
            this._empty = Activator.CreateInstance(typeof(Type));
          }
        }
        catch
        {
          TypeHasEmptyCtor = false;
        }
      }

      /// <summary>
      /// The static field exists once per closed generic type, so the check, and any reset after a
      /// failed CreateInstance, holds for every instance of that type argument.
      /// </summary>
      private static bool TypeHasEmptyCtor = typeof(Type).GetConstructor(System.Type.EmptyTypes) != null;

      /// <summary>
      /// Chains to the one-argument constructor first, then overwrites whatever default that
      /// constructor created with EmptyVal.
      /// </summary>
      public TypedName(string name, Type EmptyVal)
        : this(name)
      {
        this._empty = EmptyVal;
      }
    }

    /// <summary>
    /// String fields default to the empty string rather than null.
    /// </summary>
    private sealed class StringName : TypedName<string>
    {
      public StringName(string name)
        : base(name)
      {
        this._empty = string.Empty;
      }

      public StringName(string name, string EmptyVal)
        : base(name)
      {
        this._empty = EmptyVal;
      }
    }

    /// <summary>
    /// Bool fields default to false unless a default is given, as the Print_ flags are given true.
    /// </summary>
    private sealed class BoolName : TypedName<bool>
    {
      public BoolName(string name)
        : base(name)
      {
        this._empty = false;
      }

      public BoolName(string name, bool EmptyVal)
        : base(name)
      {
        this._empty = EmptyVal;
      }
    }
  }
}
