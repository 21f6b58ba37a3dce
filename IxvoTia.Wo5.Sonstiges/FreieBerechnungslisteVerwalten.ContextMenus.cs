using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Sonstiges
{
	public sealed partial class FreieBerechnungslisteVerwalten : Wo5MasterDetailFiltered
	{
		/// <summary>
		/// The status bar shows what this window is for until a control sends its own info.
		/// </summary>
		private void AttachContextInfos()
		{
			ContextInformation = "Verwalten Sie Ihre freien Berechnungslisten.";
		}

		/// <summary>
		/// Builds the menu of the new button for the given page. Each item carries its CallType in
		/// Tag, which CmdNewEditRemote_FromGrid reads: a new list from the standard settings, or a
		/// copy of the selected list.
		/// </summary>
		private void CreateContextMenuItems(string PageName)
		{
			OkButtonNewSplit.KitContextMenuItems.Items.Clear();

			OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(PageName));
			OkButtonNewSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("neue freie Berechnungsliste", CallType.NewWithSettings, CmdNewEditRemote_FromGrid));
			OkButtonNewSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("als Kopie der markierten Liste", CallType.NewAsCopy, CmdNewEditRemote_FromGrid));
		}

		/// <summary>
		/// Builds the menu of the print button. Each item carries the CallType_PrintSend that
		/// Prepare_PrintJob and HandlePrintJob accept (print, preview, e-mail).
		/// </summary>
		private void CreateCMI_MasterPrint()
		{
			OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

			OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_FBListe_Standard));
			OkButtonPrintSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("drucken", CallType_PrintSend.Print, CmdPrint_Execute));
			OkButtonPrintSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("Vorschau", CallType_PrintSend.Preview, CmdPrint_Execute));
			OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateSeparator());
			OkButtonPrintSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("als EMail senden", CallType_PrintSend.Mail, CmdPrint_Execute));
		}
	}
}
