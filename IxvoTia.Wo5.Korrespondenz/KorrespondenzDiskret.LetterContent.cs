/*
 * Handles the letter-content side of the correspondence form: it records a window-history entry
 * whose description is built from the subject and customer, and it pauses business-logic events
 * while the GUI rebinds after a data refresh. It also keeps the PNr bit mask and the option
 * checkboxes in sync, fills in the salutation and signature, and sets up three search triggers.
 * Checkbox clicks go through CalculatePNr into the PNr setter, which raises PNrChanged.
 * SetCheckBoxes goes the other way and reads _PNr directly. Each search trigger loads its saved
 * memento from SearchConfig before searching and writes it back once afterwards.
 */
namespace IxvoTia.Wo5.Korrespondenz
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Data.Conditions.Compare;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.DataBase;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Helpers;
    using static IxvoTia.OfficeKit.HistoryService;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Logon;
    using IxvoTia.OfficeKit.Plugin;
    using static IxvoTia.OfficeKit.Plugin.DbManager;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.Security;
    using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUITools;

    /// <summary>
    /// ViewModel Basisformular für Sachbearbeiter.
    /// </summary>
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Invokationsinformationen.
        /// </summary>
        private void createWindowHistory_Korrespondenz()
        {
            if (this.PluginInit != null)
            {
                // The key has the form CompanyId.PluginId.Bearbeiten+ConfigIdF; for example,
                // company 3, plugin 7 and config Kurzbrief give "3.7.Bearbeiten+Kurzbrief".
                // Nothing is pushed when PluginInit is null.
                string key = string.Format("{0}.{1}.{2}{3}{4}", this.PluginInit.CompanyId, this.PluginInit.PluginId, "Bearbeiten", "+", this.ConfigIdF);
                // CtorID is passed as the only element of the argument array, together with the
                // text from CreateDescription.
                WindowHistoryPusher.Push(this.PluginInit, key, new object[] { this.CtorID }, this.CreateDescription());
            }
        }

        /// <summary>
        /// Beschreibung für die Invokationsinformationen erstellen.
        /// </summary>
        /// <returns>Erstellter Text.</returns>
        private string CreateDescription()
        {
            StringBuilder sb = new StringBuilder();
            // Any exception raised while reading the controls is swallowed, so the method returns
            // whatever text was built up to that point, which may be empty.
            try
            {
                if (this.Betreff.Text.Length > 0)
                {
                    // For Kurzbrief the subject has its "\n" characters removed and is cut to at
                    // most 50 characters; an 80-character subject keeps its first 50, and a
                    // 20-character one stays whole. Carriage returns are not removed.
                    if (this.configIdF == "Kurzbrief")
                    {
                        string s = this.Betreff.Text.Replace("\n", string.Empty);
                        sb.Append(s.Substring(0, Math.Min(50, s.Length)));
                    }
                    else
                    {
                        sb.Append(this.Betreff.Text);
                    }
                }

                // The comma goes in only when both a subject and a customer number are present, so
                // no text starts or ends with a stray separator.
                if (this.Betreff.Text.Length > 0 && this.Kunde.Kundennummer.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(this.Kunde.Kundennummer);

                // When either a number or a subject exists, the company name is appended, or the
                // surname if there is no company. With subject "Angebot", number "K100" and
                // company "Muster" the result is "Angebot, K100, Muster"; with no number it is
                // "Angebot, Muster". The surname branch adds ", " even when the surname is empty.
                if (this.Kunde.Kundennummer.Length > 0 || this.Betreff.Text.Length > 0)
                {
                    if (this.Kunde.Firma.Length > 0)
                    {
                        sb.Append(", ");
                        sb.Append(this.Kunde.Firma);
                    }
                    else
                    {
                        sb.Append(", ");
                        sb.Append(this.Kunde.Nachname);
                    }
                }
            }
            catch
            {
            }

            return sb.ToString();
        }

        #region ViewModel Bereich
        /// <summary>
        /// Die Anzeigewerte disconnecten.
        /// </summary>
        /// <returns>Informationen nötig für das Reconnection der Steuerelemente.</returns>
        protected override object WorkingDataSet_DisconnectBeforeRefreshGUI()
        {
            // Business-logic events are suspended before the base class disconnects the controls,
            // so the BL does not react to values that change while the data is being refreshed.
            // WorkingDataSet_ConnectGUIAfterRefresh must follow to resume them.
            this.BL.SuspendEvents();
            return base.WorkingDataSet_DisconnectBeforeRefreshGUI();
        }

        /// <summary>
        /// Die Anzeigewerte wieder connecten.
        /// </summary>
        /// <param name="RestoreInfo">Informationen nötig für das Reconnection der Steuerelemente.</param>
        protected override void WorkingDataSet_ConnectGUIAfterRefresh(object RestoreInfo)
        {
            // The base class always receives null here, not the RestoreInfo that came in.
            base.WorkingDataSet_ConnectGUIAfterRefresh(null);
            // Events resume only after the controls are rebound, and then the form is redrawn.
            this.BL.ResumeEvents();
            Refresh();
        }
        #endregion

        #region View
        /// <summary>
        /// Die Checkboxen entsprechend des Werts PNr anstellen.
        /// </summary>
        private void SetCheckBoxes()
        {
            // (x | bit) == x is true exactly when the bit is already set in x. The bits used are
            // 0x1, 0x2, 0x4 and then every second bit from 0x10 to 0x01000000. For example, _PNr =
            // 0x12 checks Original and Prospekt only. Reading the field does not raise PNrChanged.
            Zeichnung.Checked = ((_PNr | 0x00000001) == _PNr);
            Original.Checked = ((_PNr | 0x00000002) == _PNr);
            Kopie.Checked = ((_PNr | 0x00000004) == _PNr);
            Prospekt.Checked = ((_PNr | 0x00000010) == _PNr);
            Muster.Checked = ((_PNr | 0x00000040) == _PNr);
            CD.Checked = ((_PNr | 0x00000100) == _PNr);
            AnlageExtra.Checked = ((_PNr | 0x00000400) == _PNr);
            Ruecksprache.Checked = ((_PNr | 0x00001000) == _PNr);
            Kenntnisnahme.Checked = ((_PNr | 0x00004000) == _PNr);
            Erledigung.Checked = ((_PNr | 0x00010000) == _PNr);
            Zusendung.Checked = ((_PNr | 0x00040000) == _PNr);
            Stellungnahme.Checked = ((_PNr | 0x00100000) == _PNr);
            Anruf.Checked = ((_PNr | 0x00400000) == _PNr);
            MitBitteExtra.Checked = ((_PNr | 0x01000000) == _PNr); 
        }

        /// <summary>
        /// Ändern an den Checkboxen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void CheckBox_Click(object sender, EventArgs e)
        {
            // Several checkboxes share this handler, and every click rebuilds the whole mask from
            // all of them.
            CalculatePNr();
        }

        /// <summary>
        /// PNr aus den Checkboxen neu berechnen.
        /// </summary>
        private void CalculatePNr()
        {
            // The mask starts at zero, so any bit in PNr that has no checkbox is lost on
            // recalculation. For example, Kopie plus Anruf gives 0x00400004.
            int iPNr = 0;
            if (Zeichnung.Checked)
            {
                iPNr = iPNr | 0x00000001;
            }

            if (Original.Checked)
            {
                iPNr = iPNr | 0x00000002;
            }

            if (this.Kopie.Checked)
            {
                iPNr = iPNr | 0x00000004;
            }

            if (this.Prospekt.Checked)
            {
                iPNr = iPNr | 0x00000010;
            }

            if (Muster.Checked)
            {
                iPNr = iPNr | 0x00000040;
            }

            if (CD.Checked)
            {
                iPNr = iPNr | 0x00000100;
            }

            if (AnlageExtra.Checked)
            {
                iPNr = 0x00000400 | iPNr;
            }

            if (Ruecksprache.Checked)
            {
                iPNr = iPNr | 0x00001000;
            }

            if (Kenntnisnahme.Checked)
            {
                iPNr = iPNr | 0x00004000;
            }

            if (Erledigung.Checked)
            {
                iPNr = iPNr | 0x00010000;
            }

            if (Zusendung.Checked)
            {
                iPNr = iPNr | 0x00040000;
            }

            if (Stellungnahme.Checked)
            {
                iPNr = iPNr | 0x00100000;
            }

            if (Anruf.Checked)
            {
                iPNr = iPNr | 0x00400000;
            }

            if (MitBitteExtra.Checked)
            {
                iPNr = iPNr | 0x01000000;
            }

            // The PNr setter raises PNrChanged only when the value differs.
            PNr = iPNr;
        }

        /// <summary>
        /// Holt oder setzt die Bitmaske der angekreuzten Optionen.
        /// </summary>
        [Category("KIT.BusinessLogic")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int PNr
        {
            get { return this._PNr; }
            set 
            {
                // The event fires only on a real change; a click that leaves the mask unchanged
                // raises nothing.
                if (value != this._PNr)
                {
                    _PNr = value;
                    this.OnPNrChanged();
                }
            }
        }

        // Event mit Delegate deklarieren
        /// <summary>
        /// Event für PNr.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        [Browsable(true)]
        public event EventHandler PNrChanged;

        // Event auslösen
        /// <summary>
        /// Event für PNr.
        /// </summary>
        protected void OnPNrChanged()
        {
            // With no subscribers, nothing happens.
            if (this.PNrChanged != null)
            {
                this.PNrChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Anrede erzeugen Event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void CreateAnrede_Click(object sender, EventArgs e)
        {
            // A stored salutation for correspondence takes precedence. Otherwise one is built from
            // the customer's Anrede, Titel and Nachname.
            if (string.IsNullOrEmpty(this.Kunde.AnredeInKorrespondenz))
            {
                this.Anrede.Text = OfficeKitHelpers.CreateBriefAnrede(this.Kunde.Anrede, this.Kunde.Titel, this.Kunde.Nachname, true);
            }
            else
            {
                this.Anrede.Text = this.Kunde.AnredeInKorrespondenz;
            }

            // Focus moves to the salutation field only when that control can take focus.
            if (this.Anrede.CanFocus)
            {
                this.Anrede.Focus();
            }
        }

        /// <summary>
        /// Standard COntrols für Signatur Button einsetzen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void BtnSignaturSplit_GotFocus(object sender, EventArgs e)
        {
            // On focus, the menu holds only a placeholder heading; the real entries are built in
            // BtnSignaturSplit_DropDown.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Clear();
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateMenuHeading("creating..."));
        }

        /// <summary>
        /// Kontextmenü des Conmtrols erzeugen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void BtnSignaturSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            this.BtnSignaturSplit.KitContextMenuItems.Items.Clear();
            // Both entries route to BtnSignatur_Click, which reads the Local_CallType back from
            // the clicked item's Tag to choose where the signature comes from.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateItem("Signatur aus eigenen Daten.", Local_CallType.EigeneDaten, this.BtnSignatur_Click));
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateSeparator());
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateItem("Signatur aus Benutzereinstellungen.", Local_CallType.BenutzerDaten, this.BtnSignatur_Click));
        }

        /// <summary>
        /// Event für Signatur ins Editor setzen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void BtnSignatur_Click(object sender, EventArgs e)
        {
            // A helper rich text box takes a copy of the editor's RTF, has the signature appended
            // as plain text, and then hands its RTF back to the editor. It is disposed at the end.
            OKRichTextBox Hilfeding = new OKRichTextBox();
            string Signatur = string.Empty;
            // EigeneDaten is the default whenever the sender is not a context-menu item, such as a
            // direct button click.
            Local_CallType CallType = Local_CallType.EigeneDaten;

            if (sender is KryptonContextMenuItem)
            {
                CallType = (Local_CallType)((KryptonContextMenuItem)sender).Tag;
            }

            if (CallType == Local_CallType.BenutzerDaten)
            {
                Signatur = PrincipalAccess.CurrentIdentity.Signatur;
                Hilfeding.RtfExt = this.Editor.Rtf;
                // The format puts two line breaks in front of the signature text, so it appears
                // after a blank line.
                Hilfeding.AppendText(string.Format("{1}{1}{0}", Signatur, Environment.NewLine));
                this.Editor.Rtf = Hilfeding.Rtf;
            }
            else
            {
                // The own-data path reads the first TKorrespondenz row. If that table is missing
                // or empty, the editor is left unchanged.
                DataTable Brief = this.WorkingDataSet.Tables["TKorrespondenz"];
                if (Brief != null && Brief.Rows.Count > 0)
                {
                    DataRow br = Brief.Rows[0];
                    if (br != null)
                    {
                        int PersonID = 0;
                        // A value that cannot be parsed, or an ID below 1, falls back to the
                        // global default person ID from the settings.
                        int.TryParse(br[FieldName_PersonID_Eigen].ToString(), out PersonID);
                        if (PersonID < 1)
                        {
                            PersonID = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.DefaultPersonEigeneID);
                        }

                        object[] r;
                        // Looks up the Signatur column in TPersonEigenZusaetze for that person and
                        // uses the first returned value. If the lookup finds nothing, the editor
                        // is not touched.
                        r = this.ObjectBag.DataBaseManager.LookUpValue("Signatur", "TPersonEigenZusaetze", "[PersonID] = @param0", null, PersonID);

                        if (r != null && r.Length > 0)
                        {
                            Signatur = r[0].ToString();
                            Hilfeding.RtfExt = this.Editor.Rtf;
                            Hilfeding.AppendText(string.Format("{1}{1}{0}", Signatur, Environment.NewLine));
                            this.Editor.Rtf = Hilfeding.Rtf;
                        }
                    }
                }
            }

            // The helper control is released only after whichever branch ran.
            Hilfeding.Dispose();
        }
        #endregion

        #region Such Event Handling

        /// <summary>
        /// Trigger Suchtrigger Einstellungen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void searchTrigger_LetzterInhalt_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Each BeforeSearchCall handler does nothing unless its sender is a SearchTrigger.
            OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            // Searches Nachname and Betreff with no preselect and restores the last memento saved
            // for this trigger.
            Trigger.SearchColumn = "Nachname,Betreff";
            Trigger.Owner.Settings.Preselect = null;
            Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.BasicAways;
            Trigger.Owner.SearchMemento = this.SearchConfig.LetzterInhalt;

            // Registriere event handler der sich einmalig selbst wieder deregistriert.
            EventHandler AfterSearchCall_Once = null;
            // The handler removes itself on its first run, so the memento is stored once per
            // search, and repeated searches do not stack up handlers.
            AfterSearchCall_Once = delegate(object Sender, EventArgs Args)
            {
                Trigger.AfterSearchCall -= AfterSearchCall_Once;
                this.SearchConfig.LetzterInhalt = Trigger.Owner.SearchMemento;
            };

            Trigger.AfterSearchCall += AfterSearchCall_Once;
        }

        /// <summary>
        /// Trigger Suchtrigger Einstellungen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void searchTrigger_LetzterAnEmpfaenger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            Trigger.SearchColumn = "Nachname,Betreff";
            // With a known customer, the search is narrowed to TKorrespondenz rows whose
            // PersonID_fremd equals the customer's ID, and no initial text is set.
            if (this.Kunde.PersonID > 0)
            {
                Trigger.Owner.Settings.Preselect = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(new DBTABLE("TKorrespondenz"), new DBFIELD<int>("PersonID_fremd")), new LITERAL<int>(this.Kunde.PersonID));
                Trigger._InitialSearchText = null;
                Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.BasicAways;
            }
            else
            {
                Trigger.Owner.Settings.Preselect = null;
                Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.BasicAways;
                // Without a customer ID, the initial text is built from surname and subject.
                // "Meier" and "Angebot" give "Meier,*Angebot", and an empty subject gives just
                // "Meier".
                Trigger._InitialSearchText = string.Format("{0}{2}{1}", this.Kunde.Nachname, this.Betreff.Text, string.IsNullOrEmpty(this.Betreff.Text) ? string.Empty : ",*");
            }

            // This trigger keeps its own memento slot in SearchConfig, separate from LetzterInhalt
            // and StandardBrief.
            Trigger.Owner.SearchMemento = this.SearchConfig.LetzterAnEmpfaenger;

            // Registriere event handler der sich einmalig selbst wieder deregistriert.
            EventHandler AfterSearchCall_Once = null;
            AfterSearchCall_Once = delegate(object Sender, EventArgs Args)
            {
                Trigger.AfterSearchCall -= AfterSearchCall_Once;
                this.SearchConfig.LetzterAnEmpfaenger = Trigger.Owner.SearchMemento;
            };

            Trigger.AfterSearchCall += AfterSearchCall_Once;
        }

        /// <summary>
        /// Trigger Suchtrigger Einstellungen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Argumente.</param>
        private void searchTrigger_Standardbrief_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            // Searches Betreff and Schlüsselworte and uses DefaultReturn, where the other two
            // triggers use BasicAways. There is no preselect and no initial text.
            Trigger.SearchColumn = "Betreff,Schlüsselworte";
            Trigger.Owner.Settings.Preselect = null;
            Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.DefaultReturn;
            Trigger._InitialSearchText = null;
            Trigger.Owner.SearchMemento = this.SearchConfig.StandardBrief;

            // Registriere event handler der sich einmalig selbst wieder deregistriert.
            EventHandler AfterSearchCall_Once = null;
            AfterSearchCall_Once = delegate(object Sender, EventArgs Args)
            {
                Trigger.AfterSearchCall -= AfterSearchCall_Once;
                this.SearchConfig.StandardBrief = Trigger.Owner.SearchMemento;
            };

            // As with the other triggers, the one-shot handler stores this trigger's memento back
            // into SearchConfig.StandardBrief after the search.
            Trigger.AfterSearchCall += AfterSearchCall_Once;
        }
        #endregion
    }
}
