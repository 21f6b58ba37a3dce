/*
 * Sets up the detail area and the button bar of the person management form.
 * SetAdditionalDetailButtons switches the detail toolbar commands on or off according to the
 * chosen detail page and the user's access rights. AfterLastMainTabPagesItem and AfterAktionenItem
 * add entries to the menus. OnDetailNavMenuItemClick selects a detail page from a menu entry.
 * InitializeNavigation builds a reduced OK/Cancel bar or the full command bar, depending on
 * ConfigIdP.
 */
using System;
using System.Collections.Generic;
using IxvoTia.Wo5.GUITools;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using Right = IxvoTia.OfficeKit.UserAccessRights.Right;
using StandardScopes = IxvoTia.OfficeKit.UserAccessRights.StandardScopes;

namespace IxvoTia.Wo5.Personen
{
	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{
		/// <summary>
		/// Takes the detail page name and first turns every detail command off, so each case only
		/// has to enable what the user's rights allow. Any name not listed, and the Stammdaten
		/// Eigen page, leaves all commands disabled.
		/// </summary>
		private void SetAdditionalDetailButtons(string DetailPageName)
		{
			bool visibilityCheck = true;
			// Layout is suspended while several controls change state. The finally block resumes
			// it even if a rights check throws, so the navigator never stays suspended.
			OkNavigatorDetail.SuspendLayout();
			try
			{
				// Zuerst ganz so tun, als ob ich weder lese, noch schreibe, noch neu anlege.
				CmdNewDetail.Enabled = false;
				CmdEditDetail.Enabled = false;
				CmdDeleteDetail.Enabled = false;
				CmdPrintDetail.Enabled = false;
				CmdFilterDetail.Enabled = false;
				// The filter info label is hidden here and only shown again by branches that also
				// enable the filter command, so label and command stay in step.
				LblFilterDetailInfo.Visible = false;

				switch (DetailPageName)
				{
					// Vorgaenge checks the Rechnungswesen scope. Delete right controls only the
					// delete command. Insert right controls new, edit, print and filter together.
					case PageName_PageDetailVorgaenge:
						if (UserAccessRights.HasUserRight(StandardScopes.Rechnungswesen, UserAccessRights.Right.Delete))
						{ CmdDeleteDetail.Enabled = true; }
						else
						{ CmdDeleteDetail.Enabled = false; }
						if (UserAccessRights.HasUserRight(StandardScopes.Rechnungswesen, UserAccessRights.Right.Insert))
						{
							CmdNewDetail.Enabled = true;
							CmdEditDetail.Enabled = true;
							CmdPrintDetail.Enabled = true;
							CmdFilterDetail.Enabled = true;
							LblFilterDetailInfo.Visible = true;
						}
						else
						{
							CmdNewDetail.Enabled = false;
							CmdEditDetail.Enabled = false;
							CmdPrintDetail.Enabled = false;
							CmdFilterDetail.Enabled = false;
						}
						break;
					// Korrespondenz follows the same pattern as Vorgaenge but uses the Exotic
					// scope.
					case PageName_PageDetailKorrespondenz:
						if (UserAccessRights.HasUserRight(StandardScopes.Exotic, UserAccessRights.Right.Delete))
						{ CmdDeleteDetail.Enabled = true; }
						else
						{ CmdDeleteDetail.Enabled = false; }
						if (UserAccessRights.HasUserRight(StandardScopes.Exotic, UserAccessRights.Right.Insert))
						{
							CmdNewDetail.Enabled = true;
							CmdEditDetail.Enabled = true;
							CmdPrintDetail.Enabled = true;
							CmdFilterDetail.Enabled = true;
							LblFilterDetailInfo.Visible = true;
						}
						else
						{
							CmdNewDetail.Enabled = false;
							CmdEditDetail.Enabled = false;
							CmdPrintDetail.Enabled = false;
							CmdFilterDetail.Enabled = false;
						}
						break;
					// Umsaetze never enables new, edit or delete. Only print and filter can be
					// switched on, each by its own rights check.
					case PageName_PageDetailUmsaetze:
						if (UserAccessRights.HasUserRight(StandardScopes.Common, UserAccessRights.Right.Delete))
						{ CmdPrintDetail.Enabled = true; }
						else
						{ CmdPrintDetail.Enabled = false; }
						if (UserAccessRights.HasUserRight(StandardScopes.Exotic, UserAccessRights.Right.Insert))
						{
							CmdFilterDetail.Enabled = true;
							LblFilterDetailInfo.Visible = true;
						}
						else
						{ CmdFilterDetail.Enabled = false; }
						break;
					// Both article pages share one rule. The Read right that governs print and
					// filter depends on the main page: Rechnungswesen when the Kunden page is
					// selected, Charge otherwise.
					case PageName_PageDetailArtikel0:
					case PageName_PageDetailArtikel:
						if (OkNavigatorContent.SelectedPage.Name == PageName_Kunden)
							visibilityCheck = UserAccessRights.HasUserRight(StandardScopes.Rechnungswesen, UserAccessRights.Right.Read);
						else
							visibilityCheck = UserAccessRights.HasUserRight(StandardScopes.Charge, UserAccessRights.Right.Read);
							// This check runs after either branch above, using whichever scope was
							// tested.
							if (visibilityCheck)
							{
								CmdPrintDetail.Enabled = true;
								CmdFilterDetail.Enabled = true;
								LblFilterDetailInfo.Visible = true;
							}
							else
							{
								CmdPrintDetail.Enabled = false;
								CmdFilterDetail.Enabled = false;
							}
						break;
					// This page never gets new or delete. Charge Insert right enables edit, print
					// and filter.
					case PageName_PageDetailKundenVonV:
						if (UserAccessRights.HasUserRight(StandardScopes.Charge, UserAccessRights.Right.Insert))
						{
							CmdEditDetail.Enabled = true;
							CmdPrintDetail.Enabled = true;
							CmdFilterDetail.Enabled = true;
							LblFilterDetailInfo.Visible = true;
						}
						else
						{
							CmdEditDetail.Enabled = false;
							CmdPrintDetail.Enabled = false;
							CmdFilterDetail.Enabled = false;
						}
						break;
					// Offene Posten uses the Common scope Insert right for edit, print and filter.
					case PageName_PageDetailOffenePosten:
						if (UserAccessRights.HasUserRight(StandardScopes.Common, UserAccessRights.Right.Insert))
						{
							CmdEditDetail.Enabled = true;
							CmdPrintDetail.Enabled = true;
							CmdFilterDetail.Enabled = true;
							LblFilterDetailInfo.Visible = true;
						}
						else
						{
							CmdEditDetail.Enabled = false;
							CmdPrintDetail.Enabled = false;
							CmdFilterDetail.Enabled = false;
						}
						break;
					case PageName_PageDetailStammdatenEigen:
						break;
					// Linked files get new, edit and delete only. Print and filter stay off from
					// the reset above.
					case PageName_PageDetailVerknuepfteDateien:
						if (UserAccessRights.HasUserRight(StandardScopes.Exotic, UserAccessRights.Right.Delete))
						{ CmdDeleteDetail.Enabled = true; }
						else
						{ CmdDeleteDetail.Enabled = false; }
						if (UserAccessRights.HasUserRight(StandardScopes.Exotic, UserAccessRights.Right.Insert))
						{
							CmdNewDetail.Enabled = true;
							CmdEditDetail.Enabled = true;
						}
						else
						{
							CmdNewDetail.Enabled = false;
							CmdEditDetail.Enabled = false;
						}
						break;
				}
			}
			finally
			{
				OkNavigatorDetail.ResumeLayout();
			}
		}

		protected override void AfterLastMainTabPagesItem()
		{
			base.AfterLastMainTabPagesItem();
			// A separator goes after the base class entries, then the detail page items follow in
			// array order. That order is the order shown in the menu.
			this.TabPagesMenu.DropDownItems.Add(CreateMenuSeparator("MasterDetailSeparator"));
			this.TabPagesMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.MenuItem_DetailStammdatenFremd,
                this.MenuItem_DetailVorgaenge,
                this.MenuItem_DetailKorrespondenz,
                this.MenuItem_DetailUmsaetze,
                this.MenuItem_DetailArtikel0,
                this.MenuItem_DetailArtikel,
                this.MenuItem_DetailKundenVonV,
                this.MenuItem_DetailOffenePosten,
                this.MenuItem_DetailStammdatenEigen,
                this.MenuItem_DetailVerknuepfteDateien
             });
		}

		private void OnDetailNavMenuItemClick(object sender, EventArgs e)
		{
			// Each detail menu item must carry its navigator page index as a boxed int in Tag. Any
			// other Tag type makes this cast throw.
			int PageIndex = (int)((OKToolStripMenuItem)sender).Tag;
			// A page that is disabled (for example, hidden by rights) is not selected, so the
			// click does nothing.
			if (OkNavigatorDetail.Pages[PageIndex] != null && OkNavigatorDetail.Pages[PageIndex].Enabled)
				OkNavigatorDetail.SelectedIndex = PageIndex;
		}

		protected override void AfterAktionenItem(int Index)
		{
			// At action position 2, the copy command is added before the base handler runs for
			// that index.
			if (Index == 2)
			{
				this.AktionenMenu.DropDownItems.Add(CreateMenuItem(this.CmdNewAsCopy, "Aktionen"));
			}
			base.AfterAktionenItem(Index);
		}

		protected override void InitializeNavigation()
		{
			// Under the "Grundeinstellung" configuration, the form shows only OK and Cancel, as a
			// confirm-or-abort dialog.
			if (this.ConfigIdP == "Grundeinstellung")
			{
				base.InitializeNavigation(this.OkPanelButtonBar, new System.Windows.Forms.Control[] {
                this.OkButtonOK, this.OkButtonCancel
            });
				this.OkButtonOK.TabIndex = 0;
				this.OkButtonCancel.TabIndex = 1;
			}
			else
			{
				// The array holds null entries between the command buttons. Only the non-null
				// controls get tab indices below.
				base.InitializeNavigation(this.OkPanelButtonBar, new System.Windows.Forms.Control[] {
                this.OkButtonClose, null, null, null, this.OkButtonNewSplit, this.OkButtonEdit, this.OkButtonDelete, null, this.OkBtnSetEigenAsStandard,
                null, this.OkButtonPrintSplit, null, this.OkButtonSortSplit, this.OkButtonFilterSplit
            });
				// Tab order runs 0 to 7 in the same left-to-right order as the controls in the
				// array.
				this.OkButtonClose.TabIndex = 0;
				this.OkButtonNewSplit.TabIndex = 1;
				this.OkButtonEdit.TabIndex = 2;
				this.OkButtonDelete.TabIndex = 3;
				this.OkBtnSetEigenAsStandard.TabIndex = 4;
				this.OkButtonPrintSplit.TabIndex = 5;
				this.OkButtonSortSplit.TabIndex = 6;
				this.OkButtonFilterSplit.TabIndex = 7;
			}
		}
	}
}
