/*
 * Builds the dunning menus for the open-items screen and sends every menu choice to one handler.
 * Both builders read the dunning stage of the grid's current row, using -1 when no data or no row
 * is available. They mark the entry for the next stage with a check icon: no stage or -1 marks the
 * payment reminder, a reminder marks the first dunning letter, the first marks the second, and the
 * second or any higher value marks the third. CreateCMIDetail_Mahnen fills either the grid's menu
 * or the detail menu with print, PDF and e-mail entries, behind a user-right check.
 * CreateCMI_Mahnen fills the split button's menu with print entries only, and it is rebuilt each
 * time that button gets focus.
 */
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.Wo5.GUITools;
using System.Drawing.Imaging;

namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class OffenePostenVerwaltung : OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered
    {
        /// <summary>
        /// MainCall picks the target: true fills the grid's own context menu, false fills and opens
        /// the detail context menu. Entries are first collected in a separate
        /// KryptonContextMenuItems and moved into the target at the end.
        /// </summary>
        void CreateCMIDetail_Mahnen(bool MainCall)
        {
            // Only the target menu is cleared, so repeated calls replace the entries instead of
            // adding them again.
            if (MainCall) DGVMainOffenePosten.KitContextMenuItems.Items.Clear(); else ContextMenuDetail.Items.Clear();
            var menuItems = new OfficeKit.Krypton.Toolkit.KryptonContextMenuItems();
            // -1 means no stage could be read. It is treated the same as KeinMahnVorgang, so with
            // no row the payment reminder is the marked entry.
            int currentMahnstufe = -1;
            // Without this right the menu gets only a notice heading and no dunning entries.
            if (OfficeKit.UserAccessRights.HasUserRight(OfficeKit.UserAccessRights.StandardScopes.Account, OfficeKit.UserAccessRights.Right.AccountingBookingProceedingsTotalDocumentPreview))
            {
                menuItems.Items.Add(CMCHelper.CreateMenuHeading("Neuer Mahnvorgang (für ausgewählte Rechnung)"));
                // The stage is read only when the grid's BindingSource holds data and a current
                // row exists. Otherwise currentMahnstufe stays -1.
                if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainOffenePosten.DataSource))
                {
                    var selectedRow = DGVMainOffenePosten.CurrentRow;
                    if (selectedRow != null)
                    {
                        // The cell value is cast straight to int. This stage number drives which
                        // of the four groups below gets the check icon.
                        currentMahnstufe = (int)selectedRow.Cells[FieldName_Mahnstufe_FixedChoiceID].Value;
                    }
                }
                // Each group has print, PDF and e-mail entries for one stage. The branches differ
                // only in that the print entry of the suggested group carries Check_16. Each entry
                // gets its own call-type value, and all entries share the Mahnen handler.
                if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.KeinMahnVorgang || currentMahnstufe == -1)
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung drucken", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung als PDF speichern", Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung als EMail senden", Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsEMail, Mahnen));
                }
                else
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung drucken", Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung als PDF speichern", Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung als EMail senden", Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsEMail, Mahnen));
                }
                menuItems.Items.Add(CMCHelper.CreateSeparator());

                // For example, when the row's stage is Zahlungserinnerung, only "1.te Mahnung
                // drucken" gets the icon, and every other group is added without it.
                if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung)
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung drucken", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.ErsteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.ErsteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung als EMail senden", Local_CallType_OffenePostenMahnen.ErsteMahnung_AsEMail, Mahnen));
                }
                else
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung drucken", Local_CallType_OffenePostenMahnen.ErsteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.ErsteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung als EMail senden", Local_CallType_OffenePostenMahnen.ErsteMahnung_AsEMail, Mahnen));
                }
                menuItems.Items.Add(CMCHelper.CreateSeparator());
                
                // When the row's stage is ErsteMahnung, the second dunning letter is marked.
                if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung)
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung drucken", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung als EMail senden", Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsEMail, Mahnen));
                }
                else
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung drucken", Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung als EMail senden", Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsEMail, Mahnen));
                }
                menuItems.Items.Add(CMCHelper.CreateSeparator());

                // This uses >= rather than ==, so the third letter stays marked for ZweiteMahnung
                // and for any stage value above it.
                if (currentMahnstufe >= (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung)
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung drucken", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.DritteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.DritteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung als EMail", Local_CallType_OffenePostenMahnen.DritteMahnung_AsEMail, Mahnen));
                }
                else
                {
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung drucken", Local_CallType_OffenePostenMahnen.DritteMahnung_Print, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung als PDF speichern", Local_CallType_OffenePostenMahnen.DritteMahnung_AsPDF, Mahnen));
                    menuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung als EMail", Local_CallType_OffenePostenMahnen.DritteMahnung_AsEMail, Mahnen));
                }

            }
            else
            {
                // Only this heading is added, so the target menu ends up holding just the notice.
                menuItems.Items.Add(CMCHelper.CreateMenuHeading("Diese Funktion kann mit dem aktuell angemeldetetn Benutzer nicht ausgeführt werden!"));
            }
            // The grid's menu gets each entry copied over one by one. The detail menu gets the
            // whole collection as a single item and is then shown at once.
            if (MainCall)
            {
                for (int i = 0; i < menuItems.Items.Count; i++) DGVMainOffenePosten.KitContextMenuItems.Items.Add(menuItems.Items[i]);
            }
            else
            {
                ContextMenuDetail.Items.Add(menuItems);
                ContextMenuDetail.Show();
            }
        }

        /// <summary>
        /// The split button's menu is rebuilt on every focus, so its check mark follows the grid
        /// row that is current at that moment.
        /// </summary>
        private void OkButtonMahnenSplit_GotFocus(object sender, EventArgs e)
        {
            CreateCMI_Mahnen();
        }
        /// <summary>
        /// This menu follows the same stage rules as CreateCMIDetail_Mahnen but adds one print
        /// entry per stage, with no PDF or e-mail entries and no separators. The marked entry's
        /// text gains "(für ausgewählte Rechnung)". Only the split button's menu is cleared first.
        /// </summary>
        void CreateCMI_Mahnen()
        {
            OkButtonMahnenSplit.KitContextMenuItems.Items.Clear();

            // Same stage read as in the detail menu: -1 stays when the BindingSource has no data
            // or there is no current row.
            int currentMahnstufe = -1;
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainOffenePosten.DataSource))
            {
                var selectedRow = DGVMainOffenePosten.CurrentRow;
                if (selectedRow != null)
                {
                    currentMahnstufe = (int)selectedRow.Cells[FieldName_Mahnstufe_FixedChoiceID].Value;
                }
            }
            // With no stage or -1, the payment reminder is the marked entry.
            if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.KeinMahnVorgang || currentMahnstufe == -1)
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Zahlungserinnerung (für ausgewählte Rechnung)", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print, Mahnen));
            }
            else
            {
                // When not marked, the payment reminder's text comes from
                // PrintDisplay_Zahlungserinnerung rather than a literal, unlike the other three
                // stages.
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(PrintDisplay_Zahlungserinnerung, Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print, Mahnen));
            }

            // Each later stage is marked only when the row is at the stage just before it, so at
            // most one of the four entries carries the icon.
            if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung)
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung (für ausgewählte Rechnung)", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.ErsteMahnung_Print, Mahnen));
            }
            else
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("1.te Mahnung", Local_CallType_OffenePostenMahnen.ErsteMahnung_Print, Mahnen));
            }

            if (currentMahnstufe == (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung)
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung (für ausgewählte Rechnung)", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print, Mahnen));
            }
            else
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("2.te Mahnung", Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print, Mahnen));
            }

            // Any stage at ZweiteMahnung or above marks the third letter here as well.
            if (currentMahnstufe >= (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung)
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung (für ausgewählte Rechnung)", Properties.Resources.Check_16, Local_CallType_OffenePostenMahnen.DritteMahnung_Print, Mahnen));
            }
            else
            {
                OkButtonMahnenSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("3.te Mahnung", Local_CallType_OffenePostenMahnen.DritteMahnung_Print, Mahnen));
            }
        }

        /// <summary>
        /// This is the shared click handler for every dunning entry in both builders. It passes the
        /// sender and event args unchanged to Prepare_MahnJob, so that method receives the clicked
        /// item itself.
        /// </summary>
        private void Mahnen(object sender, EventArgs e)
        {
            Prepare_MahnJob(sender, e);
        }
    }
}
