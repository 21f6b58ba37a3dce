/*
 * Sets up the ArtikelDiskret input window for two ConfigIdF variants, "Einzelartikel" and
 * "Freitext", and for ConfigIdP modes such as "Bearbeiten", "NeuAlsKopie", "NeuVonTemplate" and
 * "Grundeinstellung". HandleConfigIdFsOnInitialization chooses the business class, the ids and the
 * visible controls for each variant. HandleConfigIdPsOnInitialization maps the mode to a working
 * data set type and builds the working data set with that business class. ArtikelTypeID is derived
 * from both ConfigIds and drives the template filter, the type of new main rows and the check that
 * loaded data fits the window. OnLoad wires the price-group list and the VK1 bindings, then dims
 * or disables calculation controls according to user rights, while the remaining handlers format
 * the MWSt text fields and move focus when the page changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using OKDetailBusinessObjectToControlBinder = IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder;
using OKNavigator = IxvoTia.Wo5.GUITools.OKNavigator;
using OKPanel = IxvoTia.Wo5.GUITools.OKPanel;
using UserAccessRights = IxvoTia.OfficeKit.UserAccessRights;
using Wo5MaskOnlyInputWindow = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow;

namespace IxvoTia.Wo5.Artikel
{
    public sealed partial class ArtikelDiskret : Wo5MaskOnlyInputWindow
    {
        #region Ereignisproduzenten

        #region PluginWrapper.Ereignisproduzenten

        /// <summary>
        /// Runs base loading first, then wires the price events and applies styling based on
        /// rights. The price-group wiring happens only when the binding list has a data source, and
        /// that data source must be a BindingSource or the cast throws.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.CustomPluginTitle(null, EventArgs.Empty);

            // Each drop-down list is made exactly as wide as its combo box, using the width the
            // box has at load time.
            Einheit.DropDownWidth = Einheit.Width;
            this.Lagerort.DropDownWidth = this.Lagerort.Width;
            this.MWSt.DropDownWidth = MWSt.Width;
            this.MWSt1.DropDownWidth = MWSt1.Width;

            if (this.FixedSizeBindingList_PreisGruppe.DataSource != null)
            {
                ((BindingSource)this.FixedSizeBindingList_PreisGruppe.DataSource).ListChanged 
                    += this.VKDetailsToControlBinder_FilteredSource_ListChanged;
                // The gross and net VK1 bindings share one handler. That handler casts the sender
                // to DetailBinding, so only such bindings may be subscribed to it.
                this.DB_BruttoVK1.ValueObjectChanged += VK1_ValueObjectChanged;
                this.DB_NettoVK1.ValueObjectChanged += VK1_ValueObjectChanged;
                FixedSizeBindingList_PreisGruppe.SetDeleteIfEmpty(0, false);

                // Calls the list-changed handler once by hand with a Reset at index -1, so the
                // controls reflect the price groups already in the list; the subscription above
                // only catches later changes.
                this.VKDetailsToControlBinder_FilteredSource_ListChanged(this.FixedSizeBindingList_PreisGruppe
                    , new ListChangedEventArgs(ListChangedType.Reset, -1));
            }

            // Set only after the handlers are wired and the initial Reset has been processed.
            CalculationActive = true;

            // Without view rights for the GruppenAdmin scope, only the labels and the EK and EK1
            // fields are restyled; no control is disabled in this branch.
            if ( !UserAccessRights.HasUserRight( StandardScopes.GruppenAdmin, UserAccessRights.Right.Ansehen ) ) {
              BerechungsInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
              EKLbl.ForeColor            = Wo5Colors.DescriptionLableForeColor;
              EK1Lbl.ForeColor           = Wo5Colors.DescriptionLableForeColor;

              GUIHelpers.SetInputControlInfoStyle(
                                EK,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );
              GUIHelpers.SetInputControlInfoStyle(
                                EK1,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );
            }

            // Without view rights for the Kalkulation scope, the calculation fields are restyled
            // and the buttons and the price-group editor are disabled. EK1 and EK1Lbl are also
            // styled in the GruppenAdmin branch, so a user who lacks both rights gets that styling
            // applied twice.
            if ( !UserAccessRights.HasUserRight( StandardScopes.Kalkulation, UserAccessRights.Right.Ansehen ) ) {

              KalkulationInfoLbl.ForeColor                  = Wo5Colors.DescriptionLableForeColor;
              EK1Lbl.ForeColor                              = Wo5Colors.DescriptionLableForeColor;
              MWSt1Lbl.ForeColor                            = Wo5Colors.DescriptionLableForeColor;
              FesterAufschlagLbl.ForeColor                  = Wo5Colors.DescriptionLableForeColor;
              FesterAufschlagInfoLbl.ForeColor              = Wo5Colors.DescriptionLableForeColor;
              KalkulationLbl.ForeColor                      = Wo5Colors.DescriptionLableForeColor;
              DecimalplacesLbl.ForeColor                    = Wo5Colors.DescriptionLableForeColor;

              GUIHelpers.SetInputControlInfoStyle(
                                EK1,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );

              GUIHelpers.SetInputControlInfoStyle(
                                MWSt1,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );

              GUIHelpers.SetInputControlInfoStyle(
                                Marge,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );

              GUIHelpers.SetInputControlInfoStyle(
                                this.DGVKalkulation,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );

              GUIHelpers.SetInputControlInfoStyle(
                                Decimalplaces,
                                Wo5Colors.InfoBackColor,
                                Wo5Colors.InfoForeColor
                              );

              // The buttons that compute or create prices and the price-group editor are turned
              // off only here; lacking GruppenAdmin rights alone leaves them enabled.
              this.BtnPreiseBerechnen           .Enabled    = false;
              this.BtnAlleErzeugen              .Enabled    = false;
              this.BtnVorhandeneErzeugen        .Enabled    = false;
              this.BtnStandardPreisStufenEinlesen  .Enabled = false;
              this.PreisGruppenEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Prüft, ob bei der Eingabe von Preisen ein leerer String als Eingabe erfolgte.
        /// Dann muss daraus 0 werden, sonst funktioniert der DetailsToControlPriceVKBinder nicht korrekt.
        /// </summary>
        private void VK1_ValueObjectChanged(object sender, EventArgs e)
            {
            // Skips the conversion while the data set is being refreshed, so values loaded from
            // the data are not rewritten.
            if ( RefreshingDataSet )
                {
                return;
                }

            // The sender is expected to be the DetailBinding itself, not a control; any other
            // sender makes this cast throw InvalidCastException.
            OKDetailBusinessObjectToControlBinder.DetailBinding controlToMember = (OKDetailBusinessObjectToControlBinder.DetailBinding)sender;
            // Only an exactly empty string is replaced; null, whitespace or other text passes
            // unchanged. The replacement is the double 0.0, so if assigning ValueObject raises
            // this event again, the second pass finds no empty string and stops.
            if ( object.Equals( controlToMember.ValueObject, string.Empty ) )
                {
                controlToMember.ValueObject = 0.0d;
                }
            }
        /// <summary>
        /// Gives every description label on the main, calculation and supplier pages the common
        /// label color and makes CalculateWeiterPreise royal blue. It also fills the fixed-markup
        /// hint with the currency short name and attaches the click handler of
        /// CalculateWeiterPreise.
        /// </summary>
        private void SetLableForeColors()
        {
            // Hauptmaske
            this.ArtikelnummerLbl      .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.BezeichnungLbl        .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EinheitLbl            .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.MWStLbl               .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.MWStWert              .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.BestandFreiLbl        .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.LagerortLbl           .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EKLbl                 .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.NettoLbl              .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.BruttoLbl             .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.VK1Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.VK2Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.VK3Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.VK4Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.VK5Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.CalculateWeiterPreise.ForeColor = System.Drawing.Color.RoyalBlue;
            this.MatchcodeLbl          .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EANCodeLbl            .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EANCodePruefzifferLbl .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EANCodeErgebnisLbl    .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EANCodeStellenInfoLbl .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EANCodePlusLbl        .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.FesterAufschlagInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.GewichtLbl            .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.BreiteLbl             .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.HoeheLbl              .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.TiefeLbl              .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.GruppenLbl            .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.EK1Lbl                .ForeColor = Wo5Colors.DescriptionLableForeColor;

            this.BerechungsInfoLbl     .ForeColor = Wo5Colors.DescriptionLableForeColor;
            
            // Kalkulationsseite
            this.KalkulationInfoLbl    .ForeColor = Wo5Colors.DescriptionLableForeColor;

            this.MWSt1Lbl              .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.MWStWert1             .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.FesterAufschlagLbl    .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.KalkulationLbl        .ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.DecimalplacesLbl      .ForeColor = Wo5Colors.DescriptionLableForeColor;
            // Liefernatenseite
            this.ArtikelnummerBeiLieferantLbl.ForeColor
             = Wo5Colors.DescriptionLableForeColor;

            // The currency short name is read from the global settings and cast to string. A null
            // setting yields "in  (kann leer bleiben)" with an empty gap, while a non-string value
            // makes the cast throw.
            this.FesterAufschlagInfoLbl.Text = "in " + (string)PersistedGlobalSettings
                                                .Settings[SettingsManager.GlobalSetting.GSTD_WaehrungKurzBez]
                                                + " (kann leer bleiben)";
            // Each call adds one more Click subscription; the handler only switches to the
            // price-calculation page.
            this.CalculateWeiterPreise.Click += new EventHandler( CalculateWeiterPreise_Click );
        }

        /// <summary>
        /// Anpassung des alten Mechanismus auf die neuen ConfigIds
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            // Base initialization runs first. BC_Type below must already hold the business class;
            // HandleConfigIdFsOnInitialization is where it is set for Einzelartikel and Freitext.
            base.HandleConfigIdPsOnInitialization();

            Wo5MaskOnlyInputWindow.WorkingDataSetType dataSetType; 

            // Maps the ConfigIdP text to the kind of working data set: a copy, a template, the
            // real record, or the template setup for "Grundeinstellung".
            switch (base.ConfigIdP)
            {
                case "NeuAlsKopie":
                    dataSetType = Wo5MaskOnlyInputWindow.WorkingDataSetType.Copy;
                    break;
                case "NeuVonTemplate":
                    dataSetType = Wo5MaskOnlyInputWindow.WorkingDataSetType.Template;
                    break;
                case "Bearbeiten":
                    dataSetType = Wo5MaskOnlyInputWindow.WorkingDataSetType.Real;
                    break;
                case "Grundeinstellung":
                    dataSetType = Wo5MaskOnlyInputWindow.WorkingDataSetType.TemplateSetup;
                    break;
                // "VonSichSelbst" is rejected outright with an InvalidOperationException instead
                // of falling through to the default.
                case "VonSichSelbst":
                    throw new InvalidOperationException(
                        "ConfigIdPraefix.VonSichSelbst ist nicht implementiert!");
                // Any other or unset ConfigIdP falls back to the enum's default value, which is
                // the member with value 0.
                default:
                    dataSetType = default(Wo5MaskOnlyInputWindow.WorkingDataSetType);
                    break;
            }
            
            // The format uses the first, second and sixth format arguments; the others are left
            // out of the id.
            this.BLidFormat = "{0}.{1}.{5}";
            
            // CtorID, the chosen data set type, the business class in BC_Type and lateBinder1 go
            // into the business logic for TArtikel, whose data set becomes the window's working
            // data.
            this.WorkingDataSet = CreatedBusinessLogic<TArtikel>(
                CtorID, dataSetType, this.BC_Type, lateBinder1);

            // A data set built from a template gets the article type written into the first row of
            // its first table, in the column named by the type table's primary key, so that table
            // must have at least one row. ConfigIdP is "NeuVonTemplate" here, so ArtikelTypeID
            // returns the plain Artikel or Freitext member, not a _Template member.
            if (dataSetType == Wo5MaskOnlyInputWindow.WorkingDataSetType.Template)
            {
                this.WorkingDataSet.Tables[0].Rows[0][new TArtikelTyp_FixedChoice().PrimaryKey]
                    = ArtikelTypeID;
            }
        }

        /// <summary>
        /// Anpassung des alten Mechanismus auf die neuen ConfigIds
        /// </summary>
        protected override void HandleConfigIdFsOnInitialization()
        {
            // Base handling runs first. Unknown ConfigIdF values change nothing here, so BC_Type
            // and the ids keep whatever they held before.
            base.HandleConfigIdFsOnInitialization();

            switch (base.ConfigIdF)
            {
                // Einzelartikel keeps every page and control and only sets its business class, its
                // ids and the supplier caption.
                case "Einzelartikel":
                    // - - - BusinessLogic - - -
                    this.CostumBLId = "Artikel";
                    this.UriConfigID = "Artikel";
                    this.BC_Type = typeof (ArtikelDiskret.ArtikelBusinessClass);

                    this.Lieferant.InfoInfo.Text = @"Lieferant:";
                    break;
                case "Freitext":
                    // Freitext has no tab pages menu and loses the price-calculation page.
                    // Everything tied to prices, tax, storage location, EAN code, weight and size
                    // is hidden below.
                    this.CreateTabPagesMenu = false;
                    // - - - BusinessLogic - - -
                    this.CostumBLId = "Freitext";
                    this.UriConfigID = "Freitext";
                    this.BC_Type = typeof (ArtikelDiskret.FreitextBusinessClass);

                    // Seite für die Kalulation löschen
                    this.OkNavigatorContent.Pages.Remove(PagePreiskalkulation);

                    this.Einheit               .Visible = false;
                    this.EinheitLbl            .Visible = false;
                    this.MWSt                  .Visible = false;
                    this.MWStLbl               .Visible = false;
                    this.Lagerort              .Visible = false;
                    this.LagerortLbl           .Visible = false;
                    this.EK                    .Visible = false;
                    this.EKLbl                 .Visible = false;
                    this.BerechungsInfoLbl     .Visible = false;
                    this.NettoLbl              .Visible = false;
                    this.BruttoLbl             .Visible = false;
                    this.BE_Preis              .Visible = false;
                    this.VK1Lbl                .Visible = false;
                    this.VK2Lbl                .Visible = false;
                    this.VK3Lbl                .Visible = false;
                    this.VK4Lbl                .Visible = false;
                    this.VK5Lbl                .Visible = false;
                    this.NettoVK1              .Visible = false;
                    this.NettoVK2              .Visible = false;
                    this.NettoVK3              .Visible = false;
                    this.NettoVK4              .Visible = false;
                    this.NettoVK5              .Visible = false;
                    this.BruttoVK1             .Visible = false;
                    this.BruttoVK2             .Visible = false;
                    this.BruttoVK3             .Visible = false;
                    this.BruttoVK4             .Visible = false;
                    this.BruttoVK5             .Visible = false;
                    // CalculateWeiterPreise is hidden as well, because its click selects the page
                    // removed above.
                    this.CalculateWeiterPreise .Visible = false;
                    this.MatchcodeLbl          .Visible = false;
                    this.Matchcode             .Visible = false;
                    this.EANCodeLbl            .Visible = false;
                    this.EANCode               .Visible = false;
                    this.EANCodeStellenInfoLbl .Visible = false;
                    this.EANCodePlusLbl        .Visible = false;
                    this.EANCodePruefzifferLbl .Visible = false;
                    this.EANCodePruefziffer    .Visible = false;
                    this.GewichtLbl            .Visible = false;
                    this.Gewicht               .Visible = false;
                    this.BreiteLbl             .Visible = false;
                    this.Breite                .Visible = false;
                    this.HoeheLbl              .Visible = false;
                    this.Hoehe                 .Visible = false;
                    this.TiefeLbl              .Visible = false;
                    this.Tiefe                 .Visible = false;

                    // The article-number field stays in place under a new caption, and the group
                    // caption is reworded to match.
                    this.ArtikelnummerLbl.Text = @"Freitextnummer:";
                    this.GruppenLbl.Text = @"Freitext gehört zu den folgenden Gruppen:";
                    break;
            }
        }

        /// <summary>
        /// Besonderheiten für Grundeinstellungen
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType) 
        {
            // Builds the condition TableType.ArtikelTyp_FixedChoiceID = literal. Under
            // "Grundeinstellung", ArtikelTypeID already returns a _Template member and 0 is added.
            // In every other mode it returns Artikel or Freitext and 1 is added, so the filter
            // matches the type ID one above that member; GetNewMainRow uses the same formula.
            return new EQUAL<int>
                (
                    Left: new FULLYQUALIFIEDFIELD<int>(TableType.Name, ArtikelTyp_FixedChoiceID),
                    Right: new LITERAL<int>(this.ArtikelTypeID + ((base.ConfigIdP == "Grundeinstellung") ? 0 : 1))
                );
        }

        protected override DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            // Loads through the base method, then rejects data whose article type does not fit the
            // current ConfigIds.
            DataSet result = base.GetDataSet(Condition);

            TArtikelTyp_FixedChoice artikelTypTable = new TArtikelTyp_FixedChoice();

            // An empty main table is returned without any type check.
            if (result.Tables[0].Rows.Count == 0)
            {
                return result; 
            }

            bool isPermittedArtikelTyp = false;
            #region Prüfung, ob Artikeltyp aus DatenSatz und ConfigId kompatibel sind
            // Searches the type table's child relations for the one whose child is the main table.
            // If the set has no such relation, the flag stays false and the method throws below.
            foreach(DataRelation dr in result.Tables[artikelTypTable.Name].ChildRelations)
            {
                // Only the first row of the main table is checked, and its type column must hold a
                // non-null int. Integer division groups the IDs in pairs: with IDs 3 and 4,
                // (3+1)/2 = 2 and (4+1)/2 = 2 match, while 4 and 5 give 2 and 3 and are rejected.
                if(dr.ChildTable == result.Tables[0])
                {
                    // hier liegt ein Trick zugrunde! Der Artikeltyp entspricht dem aus der DB geladenen!
                    int dbArtikelType = (int)dr.ChildTable.Rows[0][artikelTypTable.PrimaryKey];
                    // Die beiden Artikeltypen Grundeinstellung und Vorgabe sind in der Datenbank
                    // benachbart. Um in dem Fall das richtige zu finden,
                    // genügt es deshalb bei der Division mit durch 2 zu teilen und den Rest außer acht zu lassen.
                    isPermittedArtikelTyp
                        = (dbArtikelType + 1) / 2 == (this.ArtikelTypeID + 1) / 2;
                    break;
                }
            }

            // On a type mismatch or a missing relation, the exception propagates to the caller
            // instead of the data set being returned.
            if (!isPermittedArtikelTyp)
            {
                throw new InvalidOperationException(
                    "ConfigID und DatenSatz widersprechen sich im Artikeltyp!");
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Besonderheiten für Grundeinstellungen
        /// </summary>
        protected override DataRow GetNewMainRow(DataTable MainTable)
        {
            // The base creates the row, and its type column is then set to the value the template
            // condition filters on, for example the ID one above Artikel outside
            // "Grundeinstellung".
            DataRow newRow = base.GetNewMainRow(MainTable);
            newRow.SetField<int>(ArtikelTyp_FixedChoiceID,
                    this.ArtikelTypeID + ((base.ConfigIdP == "Grundeinstellung") ? 0 : 1));
            return newRow;
        }

        /// <summary>
        /// Anlegen neuer KindDatenSaetze in alle KindTabellen fuer die Mainmaske. Wird aufgerufen, wenn eine
        /// neue Zeile in der MainTable zum fuellen angelegt wurde.
        /// Hier muss allerdings nichts mehr weiter nachgetragen werden, wenn man es die Artikeltypabhängigke 
        /// Prozedur über die ID sicherstellt.
        /// </summary>
        protected override void MakeTemplateChildTables(DataTable Table)
        {
            base.MakeTemplateChildTables(Table);
        }

        /// <summary>
        /// Derived only from the two ConfigIds: ConfigIdF picks Artikel or Freitext, and ConfigIdP
        /// "Grundeinstellung" picks the _Template member. Any other ConfigIdF throws, so the
        /// template filter, the type check, new main rows and template setup all fail for such
        /// windows.
        /// </summary>
        private int ArtikelTypeID
        {
            get
            {
                switch (base.ConfigIdF)
                {
                    case "Einzelartikel":
                        return (base.ConfigIdP == "Grundeinstellung") ? (int)TArtikelTyp_FixedChoice.ID.Artikel_Template : (int)TArtikelTyp_FixedChoice.ID.Artikel;
                    case "Freitext":
                        return (base.ConfigIdP == "Grundeinstellung") ? (int)TArtikelTyp_FixedChoice.ID.Freitext_Template : (int)TArtikelTyp_FixedChoice.ID.Freitext;
                    default:
                        throw new InvalidOperationException("Dieser Artikeltyp wird nicht unterstützt!");
                }
            }
        }

        /// <summary>
        /// Diese Objekte navigieren das FensterObjekt
        /// </summary>
        protected override void InitializeNavigation()
        {
            // Both modes wire the same button bar with the OK and Cancel buttons; OK comes first
            // in the tab order and Cancel second.
            if (base.ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(this.OkPanelButtonBar, this.OkButtonOK, this.OkButtonCancel);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                }
            else
            {
                base.InitializeNavigation(this.OkPanelButtonBar, this.OkButtonOK, this.OkButtonCancel);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
            }
        }

        protected override void InitializeOkHeaderGroupForMaskNavigation()
        {
            
            // The header groups for index 0 are registered for every variant.
            OKHeaderGroupForMask[] HGrpForMask0 = 
                { this.HGrpHauptdaten, this.HGrpZusaetze };
            base.InitializeOkHeaderGroupForMaskNavigation(HGrpForMask0, 0);

            // The calculation and supplier header groups for index 1 are registered only for
            // Einzelartikel; Freitext, whose calculation page is removed, registers none.
            if (this.ConfigIdF == "Einzelartikel")
            {
                OKHeaderGroupForMask[] HGrpForMask1 =
                    { this.HGrpKalkulation, this.HGrpLieferant };
                base.InitializeOkHeaderGroupForMaskNavigation(HGrpForMask1, 1);
            }
        }

        #region Eine ComboBox für Mehrwertsteuer steht nicht im Datenset.
        // Versuch einer Lösung

        private void MWStWert_TextChanged(object sender, EventArgs e)
        {
            decimal prozent;
            // Parsing uses the current culture. Text that does not parse is left untouched, while
            // the NeuBerechnen call below runs in both cases.
            if (Decimal.TryParse(this.MWStWert.Text, out prozent))
            {
                // Rewrites the rate using the decimal-places setting as a numeric format string.
                // Assigning Text this way can raise TextChanged again, and that second pass ends
                // once the formatted text no longer changes.
                this.MWStWert.Text = prozent.ToString(
                    (string)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.GNUM_Decimalplaces]);
            }
            // Every text change of MWStWert, including the one caused by
            // MWSt_SelectionChangeCommitted, passes "MWSt" to NeuBerechnen.
            this.NeuBerechnen("MWSt");
        }

        /// <summary>
        /// Both fields first receive the plain ToString() output of GetMWSt; formatting to the
        /// configured decimal places is left to their TextChanged handlers.
        /// </summary>
        private void MWSt_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // the rate the user chose (in either list), shown in MWStWert (whose change recalculates the prices) and MWStWert1
            this.MWStWert.Text = this.MWStWert1.Text = this.GetMWSt().ToString();
        }

        /// <summary>
        /// Formats the same way as MWStWert_TextChanged, but a change in this field does not call
        /// NeuBerechnen.
        /// </summary>
        private void MWStWert1_TextChanged(object sender, EventArgs e)
        {
            decimal prozent;
            if (Decimal.TryParse(this.MWStWert1.Text, out prozent))
            {
                this.MWStWert1.Text = prozent.ToString(
                    (string) PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.GNUM_Decimalplaces]);
            }
        }

        #endregion Eine ComboBox für Mehrwertsteuer steht nicht im Datenset.

        /// <summary>
        /// Attached in SetLableForeColors; switches the navigator to the price-calculation page.
        /// </summary>
        private void CalculateWeiterPreise_Click(object sender, EventArgs e)
        {
            this.OkNavigatorContent.SelectedPage = PagePreiskalkulation;
        }

        /// <summary>
        /// The sender is cast to OKNavigator, and the name of its selected page decides which field
        /// receives focus; a null SelectedPage would throw here.
        /// </summary>
        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            OKNavigator navigator = ((OKNavigator)sender);
            string SelectedPageName = navigator.SelectedPage.Name;

            this.FocusFirstNeededControl(SelectedPageName);
        }

        /// <summary>
        /// Only the general page and the calculation-and-supplier page move focus; any other page
        /// name leaves focus where it is.
        /// </summary>
        private void FocusFirstNeededControl(string PageName) 
            {
            switch ( PageName ) {
              case PageName_PageAllgemein:
              // CanFocus is false for hidden or disabled fields, so those are skipped. The field
              // is passed through TabControlTranslator, and whatever control it returns gets the
              // focus.
              if ( Artikelnummer.CanFocus )
                  {
                Control control = GUIHelpers.TabControlTranslator( Artikelnummer );
                control.Focus();
                }

              break;
              case PageName_PageKalkulationUndLieferant:
              if ( EK1.CanFocus )
                  {
                Control control =
                  GUIHelpers.TabControlTranslator( EK1 );
                control.Focus();
                }

              break;
              }
            }
        #endregion PluginWrapper.Ereignisproduzenten

        #endregion Ereignisproduzenten
    
      }
}
