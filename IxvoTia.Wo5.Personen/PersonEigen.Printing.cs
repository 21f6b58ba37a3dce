/*
 * Adds printing, window title and password-change hooks to the window for one's own person data. A
 * test print goes through Print, which clears TestdruckAfterLogoInsertNeeded when the base print
 * reports success. During printing the base calls PerformPrintJob, which merges the single rows of
 * the person, additional-data and communication tables into the job's "Dokument.Eigendaten"
 * dictionary and then hands the job back to the base.
 */
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace IxvoTia.Wo5.Personen;

public sealed partial class PersonEigen : Wo5MaskOnlyInputWindow
{
    public class PersonEigenBCB : BusinessClassBase 
    { 
        public PersonEigenBCB()
        {

        }
    }

    /// <summary>
    /// Handlers are attached directly to the PopPassword text box, so they run on every text change
    /// and get the text box as sender.
    /// </summary>
    public event EventHandler PopPasswordBytesChanged
    {
        add
        {
            PopPassword.TextChanged += value;
        }
        remove
        {
            PopPassword.TextChanged -= value;
        }
    }
    
    /// <summary>
    /// Acts only when ConfigIdP is "Bearbeiten". The title is cleared, the subtitle becomes last
    /// name and company joined by ", ", and the sub-subtitle is cleared before the values are
    /// applied. With only a company, the subtitle is the company alone, with no leading separator.
    /// </summary>
    private void CustomPluginTitle(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();

        if (ConfigIdP == "Bearbeiten")
        {
            PluginTitle = string.Empty;

            if (Stammdaten.Nachname.Length > 0)
                sb.Append(Stammdaten.Nachname);
            if (Stammdaten.Firma.Length > 0)
            {
                if (Stammdaten.Nachname.Length > 0)
                    sb.Append(", ");
                sb.Append(Stammdaten.Firma);
            }

            PluginSubTitle = sb.ToString();
            PluginSubSubTitle = string.Empty;
            UpdatePluginTitelValues();
        }
    }
    /// <summary>
    /// Joins the two table names with an underscore, giving "A_B" for tables named A and B.
    /// </summary>
    private static string DataRelation_KontoZusaetze =
new TZahlungsverkehrKonto().Name + "_" +
new TZahlungsverkehrKontoZusaetze().Name;

    /// <summary>
    /// Runs a standalone test print to the current target, with printing performed.
    /// </summary>
    protected override void CmdPrint_Execute(object sender, EventArgs e)
    {
        Print(PrintOwner, "EigenDaten-Testdruck", PrintJob.Targets.Current, PrintJob.Types.Standalone, true);
    }
    protected override KitPrintJobResult Print(string PrintOwner, string DisplayName, PrintJob.Targets Target, PrintJob.Types ProjectType, bool performPrint = true)
    {
        KitPrintJobResult result = KitPrintJobResult.Canceled;



        result = base.Print(PrintOwner, DisplayName, Target, ProjectType, performPrint);

        if (result >= KitPrintJobResult.Success && result < KitPrintJobResult.Cancel)
        {
            // Cleared when the test print succeeded (Printed and the other results from Success on). A canceled or failed print leaves the flag set.
            TestdruckAfterLogoInsertNeeded = false;
        }

        return result;
    }
    protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
    {
        Dictionary<string, object> eigendaten;

        // An existing dictionary under this key is reused and extended. Any other value, or no
        // value, is replaced by a new dictionary.
        if (
            PJ.ExtraSettings.TryGetValue("Dokument.Eigendaten", out var eigendatenObj) &&
            eigendatenObj is Dictionary<string, object> _eigendaten)
        {
            eigendaten = _eigendaten;
        }
        else
        {
            eigendaten = new Dictionary<string, object>();
        }

        var personTable = Data.Tables[new TPerson().Name];
        // A table adds values only when it holds exactly one row. Zero or several rows add
        // nothing.
        if (personTable.Rows.Count == 1)
            PrintJobHelpers.AddSystemVarsImpl(eigendaten, "Dokument.Eigendaten", personTable.Rows[0],
                PersistedGlobalSettings.Settings);

        personTable = Data.Tables[new TPersonEigenZusaetze().Name];
        if (personTable.Rows.Count == 1)
            PrintJobHelpers.AddSystemVarsImpl(eigendaten, "Dokument.Eigendaten", personTable.Rows[0],
                PersistedGlobalSettings.Settings);

        personTable = Data.Tables[new TPersonKommunikationsDaten().Name];
        if (personTable.Rows.Count == 1)
            PrintJobHelpers.AddSystemVarsImpl(eigendaten, "Dokument.Eigendaten", personTable.Rows[0],
                PersistedGlobalSettings.Settings);

        // Appends the marker without a space, so Land "DE" gives "DE(ausgeschrieben)". "Land" must
        // already be in the dictionary, or the indexer throws.
        eigendaten["LandLang"] = eigendaten["Land"] + "(ausgeschrieben)";

        // Writes the dictionary back so the base job also sees a newly created one.
        PJ.ExtraSettings["Dokument.Eigendaten"] = eigendaten;

        return base.PerformPrintJob(PA, PJ, Data);
    }
}
