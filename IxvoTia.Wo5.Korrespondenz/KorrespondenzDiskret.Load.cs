using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        #region data initialization

        /// <summary>
        /// The stored type id of the document type (ConfigIdF): letters, faxes, short letters and
        /// e-mails have odd ids, the template (default settings) of each the following even id.
        /// -1 for a type the table does not know.
        /// </summary>
        private int KorrespondenzTypID
        {
            get
            {
                TKorrespondenzTyp_FixedChoice.ID id;
                if (!string.IsNullOrEmpty(ConfigIdF) && Enum.TryParse(ConfigIdF, out id))
                {
                    return (int)id;
                }
                return -1;
            }
        }

        /// <summary>
        /// Loads the working data: an existing letter to edit or print, a copy of one, a new letter
        /// from the template of its type, or the template itself in "Grundeinstellung". A new
        /// letter gets its type, and the person it was opened for as recipient.
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();

            WorkingDataSetType setType = WorkingDataSetType.Empty;
            switch (ConfigIdP)
            {
                case "NeuAlsKopie":
                    setType = WorkingDataSetType.Copy;
                    break;
                case "NeuVonTemplate":
                    setType = WorkingDataSetType.Template;
                    break;
                case "Bearbeiten":
                    setType = WorkingDataSetType.Real;
                    break;
                case "Grundeinstellung":
                    // Until the default settings of a type are stored the first time, they start
                    // as a new template letter.
                    setType = TemplateExists() ? WorkingDataSetType.TemplateSetup : WorkingDataSetType.Empty;
                    break;
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail":
                case "SendAsFax":
                    // A print service prints the stored letter it is called for; a serial letter
                    // has none and starts from the template.
                    if (CtorID != null)
                    {
                        setType = WorkingDataSetType.Real;
                    }
                    else
                    {
                        setType = TemplateExists() ? WorkingDataSetType.Template : WorkingDataSetType.Empty;
                    }
                    break;
            }

            // Short letters carry their enclosure and request flags in their own business class.
            BC_Type = (ConfigIdF == "Kurzbrief") ? typeof(KurzBriefBusinessClass) : typeof(BusinessClassBase);

            // The business logic is configured per document type.
            BLidFormat = (PluginInit != null) ? BLIdFormat_Company_Plugin_ConfigIdF : "KIT.KorrespondenzDiskret.{3}";

            WorkingDataSet = CreatedBusinessLogic<TKorrespondenz>(CtorID, setType, BC_Type, lateBinder1);

            DataTable Brief = WorkingDataSet.Tables[0];
            if (Brief.Rows.Count > 0)
            {
                DataRow BriefRow = Brief.Rows[0];
                switch (setType)
                {
                    case WorkingDataSetType.Empty:
                    case WorkingDataSetType.Template:
                    case WorkingDataSetType.Copy:
                        if (KorrespondenzTypID > 0 && Brief.Columns.Contains(cKorrespondenzTyp_FixedChoiceID))
                        {
                            BriefRow[cKorrespondenzTyp_FixedChoiceID] = (ConfigIdP == "Grundeinstellung") ? KorrespondenzTypID + 1 : KorrespondenzTypID;
                        }
                        // The letter is written by the own person of the window (the program's
                        // own address unless the template names another one; -1 while none is
                        // chosen, as documents take it, which the template does not keep).
                        if (Brief.Columns.Contains(FieldName_PersonID_Eigen) && BriefRow[FieldName_PersonID_Eigen] == DBNull.Value && (PersonID_Eigen > 0 || ConfigIdP != "Grundeinstellung"))
                        {
                            BriefRow[FieldName_PersonID_Eigen] = PersonID_Eigen;
                        }
                        if (Brief.Columns.Contains(FieldName_BenutzerID) && PrincipalAccessBenutzerID > 0)
                        {
                            BriefRow[FieldName_BenutzerID] = PrincipalAccessBenutzerID;
                        }
                        break;
                }
            }

            PersonEigenFremd = new PrintJobPersonEigenFremdHandling(WorkingDataSet, true);
        }

        /// <summary>
        /// Templates are the letters of the even type id following the document type.
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            return new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableType.Name, cKorrespondenzTyp_FixedChoiceID), new LITERAL<int>(KorrespondenzTypID + 1));
        }

        /// <summary>
        /// True when the template (default settings) of the document type is stored.
        /// </summary>
        private bool TemplateExists()
        {
            if (KorrespondenzTypID < 1)
            {
                return false;
            }
            using (IDbAccessHelpers MainData = DbManager.CreateMainDbAccess("KrrD_TplEx"))
            {
                DataTable Template = MainData.DbQueryTable("SELECT [KorrespondenzID] FROM [TKorrespondenz] WHERE [KorrespondenzTyp_FixedChoiceID] = @param0 AND [Geloescht] = False",
                    MainData.CreateParameter(KorrespondenzTypID + 1, "@param0"));
                return Template != null && Template.Rows.Count > 0;
            }
        }

        /// <summary>
        /// The user id of the logged-on user, written into new letters; 0 without a logon.
        /// </summary>
        private static int PrincipalAccessBenutzerID
        {
            get
            {
                var Identity = IxvoTia.OfficeKit.Logon.PrincipalAccess.CurrentIdentity;
                return Identity == null ? 0 : Identity.BenutzerID;
            }
        }

        #endregion

        #region OnLoad

        /// <summary>
        /// After the business logic has bound the letter: the parts of the mask that belong to the
        /// document type are shown, the stored customer search and e-mail setting come back, the
        /// recipient and the presets of the caller are filled in and the attachments handed over
        /// are added.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            bool IsKurzbrief = ConfigIdF == "Kurzbrief";
            bool IsEMail = ConfigIdF == "EMail";

            // The short letter takes its subject from the text and has enclosure and request
            // check boxes instead of subject and salutation.
            BetreffLbl.Visible = !IsKurzbrief;
            Betreff.Visible = !IsKurzbrief;
            AnredeLbl.Visible = !IsKurzbrief;
            Anrede.Visible = !IsKurzbrief;
            SplitContainerEditor.Panel1Collapsed = !IsKurzbrief;

            // Only e-mails have attachments.
            AnhangLbl.Visible = IsEMail;
            AnhaengeGrp.Visible = IsEMail;
            BtnAnhangHinzufügen.Visible = IsEMail;

            if (ConfigIdP == "Grundeinstellung")
            {
                // The default settings may hold a fixed recipient, which can be removed again.
                BtnSpcClearPerson.Visible = true;
                CmdClearPerson.Enabled = true;
                CmdClearPerson.Execute += new EventHandler(CmdClearPerson_Execute);
            }

            // A serial letter has no plugin configuration of its own; its recipients come from
            // the serial letter window.
            if (SerialCallTyp == KorrespondenzTyp.None)
            {
                RestorePluginState();

                if (RelatedID != null && RelatedID.Key is int)
                {
                    SetRecipient((int)RelatedID.Key);
                }

                ApplyCtorPresets();

                if (CtorAttachments != null)
                {
                    foreach (KeyValuePair<string, byte[]> Attachment in CtorAttachments)
                    {
                        AddAttachment(Attachment.Key, Attachment.Value);
                    }
                }
            }

            SetCheckBoxes();
            PNrChanged += delegate(object sender, EventArgs args) { SetCheckBoxes(); };

            Kunde.PersonIDChanged += delegate(object sender, EventArgs args) { EnableDisable_EMailFax_Controls(); };
            EnableDisable_EMailFax_Controls();
            SetBemerkungInfo();

            PersonID_EigenChanged += delegate(object sender, EventArgs args)
            {
                EigPersonInfo = GetEigPersonInfo(PersonID_Eigen);
                CustomPluginTitle(sender, args);
            };

            lastStateDetailed = LayoutStyle.none;
            KorrespondenzDiskret_SizeChanged(this, EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            FocusFirstNeededControl(string.Empty);
        }

        /// <summary>
        /// The person the letter was opened for becomes its recipient, with fax number and e-mail address, under the
        /// names the customer search takes them by.
        /// </summary>
        private void SetRecipient(int PersonID)
        {
            if (PersonID < 1)
            {
                return;
            }

            DataTable Person;
            using (IDbAccessHelpers MainData = DbManager.CreateMainDbAccess("KrrD_SRcp"))
            {
                Person = MainData.DbQueryTable("SELECT [TPerson].[PersonID],[TPerson].[PersonTyp_FixedChoiceID],[TPerson].[Anrede],[TPerson].[AnredeInKorrespondenz] AS [Anrede in Korrespondenz],[TPerson].[Titel],[TPerson].[VorName] AS [Vorname],[TPerson].[NachName] AS [Nachname],[TPerson].[Firma],[TPerson].[Zusatz1],[TPerson].[Zusatz2],[TPerson].[Strasse],[TPerson].[PLZ],[TPerson].[Ort],[TPerson].[Land],[TPerson].[USTIdNr],[TPersonKommunikationsDaten].[Fax],[TPersonKommunikationsDaten].[Email] "
                    + "FROM [TPerson] LEFT JOIN [TPersonKommunikationsDaten] ON [TPerson].[PersonID] = [TPersonKommunikationsDaten].[PersonID] WHERE [TPerson].[PersonID] = @param0", MainData.CreateParameter(PersonID, "@param0"));
            }
            if (Person == null || Person.Rows.Count == 0)
            {
                return;
            }
            Person.TableName = new TPerson().Name;
            Kunde.ImportFremdAdresse(Person);

            DataTable Brief = WorkingDataSet.Tables[0];
            if (Brief.Rows.Count > 0 && Brief.Columns.Contains(FieldName_PersonID_Fremd))
            {
                Brief.Rows[0][FieldName_PersonID_Fremd] = PersonID;
            }

            Kunde_SearchSuccessful(Kunde, EventArgs.Empty);
        }

        /// <summary>
        /// Subject, text and date handed over by the caller.
        /// </summary>
        private void ApplyCtorPresets()
        {
            if (CtorPresets == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> Preset in CtorPresets)
            {
                switch (Preset.Key)
                {
                    case "Text":
                        Editor.RtfExt = Preset.Value;
                        break;
                    case "Betreff":
                        Betreff.Text = Preset.Value;
                        break;
                    case "Datum":
                        Datum.Text = Preset.Value;
                        break;
                }
            }
        }

        #endregion
    }
}
