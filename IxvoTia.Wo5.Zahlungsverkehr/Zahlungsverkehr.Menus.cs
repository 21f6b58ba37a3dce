using System;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class Zahlungsverkehr : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// The payment types of the list pages, as the stored ids of TZahlungsverkehrVorgangTyp_FixedChoice
        /// (the records themselves, not their presets): each page shows the payments of one type.
        /// </summary>
        private enum ZahlungsverkehrVorgangTyp
        {
            Ueberweisung = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.Ueberweisung,
            ErsteEigenUeberweisung = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.EigenUeberweisung,
            Verrechnungsscheck = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.VerrechnungsScheck,
            Scheckeinreicher = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.Scheckeinreicher,
            Nachnahme = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.Nachnahme,
            SEPA_Ueberweisung = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.SEPAUeberweisung,
            SEPA_ErsteEigenUeberweisung = (int)TZahlungsverkehrVorgangTyp_FixedChoice.ID.SEPAEigenUeberweisung,
        }

        /// <summary>
        /// The status bar shows what this window is for until a control sends its own info.
        /// </summary>
        private void AttachContextInfos()
        {
            ContextInformation = "Verwalten Sie Ihre Zahlungsvorgänge.";
        }

        /// <summary>
        /// Builds the menu of the new button for the given page. Each item carries its CallType in
        /// Tag, which CmdNewEditRemote_FromGrid reads: a new payment from the presets of the page's
        /// payment type, or a copy of the marked payment.
        /// </summary>
        private void CreateContextMenuItems(string PageName)
        {
            OkButtonNewSplit.KitContextMenuItems.Items.Clear();

            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(PageName));
            OkButtonNewSplit.KitContextMenuItems.Items.Add(
                CMCHelper.CreateItem("neu", CallType.NewWithSettings, CmdNewEditRemote_FromGrid));
            OkButtonNewSplit.KitContextMenuItems.Items.Add(
                CMCHelper.CreateItem("als Kopie des markierten Zahlungsvorgangs", CallType.NewAsCopy, CmdNewEditRemote_FromGrid));
        }

        /// <summary>
        /// Builds the menu of the print button. The list entries carry the CallType_PrintSend that
        /// Prepare_PrintJob and HandlePrintJob accept (preview, PDF); the form entry prints the
        /// marked payment on its bank form through the payment type's print plug-in
        /// (Print_Distinct).
        /// </summary>
        private void CreateCMI_MasterPrint()
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(OkNavigatorContent.SelectedPage.Text));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                CMCHelper.CreateItem("Formular drucken", CallType_PrintSend.DefaultSenden, PrintMasterDistinct));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateSeparator());
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                CMCHelper.CreateItem("Liste drucken", CallType_PrintSend.Preview, CmdPrint_Execute));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                CMCHelper.CreateItem("Liste als PDF", CallType_PrintSend.PDF, CmdPrint_Execute));
        }
    }
}
