/*
 * Prepares a payment-transaction input mask from two configuration keys: the prefix (ConfigIdP)
 * selects the working data set type, which controls are visible and whether the info styling is
 * applied, and ConfigIdF names the transaction kind. HandleConfigIdPsOnInitialization creates
 * WorkingDataSet. OnLoad fills the own-account box and, when a record is edited or copied, imports
 * the recipient's extra data. OnShown, which WinForms raises after Load, then subscribes the
 * kind-specific controls to SetIsDirty and resets IsDirty.
 */
using System;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using System.Windows.Forms;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
  public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
  {
    protected override void OnShown(EventArgs e)
    {
      // The print, PDF, e-mail and fax prefixes only output the record, so they skip focusing and
      // dirty tracking; every other prefix takes the default branch.
      switch (this.ConfigIdP)
      {
        case ConfigIdPraefix.Print:
        case ConfigIdPraefix.PrintAsPDF:
        case ConfigIdPraefix.SendAsEMail:
        case ConfigIdPraefix.SendAsFax:
          // Hier darf nichts passieren.
          break;
        default:
          FocusFirstNeededControl(string.Empty);

          // Handlers are attached here rather than in OnLoad, so the values written while loading
          // come before this wiring and the reset below.
          this.Kunde.SearchSuccessful += new EventHandler(Kunde_SearchSuccessful);
          this.EigenesKonto.SelectedIndexChanged += new EventHandler(SetIsDirty);
          this.Datum.TextChanged += new EventHandler(SetIsDirty);
          // Picks the recipient fields to watch by kind: IBAN/BIC for SEPA transfers, bank code,
          // bank and account number for classic transfers, the delivery-address fields for own
          // transfers, cheques and cash on delivery, and only Valuta for cheque depositors; an
          // unlisted kind wires none of these.
          switch (this.ConfigIdF)
          {
            case "SEPA-Überweisung":
              this.Kunde.PersonIDChanged += new EventHandler(SetIsDirty);
              this.Kunde._IBAN.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._BIC.TextChanged += new EventHandler(SetIsDirty);
              break;
            case "Überweisung":
              this.Kunde.PersonIDChanged += new EventHandler(SetIsDirty);
              this.Kunde._BLZ.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._Bank.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._Kontonummer.TextChanged += new EventHandler(SetIsDirty);
              break;
            case "SEPA-Eigenüberweisung":
            case "Eigenüberweisung":
            case "Verrechnungsscheck":
            case "Nachnahme":
              this.Kunde.PersonIDChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferAnrede.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferTitel.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferVorname.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferNachname.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferFirma.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferZusatz1.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferZusatz2.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferStrasse.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferLand.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferPLZ.TextChanged += new EventHandler(SetIsDirty);
              this.Kunde._LieferOrt.TextChanged += new EventHandler(SetIsDirty);
              break;
            case "Scheckeinreicher":
              this.Valuta.TextChanged += new EventHandler(SetIsDirty);
              break;
          }

          // Purpose and amount fields are wired separately: the cheque kinds track the purpose
          // grid's dirty state, the transfer kinds track both purpose lines and the amount, and
          // cash on delivery also tracks its own amount and remark.
          switch (this.ConfigIdF)
          {
            case "Verrechnungsscheck":
            case "Scheckeinreicher":
              this.DGVVZweck.CurrentCellDirtyStateChanged += new EventHandler(SetIsDirty);
              break;
            case "SEPA-Überweisung":
            case "SEPA-Eigenüberweisung":
            case "Überweisung":
            case "Eigenüberweisung":
              this.VZweck1.TextChanged += new EventHandler(SetIsDirty);
              this.VZweck2.TextChanged += new EventHandler(SetIsDirty);
              this.Betrag.TextChanged += new EventHandler(SetIsDirty);
              break;
            case "Nachnahme":
              this.VZweck1.TextChanged += new EventHandler(SetIsDirty);
              this.VZweck2.TextChanged += new EventHandler(SetIsDirty);
              this.Betrag.TextChanged += new EventHandler(SetIsDirty);
              this.NNBetrag.TextChanged += new EventHandler(SetIsDirty);
              this.Bemerkung.TextChanged += new EventHandler(SetIsDirty);
              break;
          }

          // Clears any flag set while the handlers were attached, so the mask starts clean once it
          // is shown.
          this.IsDirty = false;

          // Ab sofort wird bei verknüfen Personendatensätzen die Anzeigetabelle nicht mehr verändert, sondern es 
          // wird explizit die Bearbeitung und das erstellen von Personeneigenen und fremden Daten verhindert!
          if (this.configIdP=="Bearbeiten" && this.Kunde.PersonID<1)
          {
            // Free entry of person data is allowed only in edit mode with no linked person
            // (PersonID below 1, e.g. 0).
            this.Kunde.ManualInput = true;
          }
          else
          {
            // A linked person, or any prefix other than edit, locks the person fields against
            // manual input.
            this.Kunde.ManualInput = false;
          }

          if (this.configIdP != "Bearbeiten")
          {
            // Creating or editing a person from this mask is possible only in edit mode.
            this.CmdNewPerson.Enabled = false;
            this.CmdEditPerson.Enabled = false;
          }
          break;
      }


      // Called last, so anything reacting to Shown finds the handlers attached and IsDirty false.
      base.OnShown(e);
    }
    protected override void OnLoad(EventArgs e)
    {
      // The base load runs first, before this form fills its own controls.
      base.OnLoad(e);

      // Verwaltet die hinterlegten Werte des eigenen Kontos in der kombobox "EigenesKonto
      this.FillEigenesKonto();

      switch (this.configIdP)
      {
        case ConfigIdPraefix.Bearbeiten:
        case ConfigIdPraefix.NeuAlsKopie:
          // Cheque deposits take no foreign person extras; the other kinds import them and the
          // recipient's own data only when an existing record is edited or copied.
          if (this.ConfigIdF != "Scheckeinreicher")
          {
            // Takes the foreign-person table from PersonEigenFremd and hands it to the customer
            // control before ImportRecipient fills the recipient data.
            this.Kunde.ImportFremdZusaetze(this.PersonEigenFremd.GetPersonFremdRow().Table);
            this.ImportRecipient();
          }
          break;
        case ConfigIdPraefix.Grundeinstellung:
          // In default settings the own-data group is hidden.
          this.HGrpEigeneDaten.Visible = false;
          break;
      }
    }

    protected override void HandleConfigIdPsOnInitialization()
    {
      base.HandleConfigIdPsOnInitialization();

      // Starts from the enum's default value; a prefix not listed below keeps it and leaves
      // handlePrint false.
      WorkingDataSetType workingType = new WorkingDataSetType();

      // Set for the data-entry prefixes only, so the info styling is skipped for the pure output
      // prefixes.
      bool handlePrint = false;
      switch (this.ConfigIdP)
      {
        case ConfigIdPraefix.NeuAlsKopie:
          workingType = WorkingDataSetType.Copy;
          handlePrint = true;
          break;
        case ConfigIdPraefix.NeuVonTemplate:
          workingType = WorkingDataSetType.Template;
          handlePrint = true;
          break;
        case ConfigIdPraefix.Print:
        case ConfigIdPraefix.PrintAsPDF:
        case ConfigIdPraefix.SendAsEMail:
        case ConfigIdPraefix.SendAsFax:
          workingType = WorkingDataSetType.Real;
          break;
        case ConfigIdPraefix.Bearbeiten:
          workingType = WorkingDataSetType.Real;
          handlePrint = true;
          break;
        case ConfigIdPraefix.Grundeinstellung:
          workingType = WorkingDataSetType.TemplateSetup;
          handlePrint = true;
          // Dieses Control wird nur bei der Grundeinstellung, also wenn ein Benutzer
          // standardmäßig Werte eingibt, benötigt. Deshalb können alle anderen Werte hier
          // verborgen werden. Sichtbar wird nur CmdBtnClearPerson
          this.BtnSpcEditPerson.Visible = false;
          // Only the clear-person slot stays visible, because default settings store preset values
          // rather than a concrete person.
          this.BtnSpcNewPerson.Visible = false;
          this.BtnSpcClearPerson.Visible = true;
          this.CmdClearPerson.Enabled = true;
          // This handler is subscribed only in default-settings mode.
          this.CmdClearPerson.Execute += new EventHandler(CmdClearPerson_Execute);
          break;
        case ConfigIdPraefix.VonSichSelbst:
          // A self-invoked mask is rejected here, before any working data set is created.
          throw new InvalidOperationException("ConfigIdPraefix.VonSichSelbst ist nicht implementiert!");
      }

      if (handlePrint)
      {
        InitializeInfoControls();
      }

      // von "KIT.SEPAUeberweisung" auf "KIT.SEPAUeberweisung.<configIdF>" geändert, aber muss
      // so bleiben falls der Plugin NULL ist, da mit dem File PluginInfo09029.xml verknüpft.
      if (PluginInit != null)
      { BLidFormat = "{0}.{1}.{5}"; }
      else
      { BLidFormat = "KIT.ZahlungsVorgangDiskret.{5}"; }

      // Builds the typed working data set for the chosen mode, using CtorID, BC_Type and
      // lateBinder1; the BLidFormat set just above depends on whether PluginInit is present.
      this.WorkingDataSet = this.CreatedBusinessLogic<TZahlungsverkehrVorgang>(
        CtorID,
        workingType,
        BC_Type,
        this.lateBinder1);

      if (workingType == WorkingDataSetType.Template)
      {
        // For a new entry from a template, writes ZahlungsverkehrVorgangTypeID into the
        // transaction-type key column of the first row of the first table, so this requires that
        // row to exist.
        this.WorkingDataSet.Tables[0].Rows[0][new TZahlungsverkehrVorgangTyp_FixedChoice().PrimaryKey] = ZahlungsverkehrVorgangTypeID;
      }
    }

    /// <summary>
    /// Gives the nine display fields the shared info colours; it runs only when handlePrint was
    /// set.
    /// </summary>
    private void InitializeInfoControls()
    {
      GUIHelpers.SetInputControlInfoStyle(this.EKontoInhaber, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.ENachName, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.EBLZ, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.EBank, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.EIBAN, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.EBIC, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.EKontonummer, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.Scheckbetrag, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
      GUIHelpers.SetInputControlInfoStyle(this.Stueck, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
    }
  }
}
