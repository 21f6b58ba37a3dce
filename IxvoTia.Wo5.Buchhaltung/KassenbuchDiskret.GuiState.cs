/*
 * Controls the editing state and the saved layout of a discrete cash book window. SetGUISperrung
 * sets button visibility, enabled states, input colours and the grid's key and column handlers
 * from a read-only flag, the user's company Admin and ProcessSensitive rights, and whether the
 * book is locked. The grid handlers colour rows marked as deleted, call Calculate after a numeric
 * cell changes or the grid is sorted, and refresh column read-only states when the type column
 * changes. Saved state skips the print and mail configurations and merges a static file from the
 * installation folder with the per-user state.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using System;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.OfficeKit.ErrorHandling;
    using static IxvoTia.OfficeKit.Shared.Calculations;
    using IxvoTia.OfficeKit.Helpers;
    using static IxvoTia.OfficeKit.ErrorHandling.ErrorHandler;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.Wo5.GUIBase;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using UserAccessRights = IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Memento;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;

    public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow
    {
        #region nicht statische Struktur(Klasse)
            /// <summary>
            /// Applies the lock and read-only look to the window. Passing null reuses the
            /// remembered flag, so a caller can re-apply the earlier mode without knowing it. The
            /// admin branch runs first, then the ProcessSensitive branch, then the read-only
            /// branch, and each later step can override what an earlier step set.
            /// </summary>
            private void SetGUISperrung(bool? ReadOnly)
            {
                // The first call's flag is remembered for later null calls. If the first call
                // itself passed null, nothing is remembered yet, so the next call's value is
                // stored instead.
                if (!_firstGUIReadOnlyCall.HasValue)
                {
                    _firstGUIReadOnlyCall = ReadOnly;

                }
                
                if (!ReadOnly.HasValue)
                {
                    ReadOnly = _firstGUIReadOnlyCall;

                }

                // With no flag from the caller and none remembered, the method returns and the
                // controls keep their current state.
                if (!ReadOnly.HasValue)
                {
                    return;
                }
                
                // Read once so the date label, the date field and the lock button below all use
                // the same lock status.
                bool IsLocked = this.IsLocked;

                OKPaletteAccess.GetBackColor1(dummy, PaletteBackStyle.InputControlStandalone, PaletteState.Normal); //Um die Farbe angleichen zu können
                OKPaletteAccess.GetContentShortTextColor1(dummy, PaletteContentStyle.InputControlStandalone, PaletteState.Normal); //Um die Farbe angleichen zu können
                
                //Buttons konfigurieren
                if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Company, UserAccessRights.Right.Admin)) //Hauptadmin ist Sperren bzw. Entsperren erlaubt
                {
                    this.BtnKassenbuchSperren.Visible = (!ReadOnly.Value);
                    this.BtnHistorie.Visible = true;
                    // The count protocol button is shown only in the "Normal" configuration. In
                    // any other configuration its visibility is left as it was.
                    if (base.ConfigIdF == "Normal")
                    {
                        this.BtnZaehlprotokoll.Visible = true;
                    }

                    BtnSortierung.Enabled = (!ReadOnly.Value);
                    CmdDelete.Enabled = (!ReadOnly.Value);

                    if (!ReadOnly.Value)
                    {
                        // Removing the handler before adding it keeps exactly one KeyDown handler,
                        // however often this runs in editable mode.
                        this.DGVPositionen.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.DGVPositionen_KeyDown);
                        this.DGVPositionen.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DGVPositionen_KeyDown);
                    }
                }
                else
                {
                    // Users without company Admin rights get a fully read-only view. _DGVReadOnly
                    // is set to true here, and this method never sets it back to false, so later
                    // calls also take the read-only branch below.
                    this.BtnKassenbuchSperren.Visible = false;
                    this.BtnHistorie.Visible = false;
                    this.BtnZaehlprotokoll.Visible = false;

                    BtnSortierung.Enabled = false;
                    CmdDelete.Enabled = false;
                    Beschreibung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                    BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                    DGVPositionen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true, false);
                    DatumSperrung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

                    this._DGVReadOnly = true;
                    this.DGVPositionen.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.DGVPositionen_KeyDown);
                }

                //Beschreibung und Bestand Vormonat einstellen
                if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Company, UserAccessRights.Right.ProcessSensitive)) //Hauptbuchhalter ist zusätzlich Datensätze entsperren bzw sperren erlaubt
                {
                    // ProcessSensitive users get the active background on the previous month's
                    // balance. The field stays read-only when the window is read-only or
                    // BestandVormonatGesperrt is set.
                    BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InputControlActiveBack, Wo5Colors.InfoForeColor, ReadOnly.Value || BestandVormonatGesperrt);
                    this.BtnKassenbuchSperren.Enabled = true;
                    this.BtnHistorie.Enabled = true;
                }
                else
                {
                    // Without ProcessSensitive rights the balance is shown as info only and the
                    // lock button is disabled. BtnHistorie.Enabled is not changed on this path.
                    BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                    this.BtnKassenbuchSperren.Enabled = false;
                }

                //Nebenkonfiguration
                LblDatumSperrung.Visible = IsLocked;
                // The lock date and its label are visible only while the book is locked.
                DatumSperrung.Visible = IsLocked;

                // This runs when either the caller's flag or the grid flag asks for read-only. For
                // example, a non-admin with ReadOnly false still lands here, because _DGVReadOnly
                // was set to true above.
                if (ReadOnly.Value || this._DGVReadOnly)
                {
                    // This can make the lock button visible again after the admin branch hid it
                    // for read-only. Whether it can be clicked still depends on the
                    // ProcessSensitive check above.
                    this.BtnKassenbuchSperren.Visible = !IsLocked; //Wenn noch nicht gesperrt -> kann gesperrt werden
                    BtnSortierung.Enabled = false;
                    CmdDelete.Enabled = false;
                    Beschreibung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                    BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                    DGVPositionen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true, false);
                    DatumSperrung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

                    this.DGVPositionen.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.DGVPositionen_KeyDown);
                }
                else //Bedienelement ist nicht readonly
                {
                    // In editable mode the grid gets the stored _DGVBackColor and _DGVForeColor,
                    // and _DGVReadOnly is passed through to it.
                    Beschreibung.SetInputControlInfoStyle(Wo5Colors.InputControlActiveBack, Wo5Colors.InfoForeColor, false);
                    DGVPositionen.SetInputControlInfoStyle(this._DGVBackColor, this._DGVForeColor, this._DGVReadOnly, false);
                    // In basic settings mode the grid does not offer a new-row line.
                    if (this.IsGrundeinstellungen)
                    {
                        this.DGVPositionen.AllowUserToAddRows = false;
                    }

                }

                // The rest applies only when the caller's flag is editable. It runs even if
                // _DGVReadOnly made the grid read-only above.
                if (!ReadOnly.Value)
                {
                    //Bestand Vormonat hervorheben, wenn dieses zerrissen ist
                    if (KBSH != null && DatumStart.Date is DateTime)
                    {
                        // If KBSH reports the start date's day as locked, the balance is shown as
                        // info only. The early return also skips attaching the column handler
                        // below.
                        if (KBSH.IsGesperrt(((DateTime)DatumStart.Date).Date))
                        {
                            BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
                            return;
                        }

                    }

                    //Änderungen in den Positionen -> dies oder seine Kinder können den Bestand Vormonat gesperrt zeichnen
                    DataTable t = DGVPositionen.DataSource.GetAttachedDataTable();
                    // Removed before it is added, so repeated editable calls keep a single
                    // handler on the same table.
                    t.ColumnChanged -= t_ColumnChanged;
                    // The handler is attached only when no lock was found for the start date.
                    t.ColumnChanged += t_ColumnChanged;
                }
            }
            #endregion

        /// <summary>
        /// Watches edits in the positions table. When the lock-date column known to RTH receives a
        /// DateTime value, the previous month's balance is switched to the info style. Nothing
        /// happens if RTH or its lock-date column is null, or if the new value is not a DateTime.
        /// </summary>
        void t_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (RTH != null && RTH.colSperrDatum != null && e.Column == RTH.colSperrDatum && e.Row[e.Column] is DateTime)
            {
                BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

            }
        }
        
        /// <summary>
        /// Colours each row before it is painted, using the "Geloescht" column of its data row. A
        /// value that is not a bool, such as DBNull, counts as not deleted. Rows are read through
        /// SharedRow and are only assigned a new style when it differs, because indexing Rows
        /// unshares the row in WinForms.
        /// </summary>
        private void DGVPositionen_RowPrePaint(object sender, System.Windows.Forms.DataGridViewRowPrePaintEventArgs e)
        {
            IxvoTia.Wo5.GUITools.OKGrid _DataGridViewLoc = (IxvoTia.Wo5.GUITools.OKGrid)sender;
            DataRow r = _DataGridViewLoc.DataSource.GetDataRow(e.RowIndex);
            if (r != null)
            {
                // If the table has no "Geloescht" column, the row keeps whatever style it has.
                DataColumn c = DataColumnParser.FindColumn("Geloescht", r.Table);
                if (c != null)
                {
                    object v = r[c];
                    if (!(v is bool))
                    {
                        v = false;
                    }

                    if ((bool)v)
                    {
                        // DataGridViewCellStyle.Equals compares property values. This lets the
                        // pink style match even when the row holds an equal copy rather than the
                        // same instance.
                        if (!_DataGridViewLoc.Rows.SharedRow(e.RowIndex).DefaultCellStyle.Equals(this.GeloeschtCellStyle(_DataGridViewLoc.RowTemplate.DefaultCellStyle)))
                        {
                            _DataGridViewLoc.Rows[e.RowIndex].DefaultCellStyle = this.GeloeschtCellStyle(_DataGridViewLoc.RowTemplate.DefaultCellStyle);
                        }
                    }
                    else if (_DataGridViewLoc.Rows.SharedRow(e.RowIndex).DefaultCellStyle != _DataGridViewLoc.RowTemplate.DefaultCellStyle)
                    {
                        _DataGridViewLoc.Rows[e.RowIndex].DefaultCellStyle = _DataGridViewLoc.RowTemplate.DefaultCellStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy of the given default style with LightPink used for both the normal and
        /// the selection background, so a selected deleted row stays pink. The cached copy is
        /// reused unless none exists yet or the passed default differs from _lastDefaultCellStyle.
        /// </summary>
        private DataGridViewCellStyle GeloeschtCellStyle(DataGridViewCellStyle DefaultStyle)
        {
            if (_lastDefaultCellStyle != DefaultStyle || _geloeschtCellStyle == null)
            {
                _geloeschtCellStyle = new DataGridViewCellStyle(DefaultStyle);
                _geloeschtCellStyle.BackColor = System.Drawing.Color.LightPink;
                _geloeschtCellStyle.SelectionBackColor = System.Drawing.Color.LightPink;
            }
            return _geloeschtCellStyle;
        }

        /// <summary>
        /// Sorting changes the row order, so all rows are recalculated. -1 is the same value
        /// CellValidating stores when no single row is pending.
        /// </summary>
        private void DGVPositionen_Sorted(object sender, EventArgs e)
        {
            this.Calculate(-1);
        }

        /// <summary>
        /// Records which row needs recalculation once validation finishes. Cancelled or unchanged
        /// cells store -1, and CellValidated then does nothing.
        /// </summary>
        private void DGVPositionen_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (!e.Cancel && DGVPositionen.IsCurrentCellDirty) //Bei abbruch ist alles irrelevant
            { RowForCalculationRefresh = DGVPositionen.CurrentCellAddress.Y; }
            else
            {
                RowForCalculationRefresh = -1;
            }
        }

        /// <summary>
        /// Recalculates after a numeric cell is committed, and refreshes the column read-only
        /// states after the type column changes. The IsCalculating guard stops events raised during
        /// EndEdit or Calculate from starting a nested run.
        /// </summary>
        private void DGVPositionen_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (IsCalculating)
                return;

            if (RowForCalculationRefresh == -1)
                return;

            DataGridViewColumn c = DGVPositionen.Columns[e.ColumnIndex];
            string DataPropertyName = c.DataPropertyName;

            // Unbound columns have no DataPropertyName and cannot map to a table column.
            if (string.IsNullOrEmpty(DataPropertyName))
            {
                return;
            }

            DataTable t = DGVPositionen.DataSource.GetAttachedDataTable();
            DataColumn d = t.Columns[DataPropertyName];

            if (d != null)
            {
                // For decimal and double columns, a pending edit in the same row is committed
                // first. This makes the new value reach the DataTable before Calculate reads that
                // row.
                if (d.DataType == typeof(decimal) || d.DataType == typeof(double)) //Wenn es sich um ein zahlenbasiertes Feld handelt
                {
                    // Set before the try and cleared in finally, so the guard is released even if
                    // Calculate throws.
                    IsCalculating = true;
                    try
                    {
                        if (RowForCalculationRefresh == DGVPositionen.CurrentCellAddress.Y)
                        {
                            if (DGVPositionen.IsCurrentRowDirty)
                            {
                                DGVPositionen.EndEdit();
                            }

                        }
                        this.Calculate(RowForCalculationRefresh);

                    }
                    finally
                    {
                        IsCalculating = false;
                    }

                }
                else if (new DataColumnParser.DataColumnParseResult(d.ColumnName).ExtDataColumnName == "Typ") //Typ
                {
                    // Columns whose parsed extended name is "Typ" commit the row the same way. RTH
                    // then recomputes which columns of that row are read-only, because the type
                    // decides them.
                    if ((RowForCalculationRefresh == DGVPositionen.CurrentCellAddress.Y) && (DGVPositionen.IsCurrentRowDirty))
                    {
                        DGVPositionen.EndEdit();

                    }
                    if (RTH != null)
                    {
                        DataRow row = DGVPositionen.DataSource.GetDataRow(e.RowIndex);
                        this.RTH.EnsureColumnReadOnlyStates(row, true, e.RowIndex);
                    }
                }
            }
        }
        #region GetStoredState

        /// <summary>
        /// Loads and applies the stored layout when the window opens. It is skipped for print, PDF,
        /// Excel and mail configurations. If no positions grid state is cached afterwards, the
        /// window cannot work, so a FatalPluginErrorException is thrown.
        /// </summary>
        private void GetStoredState()
        {
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail": return; //Wichtig, da sonst alle kassenbücher gleich aussehen
            }

            // The overload below ignores its argument and always uses the fixed name format
            // "{0}.{1}.State_Default".
            KassenbuchDiskretState State = this.GetStoredState(null) as KassenbuchDiskretState;

            if (State != null)
            {
                // The positions grid state is cached because SaveState writes this cached copy
                // back while the grid is read-only.
                this.DGVPositionenStateCache = State.PositionenGridState; //Die veränderlichen Parameter des Grids (Schriftgröße)

                this.AttachState(State);
            }

            if (DGVPositionenStateCache == null)
            {
                throw new OfficeKit.ErrorHandling.ErrorHandler.FatalPluginErrorException(new InvalidDataException("Grid für Kassenbuchpositionen ist unkonfiguriert. Bitte wenden Sie sich an den Support!"));
            }

        }

        /// <summary>
        /// Pushes a loaded state into the grids, the search configuration and the description
        /// options. SearchConfig is replaced only when the stored object has the expected type. The
        /// basic-only option is always set to the opposite of the additional-values option.
        /// </summary>
        void AttachState(KassenbuchDiskretState State)
        {
            DGVPositionen.SetState(State.PositionenGridState);
            DGVHistorie.SetState(State.HistoryGridState);
            if (State.KassenbuchDiskretSearchStates is KassenbuchDiskretSearchStates)
            {
                this.SearchConfig = (KassenbuchDiskretSearchStates)State.KassenbuchDiskretSearchStates;
            }

            this.Beschreibung_AdditionalValues.Checked = State.UseExtraDescriptionValues;
            this.Beschreibung_OnlyBasic.Checked = !this.Beschreibung_AdditionalValues.Checked;
        }

        /// <summary>
        /// Returns null for the print and mail configurations. Otherwise it loads the user state
        /// under the fixed name. When the static configuration file exists, it deserializes that
        /// file and merges it with the user state.
        /// </summary>
        protected override IMemento GetStoredState(string NameFormat)
        {
            KassenbuchDiskretState State = null;

            switch (this.ConfigIdP) 
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail": return null; //Wichtig, da sonst alle kassenbücher gleich aussehen
            }
            State = base.GetStoredState("{0}.{1}.State_Default") as KassenbuchDiskretState;
            if (File.Exists(StaticConfigPath))
            {
                KassenbuchDiskretState StaticState = Memento.Deserializer.FromDisk(StaticConfigPath, false) as KassenbuchDiskretState;
                State = this.MergeStaticWithUserState(StaticState, State);
            }

            return State;
        }
        #endregion
        
        #region SaveState

        /// <summary>
        /// Collects the grid states, the search configuration and the description option into a new
        /// state and hands it to SecureSaveState. It returns early for the print and mail
        /// configurations.
        /// </summary>
        private void SaveState()
        {
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail": return; //Wichtig, da sonst alle kassenbücher gleich aussehen
            }

            KassenbuchDiskretState State = new KassenbuchDiskretState();
            Memento Pos = DGVPositionen.ReadOnly ? DGVPositionenStateCache : (Memento)DGVPositionen.GetState(); //Wenn readonly, dann darf der OKF Status nicht ausgelesen werden, da es die Sortierung überschreiben würde
            // A missing positions state aborts saving with InvalidDataException, so an empty grid
            // configuration is never written.
            if (Pos == null)
            {
                throw new System.IO.InvalidDataException("Kassenbuch Positionen Grid Konfiguration fehlt! Bitte wenden Sie sich an den Support!");
            }

            State.PositionenGridState = Pos;
            State.HistoryGridState = (Memento)DGVHistorie.GetState();
            State.KassenbuchDiskretSearchStates = this.SearchConfig;
            State.UseExtraDescriptionValues = this.Beschreibung_AdditionalValues.Checked;

            this.SecureSaveState(null, State);
        }

        /// <summary>
        /// Remote sessions and the print and mail configurations report success without writing
        /// anything. Otherwise the static search part is removed from State in place, and the
        /// remaining user part is saved under the fixed name.
        /// </summary>
        protected override bool SaveState(string NameFormat, Memento State)
        {
            if (!this.IsRemote)
            {
                switch (this.ConfigIdP)
                {
                    case "Print":
                    case "PrintAsPDF":
                    case "PrintAsEXCEL":
                    case "SendAsEMail": return true; //Wird auch nicht gefragt, also ersparen wir uns einen DummyState
                }
                this.SeperateStaticFromUserState((KassenbuchDiskretState)State);

                return base.SaveState("{0}.{1}.State_Default", State);
            }
            return true;
        }
        
        /// <summary>
        /// Splits the search states out of FullState. StaticState receives the original search
        /// states object. FullState gets back only the user part that
        /// KassenbuchDiskretSearchStates.SeperateUserFromStaticState returns. The method returns
        /// null when FullState has no search states.
        /// </summary>
        private KassenbuchDiskretState SeperateStaticFromUserState(KassenbuchDiskretState FullState)
        {
            KassenbuchDiskretState StaticState = new KassenbuchDiskretState();

            bool HasAnyStaticState = false;

            if (FullState.KassenbuchDiskretSearchStates != null)
            {
                StaticState.KassenbuchDiskretSearchStates = FullState.KassenbuchDiskretSearchStates;
                FullState.KassenbuchDiskretSearchStates = KassenbuchDiskretSearchStates.SeperateUserFromStaticState(StaticState.KassenbuchDiskretSearchStates as KassenbuchDiskretSearchStates);
                HasAnyStaticState |= StaticState.KassenbuchDiskretSearchStates != null;
            }

            if (!HasAnyStaticState)
            {
                return null;
            }

            return StaticState;
        }

        /// <summary>
        /// Combines the static state with the user state. With both present, only the search states
        /// are merged and the user object is returned. With only the static state, that is
        /// returned. Without a static state, the user state is returned, which may be null.
        /// </summary>
        private KassenbuchDiskretState MergeStaticWithUserState(KassenbuchDiskretState Static, KassenbuchDiskretState User)
        {
            if (Static != null)
            {
                if (User != null)
                {
                    User.KassenbuchDiskretSearchStates = KassenbuchDiskretSearchStates.MergeStaticWithUserState(Static.KassenbuchDiskretSearchStates as KassenbuchDiskretSearchStates, User.KassenbuchDiskretSearchStates as KassenbuchDiskretSearchStates);

                    return User;
                }

                return Static;
            }
            else
            {
                return User;
            }
        }
        #endregion

        /// <summary>
        /// Built from the installation base path, this assembly's storage folder and
        /// _StaticConfigName. Because the property is static, every window shares one static
        /// configuration file.
        /// </summary>
        private static string StaticConfigPath
        {
            get { return System.IO.Path.Combine(
                OfficeKitHelpers.GetInstallationBasePath(),
                OfficeKitHelpers.GetAssemblyStorageFolder(typeof(KassenbuchDiskret).Assembly),
                _StaticConfigName); }
        }

        /// <summary>
        /// LblDatumStart also gets the admin header and footer background, unlike the other labels.
        /// </summary>
        private void SetLableForeColors()
        {
            BeschreibungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        
            BestandVormonatLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            AktuellerBestandLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;

            SummeEinnahmenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SummeAusgabenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SummeMWStEinnahmenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SummeMWStAusgabenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;

            LblDatumStart.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LblDatumStart.BackColor = Wo5Colors.HeaderFooterAdminColor;
        }

        /// <summary>
        /// In "Grundeinstellung" mode the bar holds only OK and Cancel, and the cash book buttons
        /// are hidden. Otherwise all eight buttons are registered, and their tab order follows the
        /// listed order from 0 to 7.
        /// </summary>
        protected override void InitializeNavigation()
        {
            if (Local_ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(this.OkPanelButtonBar,
                    this.OkButtonOK,
                    this.OkButtonCancel);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                this.BtnSortierung.Visible = false; //Hier nicht benötigt
                this.BtnKassenbuchSperren.Visible = false; //Hier nicht benötigt
                this.BtnHistorie.Visible = false; //Hier nicht benötigt
                this.BtnZaehlprotokoll.Visible = false; //Hier nicht benötigt
            }
            else
            {

                base.InitializeNavigation(this.OkPanelButtonBar,
                    this.OkButtonOK,
                    this.OkButtonCancel,
                    this.OkButtonDelete,
                    this.OkButtonPrintSplit,
                    this.BtnSortierung,
                    this.BtnKassenbuchSperren,
                    this.BtnHistorie,
                    this.BtnZaehlprotokoll); //halt die hinzugefügten buttonsnicht die filter!

                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                this.OkButtonDelete.TabIndex = 2;
                this.OkButtonPrintSplit.TabIndex = 3;
                this.BtnSortierung.TabIndex = 4;
                this.BtnKassenbuchSperren.TabIndex = 5;
                this.BtnHistorie.TabIndex = 6;
                this.BtnZaehlprotokoll.TabIndex = 7;
            }
        }
    }
}
