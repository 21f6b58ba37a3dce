namespace IxvoTia.Wo5.Korrespondenz
{
    // .net imports
    using System;

    // winoffice imports
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.Wo5.GUITools;

    public sealed partial class SerienKorrespondenz :
        Wo5MasterDetailFiltered
    {
        private void AttachContextInfos()
        {
        }

        /// <summary>
        /// Builds the print menu of the master grid: the marked addresses get the text as letter,
        /// as e-mail or as fax. Each item carries its call type in Tag for Print_Distinct_s.
        /// </summary>
        private void CreateCMI_MasterPrint()
        {
            this.OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateMenuHeading("Markierte Adressen"));

            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateItem("als Brief drucken",
                    Local_CallType_PrintSend.Print_Main_Distinct,
                    this.CmdPrint_Execute));

            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateSeparator());

            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateItem("als EMail senden",
                    Local_CallType_PrintSend.Send_Main_DistinctAsEMail,
                    this.CmdPrint_Execute));

            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateItem("als Fax senden",
                    Local_CallType_PrintSend.Send_Main_DistinctAsFax,
                    this.CmdPrint_Execute));
        }
    }
}
