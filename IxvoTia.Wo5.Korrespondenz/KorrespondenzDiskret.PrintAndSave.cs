/*
 * Prints, exports or sends a correspondence document (letter, short letter, e-mail or fax), saves
 * its data and remembers the customer search state when the mask closes. CmdPrint_Execute maps the
 * chosen call type to a PrintJob target and refuses to start without a selected customer.
 * PerformPrintJob adds configuration-specific entries to the job's ExtraSettings, runs the output
 * through PrintHandling and, on success, saves the data. On closing, OnValidateOnExit checks for a
 * customer or unsaved changes, and OnSaveOnExit saves through SaveDataSetImp, reports the record
 * key and stores plugin state. GetStoredState merges a static memento file with the user memento,
 * and SaveState strips fields before persisting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using Microsoft.Win32;

namespace IxvoTia.Wo5.Korrespondenz
{

	public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
	{
        #region overrides

        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            // Print is the default. Only a KryptonContextMenuItem sender can change it, through
            // its Tag, so any other sender prints. The Tag must hold a CallType_PrintSend value or
            // the cast throws.
            Wo5MainWindow.CallType_PrintSend SendenAnlass = Wo5MainWindow.CallType_PrintSend.Print;

            if (sender is KryptonContextMenuItem)
            {
                SendenAnlass = (Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
            }

            // aktion is only filled in when no customer is chosen; it names the blocked action in
            // the message.
            string aktion = string.Empty;

            // Any PersonID below 1 counts as no customer, so 0 and -1 both stop here before a job
            // is started.
            if (this.Kunde.PersonID < 1)
            {
                StringBuilder hinweis = new StringBuilder();

                // Print gives "gedruckt" and PrintAsPDF gives "erzeugt". Every other call type,
                // including mail, fax and Excel, gives "gesendet".
                switch (SendenAnlass)
                {
                    case Wo5MainWindow.CallType_PrintSend.Print:
                        aktion = "gedruckt";
                        break;

                    case Wo5MainWindow.CallType_PrintSend.PrintAsPDF:
                        aktion = "erzeugt";
                        break;

                    default:
                        aktion = "gesendet";
                        break;
                }

                hinweis.Append("Damit");
                // The article depends only on the configuration: "eine" for EMail and "ein" for
                // every other one.
                if (this.ConfigIdF == "EMail")
                {
                    hinweis.Append(" eine ");
                }
                else
                {
                    hinweis.Append(" ein ");
                }
                hinweis.Append(this.PluginTitle);
                hinweis.Append(" ");
                hinweis.Append(aktion);
                hinweis.Append(" werden kann muß ein Kunde ausgewählt werden.");

                MessageBox.Show(hinweis.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Focus goes to the first required control so the user can pick a customer, and
                // the return skips the output switch.
                FocusFirstNeededControl(string.Empty);
                return;
            }

            // Each supported call type maps to one PrintJob target. All of them pass the same
            // owner, configuration, LaserSlot13 type and true as the last argument.
            switch (SendenAnlass)
            {

                case Wo5MainWindow.CallType_PrintSend.Print:
                    Print(this.PrintOwner, this.ConfigIdF, PrintJob.Targets.Printing, PrintJob.Types.LaserSlot13, true);
                    break;

                case Wo5MainWindow.CallType_PrintSend.PrintAsPDF:
                    Print(this.PrintOwner, this.ConfigIdF, PrintJob.Targets.PDF, PrintJob.Types.LaserSlot13, true);
                    break;

                case Wo5MainWindow.CallType_PrintSend.SendAsEMail:
                    Print(this.PrintOwner, this.ConfigIdF, PrintJob.Targets.Mail, PrintJob.Types.LaserSlot13, true);
                    break;

                case Wo5MainWindow.CallType_PrintSend.PrintAsEXCEL:
                    Print(this.PrintOwner, this.ConfigIdF, PrintJob.Targets.Excel, PrintJob.Types.LaserSlot13, true);
                    break;

                case Wo5MainWindow.CallType_PrintSend.SendAsFax:
                    Print(this.PrintOwner, this.ConfigIdF, PrintJob.Targets.Fax, PrintJob.Types.LaserSlot13, true);
                    break;

                // Any other value only shows this message; no job is started.
                default:
                    MessageBox.Show("Dieser Drucktyp wird nicht unterstützt.");
                    break;
            }
        }
       
	



        #region GlobalSettings
        /// <summary>
        /// Div. Voreinstellungen
        /// </summary>
        public SettingsDictionaryContainer GlobalSettings
        {
            get
            {
                // Reads and writes the container inside PersistedGlobalSettings directly. It is
                // the same container PerformPrintJob hands to PersonEigenFremd.AddToPrintJob.
                return this.PersistedGlobalSettings.Settings;
            }

            set { this.PersistedGlobalSettings.Settings = value; }
        }
        #endregion GlobalSettings
        protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            // Only forwards to the base class, unchanged.
            return base.HandlePrintJob(PA, PJ, performPrint);
        }
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            // This runs before the switch. The EMail and Fax branches cast and index
            // PJ.ExtraSettings["Dokument.Fremddaten"] as a Dictionary<string, object>. Nothing in
            // this method adds that entry, so it must already be in the job by then or the cast or
            // lookup fails.
            PersonEigenFremd.AddToPrintJob(PJ, this.PersistedGlobalSettings.Settings);
            // The letter's subject is the mail's subject when the job goes out as e-mail.
            PJ.ExtraSettings["COM.Email.Subject"] = this.Betreff.Text;


            // Only the Kurzbrief and EMail branches store this dictionary under
            // "Dokument.Spezialdaten"; for Fax and other configurations it stays unused.
            Dictionary<string, object> spezialDaten = new Dictionary<string, object>();

            switch (configIdF)
            {
                // Each entry carries the Checked state of the like-named checkbox, so the printed
                // short letter can mark the ticked enclosures and requests.
                case "Kurzbrief":
                    spezialDaten.Add("Is_Zeichnung", Zeichnung.Checked);
                    spezialDaten.Add("Is_Original", Original.Checked);
                    spezialDaten.Add("Is_Kopie", Kopie.Checked);
                    spezialDaten.Add("Is_Prospekt", Prospekt.Checked);
                    spezialDaten.Add("Is_Muster", Muster.Checked);
                    spezialDaten.Add("Is_CD", CD.Checked);
                    spezialDaten.Add("Is_AnlageExtra", AnlageExtra.Checked);
                    spezialDaten.Add("Is_Ruecksprache", Ruecksprache.Checked);
                    spezialDaten.Add("Is_Kenntnisnahme", Kenntnisnahme.Checked);
                    spezialDaten.Add("Is_Erledigung", Erledigung.Checked);
                    spezialDaten.Add("Is_Zusendung", Zusendung.Checked);
                    spezialDaten.Add("Is_Stellungnahme", Stellungnahme.Checked);
                    spezialDaten.Add("Is_Anruf", Anruf.Checked);
                    spezialDaten.Add("Is_MitBitteExtra", MitBitteExtra.Checked);
                    PJ.ExtraSettings["Dokument.Spezialdaten"] = spezialDaten;
                    break;

                case "EMail":

                    // With PersonID -1 the address held by Kunde is written into the Fremddaten
                    // dictionary. Otherwise that dictionary is left alone, and COM.Email is set
                    // only when Kunde's address differs from it. object.Equals tolerates null on
                    // either side, and equal values leave COM.Email unset.
                    if (this.Kunde.PersonID == -1)
                    {
                        ((Dictionary<string, object>)(PJ.ExtraSettings["Dokument.Fremddaten"]))["Email"] = this.Kunde.EMail;
                    }
                    else
                    {
                        if (!object.Equals(this.Kunde.EMail, ((Dictionary<string, object>)PJ.ExtraSettings["Dokument.Fremddaten"])["Email"]))
                        {
                            PJ.ExtraSettings["COM.Email"] = this.Kunde.EMail;
                        }
                    }
                    // Is_Ausdruck is false for the Mail and Fax targets and true for Print, PDF
                    // and Excel. For example, SendAsEMail becomes the Mail target, which gives
                    // false.
                    if (PJ.OutputTarget == PrintJob.Targets.Mail || PJ.OutputTarget == PrintJob.Targets.Fax)
                    {
                        spezialDaten.Add("Is_Ausdruck", false);
                    }
                    else
                    {
                        spezialDaten.Add("Is_Ausdruck", true);
                    }

                    PJ.ExtraSettings["Dokument.Spezialdaten"] = spezialDaten;
                    // Attachments changed during a serial call take precedence over those from
                    // GetAttachmentDictionary. An AbortException returns Unknown before any
                    // output, so nothing is sent, dated or saved.
                    try
                    {
                        if (ChangedSerialEmailAttachments != null)
                        {
                            PJ.ExtraSettings["COM.Email.Attachments"] = ChangedSerialEmailAttachments;
                        }
                        else
                        {
                            PJ.ExtraSettings["COM.Email.Attachments"] = GetAttachmentDictionary();
                        }
                    }
                    catch (ErrorHandler.AbortException)
                    {
                        return KitPrintJobResult.Unknown;
                    }

                    // Export.Quiet is only ever set to true here; when IsQuietEmail is false the
                    // key is not touched.
                    if (IsQuietEmail)
                    {
                        PJ.ExtraSettings["Export.Quiet"] = true;
                    }
                    break;
                case "Fax":
                    // Follows the EMail logic, with one difference: when the number differs it
                    // goes into both COM.Fax and the Fremddaten dictionary. No Spezialdaten are
                    // stored for Fax.
                    if (this.Kunde.PersonID == -1)
                    {
                        ((Dictionary<string, object>)(PJ.ExtraSettings["Dokument.Fremddaten"]))["Fax"] = this.Kunde.Fax;
                    }
                    else
                    {
                        if (!object.Equals(this.Kunde.Fax, ((Dictionary<string, object>)PJ.ExtraSettings["Dokument.Fremddaten"])["Fax"]))
                        {
                            PJ.ExtraSettings["COM.Fax"] = this.Kunde.Fax;
                            ((Dictionary<string, object>)(PJ.ExtraSettings["Dokument.Fremddaten"]))["Fax"] = this.Kunde.Fax;

                        }
                    }
                    break;


                // Any other configuration adds nothing beyond the subject and the PersonEigenFremd
                // entries.
                default:                    
                    break;
            }

           
            // Everything added to PJ.ExtraSettings above must be in place before this call, which
            // runs the actual output; the follow-up steps below run only when it reports Success.
            // The letter itself is the document the adapter prints, exports or mails (COM.Email,
            // attachments): it is not handed on as attachment of a new e-mail window.
            var result = PrintHandling.PerformPrintJob(PA, PJ, Data, null);

            // Any result from Success up to, but not including, Cancel counts as done, which
            // relies on the order of the KitPrintJobResult values. Results outside that range skip
            // the date, the save and the follow-up entries.
            if (result >= KitPrintJobResult.Success && result < KitPrintJobResult.Cancel)
            {
                if (this.ConfigIdF == "EMail")
                {
                    // The send date and IsDirty are set before the save below, so the date is
                    // written with the record.
                    this.DatumVersand.Date = System.DateTime.Today;
                    IsDirty = true;

                    // The confirmation appears only for a non-quiet e-mail that actually went to
                    // the Mail target; an EMail printed or exported shows none.
                    if (!IsQuietEmail && PJ.OutputTarget == PrintJob.Targets.Mail)
                    {
                        MessageBox.Show("Die EMail wurde versendet.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // Single documents save the working data set. Serial calls, where SerialCallTyp is
                // not None, store through SerialCallStoreKorrespondenzData instead.
                if (SerialCallTyp == KorrespondenzTyp.None)
                {
                    SaveDataSetImp();
                }
                else
                {
                    SerialCallStoreKorrespondenzData();
                }

                // Runs after saving, for every configuration except EMail.
                if (this.ConfigIdF != "EMail")
                {
                    this.writeTagesdruckEntriesIfNeeded();
                }
            }
            
            
            return result;
        }

        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            // A closing that is already cancelled skips every check.
            if (!e.Cancel)
            {


                // These five names match the CallType_PrintSend values. Masks opened for them
                // close without needing a customer and without asking about unsaved changes.
                switch (this.ConfigIdP)
                {
                    case "Print":
                    case "PrintAsPDF":
                    case "PrintAsEXCEL":
                    case "SendAsEMail":
                    case "SendAsFax":
                        break;
                    default:

                        System.Text.StringBuilder meldung = new System.Text.StringBuilder();

                        // On OK a customer is required, except when ConfigIdP is
                        // "Grundeinstellung".
                        if (this.DialogResult == DialogResult.OK)
                        {

                            if (this.ConfigIdP != "Grundeinstellung")
                            {
                                if (this.Kunde.PersonID < 1)
                                {
                                    meldung.Append("Damit");
                                    if (this.ConfigIdF == "EMail")
                                    {
                                        meldung.Append(" eine ");
                                    }
                                    else
                                    {
                                        meldung.Append(" ein ");
                                    }
                                    meldung.Append(this.PluginTitle);
                                    meldung.Append(" gespeichert werden kann muß mindestens ein Kunde ausgewählt werden.");
                                    MessageBox.Show(meldung.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    FocusFirstNeededControl(string.Empty);
                                    e.Cancel = true;
                                }
                            }
                        }
                        else
                        {
                            // Any other DialogResult asks only when IsDirty is set. Button2 ("No")
                            // is the default, so pressing Enter keeps the window open.
                            if (this.IsDirty)
                            {
                                meldung.Append("Es sind Änderungen in");
                                if (this.ConfigIdF == "EMail")
                                {
                                    meldung.Append(" der ");
                                }
                                else
                                {
                                    meldung.Append(" dem ");
                                }
                                meldung.Append(this.PluginTitle);
                                meldung.Append(" gemacht worden, die noch nicht gespeichert wurden.");
                                meldung.Append(Environment.NewLine);
                                meldung.Append(Environment.NewLine);
                                meldung.Append("Wollen Sie wirklich abbrechen?");
                                if (MessageBox.Show(meldung.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                {
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;

                }
            }
        }

        private bool SaveDataSetImp()
        {
            // The flag stays set for the whole update and is reset in finally, even if an
            // exception escapes.
            WorkingDataSet_IsInsideUpdate = true;
            bool ret = true;
            // The returned timestamp is passed to CleanupAttachmentTempData, which supplies the
            // list of obsolete files.
            System.DateTime now = base.ApplyTouchDate("TouchDate");
            // stores paths of obsolete attachment files for deletion once the data are saved successfully
            string[] oldAttachments = CleanupAttachmentTempData(now);
            
            try
            {
                // Without a refresh service nothing is written and ret stays true, so IsDirty
                // still becomes false.
                if (WorkingDataSet_RefreshService != null)
                {                
                    ret = WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet);
                    // The key is read from the first primary-key column of the first table and
                    // cast to int; a key of any other type makes the cast throw.
                    if (WorkingDataSet.Tables.Count > 0 && WorkingDataSet.Tables[0].Rows.Count > 0)
                    {
                        // bei neuer Korrespondenz erhält CtorID die ID, da diese während des Save-Vorgangs neu vergeben wird
                        CtorID = new TypedTableTypedKey<TKorrespondenz, int>((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]);
                    }
                    // Old files are deleted only after a successful update. Paths that no longer
                    // exist are skipped, and failed deletions are collected into a single message;
                    // the save still counts as successful.
                    if (ret && oldAttachments != null)
                    {
                        System.Text.StringBuilder errors = new System.Text.StringBuilder();
                        foreach (string path in oldAttachments)
                        {
                            if (System.IO.File.Exists(path))
                            {
                                try { System.IO.File.Delete(path); }
                                catch
                                {
                                    // A "," line goes before every failed path except the first,
                                    // so failures a and b give "a", ",", "b" on separate lines.
                                    if (errors.Length > 0)
                                        errors.AppendLine(",");
                                    errors.AppendLine(path);
                                }
                            }
                        }
                        if (errors.Length > 0)
                        {
                            MessageBox.Show(this, string.Format("Folgende Anhänge konnten nicht aus dem Dateisystem gelöscht werden:{0}{1}", Environment.NewLine, errors.ToString()), "Dateisystem nach Anhanglöschung säubern");
                        }
                    }
                }
            }
            finally
            {
                // On failure the form is passed to KonkurrenzSimpleHandling. IsDirty always
                // mirrors the result: false after success, true after failure.
                if (!ret)
                {
                    GUIHelpers.KonkurrenzSimpleHandling(this);
                }
                IsDirty = !ret;
                WorkingDataSet_IsInsideUpdate = false;
            }

            return ret;
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // The base runs first; if it cancels, nothing below is saved.
            base.OnSaveOnExit(e);            
            if (!e.Cancel && this.DialogResult == DialogResult.OK)
            {
                if (this.ConfigIdP != "Grundeinstellung")
                {
                    // For Kurzbrief the subject becomes the first 100 characters of the editor
                    // text, or all of it if shorter: 250 characters give 100, 40 give 40. Empty
                    // text leaves the subject unchanged. This happens before the save below.
                    if (this.ConfigIdF == "Kurzbrief")
                    {
                        // Betreff aus dem Inhalt erzeugen
                        if (this.Editor.Text != null)
                        {
                            int newTextLength = this.Editor.Text.Length;
                            if (newTextLength >0)
                            {                            
                                this.Betreff.Text = this.Editor.Text.Substring(0, Math.Min(newTextLength,100));
                            }
                        }
                    }
                }

                // Saving happens only when the data set has changes, and a failed save cancels the
                // closing.
                if (WorkingDataSet != null && WorkingDataSet.HasChanges())
                {
                    e.Cancel = !SaveDataSetImp();
                }    
            
                if (!e.Cancel)
                {
                    if (this.ConfigIdP != "Grundeinstellung")
                    {
                        // A history entry is created for every configuration except Standardbrief,
                        // and never in Grundeinstellung mode.
                        if (this.ConfigIdF != "Standardbrief")
                        {
                            createWindowHistory_Korrespondenz();
                        }
                    }
                }
            }
            if (!e.Cancel)
            {                
                // When the dialog did not end with OK and changes remain, the attachments already
                // stored for this new record are removed through
                // DeleteAlreadyStoredNewAttachments.
                if (this.DialogResult != DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
                {
                    DeleteAlreadyStoredNewAttachments();
                }

                // The service is disposed on every uncancelled close, after its last use in
                // SaveDataSetImp.
                if (WorkingDataSet_RefreshService != null)
                {
                    WorkingDataSet_RefreshService.Dispose();
                }

                // The callback gets the first row's key, read the same way as in SaveDataSetImp.
                // It is sent whatever the DialogResult, as long as that row exists.
                if (NewKorrespondenzID_Callback != null)
                {
                    if (this.WorkingDataSet != null && WorkingDataSet.Tables[0].Rows.Count > 0)
                    {
                        NewKorrespondenzID_Callback.SendMessage(new TypedTableTypedKey<TKorrespondenz, int>
                            ((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]));
                    }
                }

                CleanOpenAttachmentProcesses();

                // Plugin state is stored only for the same non-print call types that
                // OnValidateOnExit checks.
                switch (this.ConfigIdP)
                {
                    case "Print":
                    case "PrintAsPDF":
                    case "PrintAsEXCEL":
                    case "SendAsEMail":
                    case "SendAsFax":
                        break;
                    default:
                        this.StorePluginState();
                        break;
                }

            }
        }

        /// <summary>
        /// This is the fallback memento for configurations not specified by the user
        /// </summary>
        public static string StaticMementoPath
        {
            get
            {
                // The path is built from the installation base path, then the assembly's storage
                // folder, then StaticMementoName.
                return System.IO.Path.Combine(System.IO.Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), OfficeKitHelpers.GetAssemblyStorageFolder(typeof(KorrespondenzDiskret).Assembly)), StaticMementoName);
            }
        }

        
        private void RestorePluginState()
        {
            // GetStoredState ignores its argument, so null is harmless here. Kunde is restored
            // only when a MaskSearchConfig exists, while QuietEmail is restored whenever a memento
            // is found.
            SearchConfigMemento memento = GetStoredState(null) as SearchConfigMemento;
            if (memento != null)
            {
                if (memento.MaskSearchConfig != null)
                {
                    // restore Kunde                
                    this.Kunde.SetState(memento.MaskSearchConfig);
                }
                // restore quiet setting for EMail
                IsQuietEmail = memento.QuietEmail;
            }
        }

        private void StorePluginState()
        {
            // A fresh memento holds only the Kunde state and the quiet flag, so no earlier values
            // carry over.
            SearchConfigMemento memento = new SearchConfigMemento();

            memento.MaskSearchConfig = this.Kunde.GetState() as IxvoTia.OfficeKit.Memento.Memento;
            memento.QuietEmail = this.IsQuietEmail;

            this.SecureSaveState(null, memento);            
        }

        protected override IMemento GetStoredState(string NameFormat)
        {
            // NameFormat is not used; the user memento is always loaded with
            // ConfigMementoNameFormat.
            SearchConfigMemento retVal = base.GetStoredState(ConfigMementoNameFormat) as SearchConfigMemento;

            // A static file that deserializes to a SearchConfigMemento also becomes SearchConfig.
            // With a user memento, only MaskSearchConfig is merged and the other user fields are
            // kept. Without one, the static instance is returned as it is. A missing file or a
            // different type returns the user memento unchanged, possibly null.
            if (System.IO.File.Exists(StaticMementoPath))
            {
                SearchConfigMemento staticConfig = IxvoTia.OfficeKit.Memento.Memento.Deserializer.FromDisk(StaticMementoPath) as SearchConfigMemento;

                if (staticConfig != null)
                {

                    this.SearchConfig = staticConfig;

                    if (retVal != null)
                    {
                        // merge configs
                        if (staticConfig.MaskSearchConfig != null)
                        {                           
                            retVal.MaskSearchConfig = OKMaskSearch.MergeStaticWithUserState(staticConfig.MaskSearchConfig, retVal.MaskSearchConfig);
                        }                    
                    }
                    else
                    {
                        retVal = staticConfig;
                    }
                }
            }
            return retVal;
        }

        protected override bool SaveState(string NameFormat, IxvoTia.OfficeKit.Memento.Memento State)
        {
            // The cast throws if State is not a SearchConfigMemento. SearchConfig is dereferenced
            // on the next line, so it must already be set.
            SearchConfigMemento stateToPersist = (SearchConfigMemento)State;

            SearchConfig.MaskSearchConfig = OKMaskSearch.SeperateStaticFromUserState(stateToPersist.MaskSearchConfig);

            // clear settings that must not be saved
            stateToPersist.Korrespondenz = null;
            // These nulls are set on the caller's own memento object, because the cast does not
            // copy it.
            stateToPersist.LetzterAnEmpfaenger = null;
            stateToPersist.LetzterInhalt = null;
            stateToPersist.AnEmpfaenger = null;
            stateToPersist.StandardBrief = null;

            // NameFormat is ignored again; ConfigMementoNameFormat is always used.
            return base.SaveState(ConfigMementoNameFormat, stateToPersist);            
        }

        #endregion overrides
        
	}
	

	
}
