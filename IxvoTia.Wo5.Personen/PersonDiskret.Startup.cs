/*
 * Builds the person entry window, fills it, and tracks whether the user has changed it. Every
 * constructor ends in the parameterless one, which builds the controls, wires the button and list
 * handlers, caps input lengths and loads the rating images. The last constructor stores the
 * template key, callback, presets and related key for later use. OnLoad applies the presets once
 * and may reserve a temporary customer number in the background, and OnShown then wires change
 * tracking and clears IsDirty. InitializeNavigation picks the bottom buttons by ConfigIdP and
 * chains the tab order between sections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.LifetimeServices;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.ErrorHandling;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonDiskret : Wo5MaskOnlyInputWindow, IModalServicePlugin
    {

        /// <summary>
        /// Runs first for every overload, so handlers and limits are attached exactly once. Layout
        /// stays suspended around InitializeComponent and the DPI scaling setup so the form is laid
        /// out once at the end.
        /// </summary>
        public PersonDiskret()
        {
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ResumeLayout(false);

            WorkingDataSetUsesGeloeschtFlag = true;

            AttachContextInfos();

            SetLableForeColors();

            DatenAusRechnungsanschrift.Click += new System.EventHandler(DatenAusRechnungsanschrift_Click);
            LieferanschriftLeeren.Click += new System.EventHandler(LieferanschriftLeeren_Click);
            CreateAnrede.Click += new EventHandler(CreateAnrede_Click);
            InheritFromTel1_To_Tel2.Click += new EventHandler(InheritFromTel1_To_Tel2_Click);
            InheritFromTel1_To_Fax.Click += new EventHandler(InheritFromTel1_To_Fax_Click);
            // Page switches in the navigator and the account binder's new rows each get their own
            // handler here, separate from change tracking, which OnShown wires later.
            OkNavigatorContent.SelectedPageChanged +=
                new EventHandler(OkNavigatorContent_SelectedPageChanged);
            GruppenEdit.Click += new EventHandler(GruppenEdit_Click);
            // EMail gets this handler now and SetIsDirty later in OnShown, so typing in it raises
            // both.
            EMail.TextChanged += EMail_TextChanged;

            Konto._Beschreibung.Visible = false;
            Konto.BeschreibungLbl.Visible = false;

            Bewertung.SelectedIndexChanged += new EventHandler(Bewertung_SelectedIndexChanged);

            ZahlungsverkehrKontoToControlBinder.NewRowCreated += new OKDetailBusinessObjectToControlBinder.NewRowCreatedEventHandler(ZahlungsverkehrKontoToControlBinder_NewRowCreated);

            //Beschränkung von Eingabe Kundennummer
            MeineKundennummerDort.MaxLength = 15;

            // Fixed caps on the contact, salutation and search-note boxes, matching the
            // customer-number cap set above.
            Telefon1.MaxLength = 30;
            Telefon2.MaxLength = 30;
            Mobil.MaxLength = 30;
            Fax.MaxLength = 30;
            EMail.MaxLength = 100;
            Www.MaxLength = 50;
            Briefanrede.MaxLength = 100;
            Suchnotiz.MaxLength = 255;

            // Images are added only at run time, and this order sets their indices in imgList:
            // good is 0, warning is 1, stop is 2.
            if (!DesignMode)
            {
                imgList.Images.Add(IxvoTia.Wo5.Personen.Properties.Resources.Good_16);
                imgList.Images.Add(IxvoTia.Wo5.Personen.Properties.Resources.Warning_16);
                imgList.Images.Add(IxvoTia.Wo5.Personen.Properties.Resources.Stop_16);
            }
        }

        /// <summary>
        /// New person with no template, whose key is reported back through the callback.
        /// </summary>
        public PersonDiskret(CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback) : this(null, NewPersonID_Callback)
        {}

        /// <summary>
        /// The existing key goes into the same template slot (CtorID) as in the other overloads,
        /// with no callback.
        /// </summary>
        public PersonDiskret(TypedTableTypedKey<TPerson, int> ExistingID) : this(ExistingID, null)
        {            
        }

        public PersonDiskret(TypedTableTypedKey<TPerson, int> TemplateID, CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback)
            : this(TemplateID, NewPersonID_Callback, null)
        {
        }

        public PersonDiskret(TypedTableTypedKey<TPerson, int> TemplateID, CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback, Dictionary<string, string> Presets)
            : this(TemplateID, NewPersonID_Callback, null, Presets)
        {
        }

        /// <summary>
        /// Calls this() first, so the controls exist before these values are stored. CtorPresets is
        /// read later by DoPostBLInit during OnLoad.
        /// </summary>
        public PersonDiskret(TypedTableTypedKey<TPerson, int> TemplateID, CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback, TableKey RelatedID, Dictionary<string, string> Presets) : this()
        {
            CtorID = TemplateID;
            this.NewPersonID_Callback = NewPersonID_Callback;
            CtorPresets = Presets;
            this.RelatedID = RelatedID;
        }

        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        private void AttachContextInfos()
        {
        }

        /// <summary>
        /// Change tracking is wired here, not in the constructor, because in WinForms Load comes
        /// before Shown. Values written by bindings and presets during OnLoad therefore never reach
        /// SetIsDirty.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // Puts the cursor in the first required field on the master-data page.
            this.FocusFirstNeededControl(PageName_PageStammdaten);

            // Refreshes the window title when the user leaves the customer-number or surname box.
            Stammdaten._Kundennummer.LostFocus += CustomPluginTitle;
            Stammdaten._Nachname.LostFocus += CustomPluginTitle;

            //handling for IsDirty detection
            Stammdaten._Kundennummer.TextChanged += base.SetIsDirty;
            Stammdaten._UStId.TextChanged += base.SetIsDirty;
            Stammdaten._Anrede.TextChanged += base.SetIsDirty;
            Stammdaten._Titel.TextChanged += base.SetIsDirty;
            Stammdaten._Vorname.TextChanged += base.SetIsDirty;
            Stammdaten._Nachname.TextChanged += base.SetIsDirty;
            Stammdaten._Firma.TextChanged += base.SetIsDirty;
            Stammdaten._Zusatz1.TextChanged += base.SetIsDirty;
            Stammdaten._Zusatz2.TextChanged += base.SetIsDirty;
            Stammdaten._Strasse.TextChanged += base.SetIsDirty;
            Stammdaten._Land.TextChanged += base.SetIsDirty;
            Stammdaten._PLZ.TextChanged += base.SetIsDirty;
            Stammdaten._Ort.TextChanged += base.SetIsDirty;
            Preisgruppe.SelectedIndexChanged += base.SetIsDirty;
            MeineKundennummerDort.TextChanged += base.SetIsDirty;
            Telefon1.TextChanged += base.SetIsDirty;
            Telefon2.TextChanged += base.SetIsDirty;
            Mobil.TextChanged += base.SetIsDirty;
            Fax.TextChanged += base.SetIsDirty;
            Www.TextChanged += base.SetIsDirty;
            EMail.TextChanged += base.SetIsDirty;
            Gruppen.SelectedIndexChanged += base.SetIsDirty;            
            Bewertung.SelectedIndexChanged += base.SetIsDirty;
            Bemerkung.TextChanged += base.SetIsDirty;
            Suchnotiz.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferAnrede.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferTitel.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferVorname.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferNachname.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferFirma.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferZusatz1.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferZusatz2.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferStrasse.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferLand.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferPLZ.TextChanged += base.SetIsDirty;
            Lieferanschrift._LieferOrt.TextChanged += base.SetIsDirty;
            Konto._Beschreibung.TextChanged += base.SetIsDirty;
            Konto._Inhaber.TextChanged += base.SetIsDirty;
            Konto._BLZ.TextChanged += base.SetIsDirty;
            Konto._Bank.TextChanged += base.SetIsDirty;
            Konto._Kontonummer.TextChanged += base.SetIsDirty;
            Konto._IBAN.TextChanged += base.SetIsDirty;
            Konto._BIC.TextChanged += base.SetIsDirty;
            Konto._MandatsrefNr.TextChanged += base.SetIsDirty;
            // Choosing a different representative counts as a change too.
            Vertreter.PersonIDChanged += new EventHandler(base.SetIsDirty);

            // Clears any dirty state raised before tracking began, so a freshly opened window
            // starts unchanged. base.OnShown runs only after this.
            base.IsDirty = false;

            base.OnShown(e);
        }

        /// <summary>
        /// base.OnLoad runs first so Load subscribers finish before presets, the rating picture,
        /// the title and the rights styling are applied.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DoPostBLInit();

            // The rating list selects its first entry when its data source is bound, before its ValueMember: the value
            // binding cannot store that entry's row view, the list's DataSource setter swallows the error and no
            // SelectedIndexChanged follows; a stored first rating then changes no index, so its picture is set here.
            Bewertung_SelectedIndexChanged(Bewertung, EventArgs.Empty);

            // Sets the initial title from the loaded values, which the focus handlers later keep
            // current.
            CustomPluginTitle(null, EventArgs.Empty);

            // Without the OVERRIDE right on basic data, the rating box is shown in the info
            // colours.
            if (!UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Grunddaten, UserAccessRights.Right.OVERRIDE))
            {
                GUIHelpers.SetInputControlInfoStyle(Bewertung, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            }

            // Fensterposition
            GetStoredState();
        }

        /// <summary>
        /// PostBLInitDone makes this run once per window, even if it is reached again.
        /// </summary>
        private void DoPostBLInit()
        {
            if (this.PostBLInitDone)
            {
                return;
            }
            this.PostBLInitDone = true;

            if (this.CtorPresets != null)
            {
                // Delivery-address presets apply only when ConfigIdF is "Kunde". Master data and
                // account always receive the same dictionary.
                if (this.ConfigIdF == "Kunde")
                {
                    this.Lieferanschrift.SetValueDictionary(this.CtorPresets);
                }
                this.Stammdaten.SetValueDictionary(this.CtorPresets);
                this.Konto.SetValueDictionary(this.CtorPresets);
            }

            // A temporary number is reserved only for copies and template-based entries that
            // arrived without a number, and only while the customer-number settings' "Automatisch
            // erzeugen" is chosen.
            if (this.ConfigIdP == "NeuAlsKopie" || this.ConfigIdP == "NeuVonTemplate")
            {
                if (string.IsNullOrEmpty(this.Stammdaten.Kundennummer))
                {
                    if ((bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.KundennummernAutoAsStd))
                    {
                        this.TempKdNrInitHandling();
                    }
                }
            }
        }

        /// <summary>
        /// With a window handle, the number is created asynchronously while OK and Close are
        /// blocked. Without a handle nothing can be marshalled to the window's thread, so creation
        /// is left to CheckCreateKundennummerOnSave.
        /// </summary>
        private void TempKdNrInitHandling()
        {
            if (this.IsHandleCreated)
            {
                // Blocks saving and closing until the background reservation reports back through
                // aStoreTempKdNrOK.
                this.CmdOk.Enabled = this.CmdClose.Enabled = false;
                // The result says whether this call set the lock, so only a lock taken here is
                // released afterwards.
                bool KdNrUnlock = this.Stammdaten.KundennummerLock();

                // Both outcomes re-enable OK and Close and release the number lock only if this
                // method took it. The success flag does not change the cleanup.
                Action<bool> aStoreTempKdNrOK = delegate(bool success)
                {
                    if (success)
                    {
                        this.CmdOk.Enabled = this.CmdClose.Enabled = true;
                        if (KdNrUnlock)
                        {
                            this.Stammdaten.KundennummerUnlock();
                        }
                    }
                    else
                    {
                        this.CmdOk.Enabled = this.CmdClose.Enabled = true;
                        if (KdNrUnlock)
                        {
                            this.Stammdaten.KundennummerUnlock();
                        }
                    }
                };

                // Waits on a pool thread so the window settles first; the number creation itself runs on the
                // window's thread (its boxes lay out text). aStoreTempKdNrOK is passed as the state object and arrives here as asyncExit.
                System.Threading.ThreadPool.QueueUserWorkItem((object asyncExit) =>
                {
                    // The 250 ms wait happens only while the handle still exists.
                    if (this.IsHandleCreated)
                    {
                        System.Threading.Thread.Sleep(250);
                    }

                    // A window closed during the wait leaves immediately: no number is created and
                    // no callback is posted.
                    if (this.Disposing || this.IsDisposed)
                    {
                        return;
                    }

                    bool success = false;
                    try
                    {
                        // The window's own person ID is wrapped as a typed key for the creation
                        // call.
                        this.Stammdaten.CreateTempKundennummer(new TypedTableTypedKey<TPerson,int>(this.PersonID_Eigen));
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        // Every choice of the error dialog ends the same way: no retry happens
                        // here, the number simply stays unreserved. The dialog lays out text, so it
                        // is shown on the window's thread, as the number creation is (a closed
                        // window shows none), with the failure the creation's Invoke wraps.
                        Exception failure = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        switch (this.Disposing || this.IsDisposed ? ErrorHandler.ErrorHandlingResults.SkipThis
                            : (ErrorHandler.ErrorHandlingResults)this.Invoke(new Func<ErrorHandler.ErrorHandlingResults>(() => ErrorHandler.ShowError(failure, "Kundennummer erzeugen"))))
                        {
                            case ErrorHandler.ErrorHandlingResults.TryAgain:
                                break;

                            case ErrorHandler.ErrorHandlingResults.SkipThis:
                                break;

                            default:
                                break;
                        }
                    }
                    finally
                    {
                        // Posts the completion delegate, cast back from the work-item state, to
                        // the window's thread with the result. A disposed window receives nothing.
                        if (!this.Disposing && !this.IsDisposed)
                        {
                            this.BeginInvoke((Action<bool>)asyncExit, new object[] { success });
                        }
                    }
                }, aStoreTempKdNrOK);
            }
            else
            {
                // Without a handle, the customer-number check is left to save time.
                this.Stammdaten.CheckCreateKundennummerOnSave();
            }
        }

        /// <summary>
        /// Gives the fourteen descriptive labels the shared description colour. It runs from the
        /// constructor.
        /// </summary>
        private void SetLableForeColors()
        {
            PreisgruppeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            MeineKundennummerDortLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Telefon1Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Telefon2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            MobilLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            FaxLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            EMailLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            WwwLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BriefanredeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            GruppenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BemerkungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BewertungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SuchnotizInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SuchnotizLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        /// <summary>
        /// "Grundeinstellung" leaves out the print button, and tab indices follow the button order
        /// in both cases, starting at OK.
        /// </summary>
        protected override void InitializeNavigation()
        {
            if (this.ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
                OkButtonOK.TabIndex = 0;
                OkButtonCancel.TabIndex = 1;
            }
            else
            {
                base.InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel, OkButtonPrint });
                OkButtonOK.TabIndex = 0;
                OkButtonCancel.TabIndex = 1;
                OkButtonPrint.TabIndex = 2;
            }

            // Chains tab focus across sections: the delivery-address town box and the search note
            // jump to the page navigator, the last account field jumps to the representative, and
            // its search field jumps to OK.
            this.Lieferanschrift._LieferOrt.NextTabControl = OkNavigatorControllerContent;

            this.Suchnotiz.NextTabControl = this.OkNavigatorControllerContent;

            this.Konto._MandatsrefNr.NextTabControl = Vertreter;
            this.Vertreter.Suchfeld.NextTabControl = OkButtonOK;

        }
    }
}
