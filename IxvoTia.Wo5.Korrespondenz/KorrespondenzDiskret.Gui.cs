using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        #region constructor

        /// <summary>
        /// All the shorter constructors end up here. Without a callback the key is an existing
        /// record, with a callback it is the template of a new one; the related key (the person
        /// the letter goes to) and the presets are applied when the window loads.
        /// </summary>
        public KorrespondenzDiskret(TypedTableTypedKey<TKorrespondenz, int> TemplateID, CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback, TableKey RelatedID, Dictionary<string, string> Presets)
            : this()
        {
            CtorID = TemplateID;
            this.NewKorrespondenzID_Callback = NewKorrespondenzID_Callback;
            this.RelatedID = RelatedID;
            CtorPresets = Presets;
        }

        #endregion

        #region AttachmentSource

        /// <summary>
        /// The attachments of an e-mail (table TAttachment), bound by the business logic
        /// through the late binder. Setting it shows the attachment buttons of the new source.
        /// </summary>
        [Category("KIT.BusinessLogic")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public OKBindingSource AttachmentSource
        {
            get { return _AttachmentSource; }
            set
            {
                if (!ReferenceEquals(value, _AttachmentSource))
                {
                    _AttachmentSource = value;
                    RefreshAttachmentsGUI();
                }
            }
        }

        #endregion

        #region layout

        private void SetLableForeColors()
        {
            AnredeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BetreffLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            DateLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            AnhangLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            AlsAnlageLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            MitDerBitteUmLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        /// <summary>
        /// Height of the customer group for the current document type: e-mail and fax show their
        /// address line, a letter the whole address. The simple layout always uses the minimum.
        /// </summary>
        private int NeededHeight
        {
            get
            {
                if (DetailedLayout != LayoutStyle.detailed)
                {
                    return _NeededHeight_Min;
                }
                switch (ConfigIdF)
                {
                    case "EMail":
                        return _NeededHeight_EMail;
                    case "Fax":
                        return _NeededHeight_Fax;
                    case "Brief":
                        return _NeededHeight_Brief;
                    default:
                        return _NeededHeight_Min;
                }
            }
        }

        // Windows at least switchHeight high get the detailed layout, smaller ones the simple one.
        // The customer part changes with the mode; the editor follows every size change, since it
        // is not anchored to the bottom of the document group.
        private void KorrespondenzDiskret_SizeChanged(object sender, EventArgs e)
        {
            DetailedLayout = (Height >= switchHeight) ? LayoutStyle.detailed : LayoutStyle.simple;

            SuspendLayout();
            try
            {
                if (DetailedLayout != lastStateDetailed)
                {
                    lastStateDetailed = DetailedLayout;

                    // A window too small for the customer part keeps the splitter where it is.
                    int distance = NeededHeight + SplitContainer.Panel1.Padding.Vertical;
                    if (distance >= SplitContainer.Panel1MinSize && distance <= SplitContainer.Height - SplitContainer.Panel2MinSize - SplitContainer.SplitterWidth)
                    {
                        SplitContainer.SplitterDistance = distance;
                    }
                }

                // The short letter has no subject and salutation lines, so its editor starts
                // higher and leaves less room below.
                int top = (ConfigIdF == "Kurzbrief") ? EditorHeightTopKurzbrief : EditorHeightTopDefault;
                int diff = (ConfigIdF == "Kurzbrief") ? EditorHeightDiffKurzbrief : EditorHeightDiffDefault;

                SplitContainerEditor.Top = top;
                SplitContainerEditor.Height = Math.Max(0, HGrpDokument.Panel.Height - diff);
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        #endregion

        #region print and send buttons

        // The send button stands below the print button (its menu is built in
        // OkButtonPrintSend_GotFocus); the settings configuration keeps OK and Cancel only.
        protected override void InitializeNavigation()
        {
            if (ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation();
                return;
            }
            InitializeNavigation(OkPanelButtonBar, OkButtonOKSplit, OkButtonCancel, null, null, OkButtonPrintSplit, OkButtonSendSplit);
            OkButtonOKSplit.TabIndex = 0;
            OkButtonCancel.TabIndex = 1;
            OkButtonPrintSplit.TabIndex = 2;
            OkButtonSendSplit.TabIndex = 3;
        }

        // The print and send menus are built when the button gets the focus: print, PDF and Excel
        // on the print button; mail or fax (as the document type asks) on the send button, with the
        // choice whether a sent e-mail is confirmed.
        private void OkButtonPrintSend_GotFocus(object sender, EventArgs e)
        {
            OKSplitButton button = sender as OKSplitButton;
            if (button == null)
            {
                return;
            }

            button.KitContextMenuItems.Items.Clear();
            if (ReferenceEquals(button, OkButtonPrintSplit))
            {
                button.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(PluginTitle));
                button.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Drucken", Wo5MainWindow.CallType_PrintSend.Print, CmdPrint_Execute));
                button.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Als PDF erzeugen", Wo5MainWindow.CallType_PrintSend.PrintAsPDF, CmdPrint_Execute));
                button.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Nach Excel exportieren", Wo5MainWindow.CallType_PrintSend.PrintAsEXCEL, CmdPrint_Execute));
            }
            else
            {
                button.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(PluginTitle));
                if (ConfigIdF == "Fax")
                {
                    button.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Als Fax senden", Wo5MainWindow.CallType_PrintSend.SendAsFax, CmdPrint_Execute));
                }
                else
                {
                    button.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Als EMail senden", Wo5MainWindow.CallType_PrintSend.SendAsEMail, CmdPrint_Execute));
                    if (ConfigIdF == "EMail")
                    {
                        button.KitContextMenuItems.Items.Add(CMCHelper.CreateSeparator());
                        button.KitContextMenuItems.Items.Add(CMCHelper.CreateCheckItem("Versand bestätigen", null, !IsQuietEmail, on_Quiet_email_selected));
                    }
                }
            }
        }

        #endregion

        #region customer

        private void Kunde_PersonBewertung_FixedChoiceIDChanged(object sender, EventArgs e)
        {
            SetBemerkungInfo();
        }

        /// <summary>
        /// Ratings 1 to 3 put the good, warning or stop icon on the customer header; any other
        /// value removes it. The tool tip shows the customer's remark and search note, or a fixed
        /// text when there is none.
        /// </summary>
        private void SetBemerkungInfo()
        {
            switch (Kunde.PersonBewertung_FixedChoiceID)
            {
                case 1:
                    BtnSpcBewertung.Image = Properties.Resources.Good_16;
                    break;
                case 2:
                    BtnSpcBewertung.Image = Properties.Resources.Warning_16;
                    break;
                case 3:
                    BtnSpcBewertung.Image = Properties.Resources.Stop_16;
                    break;
                default:
                    BtnSpcBewertung.Image = null;
                    break;
            }

            string info = string.Empty;
            if (!string.IsNullOrEmpty(Kunde.Bemerkung))
            {
                info = Kunde.Bemerkung;
            }
            if (!string.IsNullOrEmpty(Kunde.SuchNotiz))
            {
                info = string.IsNullOrEmpty(info) ? Kunde.SuchNotiz : string.Format("{0}{1}{1}{2}", info, Environment.NewLine, Kunde.SuchNotiz);
            }

            if (info.Length > 0)
            {
                BtnSpcBewertung.ToolTipBody = info;
                BtnSpcBewertung.ExtraText = "Info!";
            }
            else
            {
                BtnSpcBewertung.ToolTipBody = "Es sind keine Bemerkungen vorhanden.";
                BtnSpcBewertung.ExtraText = string.Empty;
            }
        }

        /// <summary>
        /// Without a customer the customer search gets the focus; otherwise the text of a short
        /// letter, or the subject of the other types.
        /// </summary>
        private void FocusFirstNeededControl(string PageName)
        {
            Control setFocus = null;

            if (Kunde.PersonID < 1)
            {
                if (Kunde.CanFocus)
                {
                    setFocus = Kunde;
                }
            }
            else if (ConfigIdF == "Kurzbrief")
            {
                if (Editor.RtfBox.CanFocus)
                {
                    setFocus = Editor.RtfBox;
                }
            }
            else if (Betreff.CanFocus)
            {
                setFocus = Betreff;
            }

            if (setFocus != null)
            {
                setFocus.Focus();
            }
        }

        #endregion

        #region context infos

        private void AttachContextInfos()
        {
        }

        #endregion

        #region search event handling

        /// <summary>
        /// Letters sent to the chosen customer: with a customer the search is limited to the
        /// letters whose PersonID_fremd is that customer; without one the surname is the first
        /// search text.
        /// </summary>
        private void searchTrigger_AnEmpfaenger_BeforeSearchCall(object sender, CancelEventArgs e)
        {
            OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            Trigger.SearchColumn = "Nachname,Betreff";
            Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.BasicAways;
            if (this.Kunde.PersonID > 0)
            {
                Trigger.Owner.Settings.Preselect = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(new DBTABLE("TKorrespondenz"), new DBFIELD<int>("PersonID_fremd")), new LITERAL<int>(this.Kunde.PersonID));
                Trigger._InitialSearchText = null;
            }
            else
            {
                Trigger.Owner.Settings.Preselect = null;
                Trigger._InitialSearchText = this.Kunde.Nachname;
            }

            Trigger.Owner.SearchMemento = this.SearchConfig.AnEmpfaenger;

            // Registriere event handler der sich einmalig selbst wieder deregistriert.
            EventHandler AfterSearchCall_Once = null;
            AfterSearchCall_Once = delegate(object Sender, EventArgs Args)
            {
                Trigger.AfterSearchCall -= AfterSearchCall_Once;
                this.SearchConfig.AnEmpfaenger = Trigger.Owner.SearchMemento;
            };

            Trigger.AfterSearchCall += AfterSearchCall_Once;
        }

        /// <summary>
        /// The whole correspondence, without a preselection.
        /// </summary>
        private void searchTrigger_AllCorrespondence_BeforeSearchCall(object sender, CancelEventArgs e)
        {
            OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            Trigger.SearchColumn = "Nachname,Betreff";
            Trigger.Owner.Settings.Preselect = null;
            Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.BasicAways;
            Trigger._InitialSearchText = null;
            Trigger.Owner.SearchMemento = this.SearchConfig.Korrespondenz;

            // Registriere event handler der sich einmalig selbst wieder deregistriert.
            EventHandler AfterSearchCall_Once = null;
            AfterSearchCall_Once = delegate(object Sender, EventArgs Args)
            {
                Trigger.AfterSearchCall -= AfterSearchCall_Once;
                this.SearchConfig.Korrespondenz = Trigger.Owner.SearchMemento;
            };

            Trigger.AfterSearchCall += AfterSearchCall_Once;
        }

        /// <summary>
        /// A letter chosen in one of the correspondence searches gives its subject and text.
        /// </summary>
        private void searchTrigger_Korrespondenz_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            TakeOverSearchResult(e);
        }

        /// <summary>
        /// A standard letter (template) chosen in the template search gives its subject and text.
        /// </summary>
        private void searchTrigger_Standardbrief_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            TakeOverSearchResult(e);
        }

        /// <summary>
        /// Copies subject and text of the found letter into the mask. Empty fields are filled;
        /// where the mask already holds text the user chooses to replace it (Yes), to add the
        /// found text at the end (No) or to keep the mask as it is (Cancel).
        /// </summary>
        private void TakeOverSearchResult(OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            switch (e.Action)
            {
                case RequestedAction.Ok:
                case RequestedAction.LoadFullDataSet:
                    break;
                default:
                    return;
            }

            DataSet dataSet = e.GetFullDataSet();
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return;
            }

            DataTable table = dataSet.Tables[0];
            DataRow dataRow = table.Rows[0];
            string foundBetreff = null;
            string foundText = null;

            foreach (DataColumn col in table.Columns)
            {
                switch (new DataColumnParser.DataColumnParseResult(col.ColumnName).ExtDataColumnName)
                {
                    case "Betreff":
                        foundBetreff = dataRow[col] as string;
                        break;
                    case "Text":
                        foundText = dataRow[col] as string;
                        break;
                }
            }

            EinfuegeOption_Betreff = string.IsNullOrEmpty(Betreff.Text) ? EinfuegeOption.Ersetzen : EinfuegeOption.NichtEinfügen;
            EinfuegeOption_Text = string.IsNullOrEmpty(Editor.Text) || string.IsNullOrEmpty(Editor.Text.Trim()) ? EinfuegeOption.Ersetzen : EinfuegeOption.NichtEinfügen;

            if (EinfuegeOption_Text == EinfuegeOption.NichtEinfügen && !string.IsNullOrEmpty(foundText))
            {
                switch (MessageBox.Show(this, "Soll der vorhandene Text ersetzt werden?" + Environment.NewLine + Environment.NewLine +
                    "Ja: Text ersetzen" + Environment.NewLine + "Nein: Text am Ende einfügen" + Environment.NewLine + "Abbrechen: Text nicht übernehmen",
                    "Text übernehmen", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        EinfuegeOption_Text = EinfuegeOption.Ersetzen;
                        EinfuegeOption_Betreff = EinfuegeOption.Ersetzen;
                        break;
                    case DialogResult.No:
                        EinfuegeOption_Text = EinfuegeOption.AmEndeEinfuegen;
                        break;
                    default:
                        return;
                }
            }

            if (foundBetreff != null && EinfuegeOption_Betreff == EinfuegeOption.Ersetzen)
            {
                Betreff.Text = foundBetreff;
            }

            if (foundText != null)
            {
                switch (EinfuegeOption_Text)
                {
                    case EinfuegeOption.Ersetzen:
                        Editor.RtfExt = foundText;
                        break;
                    case EinfuegeOption.AmEndeEinfuegen:
                        // The found text is added through a helper box, so the RTF of the mask's
                        // text is kept.
                        using (OKRichTextBox Hilfeding = new OKRichTextBox())
                        {
                            Hilfeding.RtfExt = foundText;
                            string found = Hilfeding.Text;
                            Hilfeding.RtfExt = this.Editor.Rtf;
                            Hilfeding.AppendText(string.Format("{1}{0}", found, Environment.NewLine));
                            this.Editor.Rtf = Hilfeding.Rtf;
                        }
                        break;
                }
            }

            IsDirty = true;
            FocusFirstNeededControl(string.Empty);
        }

        #endregion
    }
}
