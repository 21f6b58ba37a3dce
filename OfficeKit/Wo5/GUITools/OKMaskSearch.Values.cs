/*
 * Creates a new person through a plugin session, exports and imports this control's properties as
 * string dictionaries, colours the labels and panels, and re-runs the layout when the width
 * changes. The "as new" handler passes the exported values into the plugin session. After a
 * successful save it polls the database until the new key exists, then runs the primary-key lookup
 * for it. GetValueDictionary and SetValueDictionary filter properties by the same
 * ValueExportAttribute. A dictionary from one can be fed to the other, as far as
 * Convert.ChangeType can parse each string back. The resize handler keeps the last laid-out width
 * so that height-only changes do not lay out again.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;

using IxvoTia.Wo5.Constants;

#endregion

namespace IxvoTia.Wo5.GUITools
{
	#region OKMaskSearchControl 
	/// <summary>
	/// Summary for OKMaskSearch.
	/// </summary>
	public sealed partial class OKMaskSearch :
		UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner
	{
		private void AsNew_Click(object sender, EventArgs e)
		{
			try
			{
				var searchMode = SearchMode;
				var searchMask = Search.All;

				// An empty creation ID skips the whole creation. The finally block still resets
				// the cursor, and it also does so if the plugin call throws.
				var useNew = GetNewPlugingCreationID(searchMode, searchMask, ShowNewDialogOnNewCall);

				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				if (useNew != string.Empty)
				{
					// The session gets the full type name of TPerson and the current exported
					// values of this control as its value dictionary.
					using (var pluginCall = PluginCallSession<int>.CreateSession(useNew, typeof(IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson).FullName, null, GetValueDictionary()))
					{
						// A local copy is needed because the plugin receives it by ref and writes
						// the new key into it. The PersonID property is only assigned after the
						// plugin reports success.
						var PersonID = _PersonID;

						// Dialog mode lets the user confirm with Ok or Save. Otherwise the
						// "SaveAndExit" service runs without a dialog and the outcome is shown in
						// a message box.
						if (ShowNewDialogOnNewCall)
						{
							KitDialogResult dialogResult = pluginCall.Call(this.FindForm(), ref PersonID);
							if (dialogResult == KitDialogResult.Ok || dialogResult == KitDialogResult.Save)
							{
								this.PersonID = PersonID;
								// The lookup below runs whatever WaitForID returns, so after a
								// five-second timeout it still searches for the new key.
								WaitForID(PersonID);
								SearchComponent.LookupDataForPrimaryKeyCommand.PerformExecute();
							}
						}
						else
						{
							var serviceDone = pluginCall.InvokeService(this.FindForm(), ref PersonID, "SaveAndExit");
							// Warning counts as success here, so the new key is adopted and the
							// success message is shown.
							if (serviceDone == KitServiceResult.Ok || serviceDone == KitServiceResult.Warning)
							{
								this.PersonID = PersonID;
								WaitForID(PersonID);
								SearchComponent.LookupDataForPrimaryKeyCommand.PerformExecute();
								MessageBox.Show(this, "Das Anlegen der neuen Person war erfolgreich!", "Neue Person", MessageBoxButtons.OK, MessageBoxIcon.Information);
							}
							else
								MessageBox.Show(this, "Die neue Person konnte nicht angelegt werden!", "Neue Person", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns true as soon as a row with this primary key exists in the person table, and
		/// false after ten failed checks. It blocks the calling thread for up to about five
		/// seconds.
		/// </summary>
		private bool WaitForID(int PersonID)
		{
			using (var dbA = DbManager.CreateMainDbAccess("Srch_WFID"))
			{
				var person = new TPerson();
				// The flag returned by Open is handed to Close in the finally block, which pairs
				// the two even when TestExistance throws.
				var needsClose = dbA.Open();
				try
				{
					// Example: if the row becomes visible after 1.2 s, the checks at 0, 0.5 and
					// 1.0 s fail and the check at 1.5 s returns true. Ten misses sleep ten times,
					// which is 5 s in total.
					for (int i = 0; i < 10; i++)
					{
						if (dbA.TestExistance(person.Name, new[] { person.PrimaryKey }, PersonID))
							return true;
						System.Threading.Thread.Sleep(500);
					}
					return false;
				}
				finally
				{
					dbA.Close(needsClose);
				}
			}
		}

		private void ClearAll_Click(object sender, EventArgs e)
		{
			Clear();
		}

		/// <summary>
		/// Convenience overload that collects the exported values into a fresh dictionary.
		/// </summary>
		public Dictionary<string, string> GetValueDictionary()
		{
			var dict = new Dictionary<string, string>();
			GetValueDictionary(dict);
			return dict;
		}

		/// <summary>
		/// Keys already in Values are overwritten and other keys are kept. A property whose value
		/// is null adds no entry, so an older entry for it stays.
		/// </summary>
		public void GetValueDictionary(Dictionary<string, string> Values)
		{
			// Only properties carrying ValueExportAttribute are read, and the same filter is used
			// when writing back.
			var attributes = new Attribute[] { new ValueExportAttribute() };
			var objProps = TypeDescriptor.GetProperties(this, attributes);
			foreach (PropertyDescriptor pDesc in objProps)
			{
				var value = pDesc.GetValue(this);
				if (value != null)
				{
					var strValue = value.ToString();
					Values[pDesc.Name] = strValue;
				}
			}
		}

		/// <summary>
		/// Properties with no matching key keep their current value. Each found string is converted
		/// to the property's type with Convert.ChangeType, which throws on text it cannot parse,
		/// such as "abc" for an int.
		/// </summary>
		public void SetValueDictionary(Dictionary<string, string> Values)
		{
			var attributes = new Attribute[] { new ValueExportAttribute() };
			var objProps = TypeDescriptor.GetProperties(this, attributes);
			foreach (PropertyDescriptor pDesc in objProps)
			{
				if (Values.TryGetValue(pDesc.Name, out string strValue))
				{
					var value = Convert.ChangeType(Values[pDesc.Name], pDesc.PropertyType);
					pDesc.SetValue(this, value);
				}
			}
		}

		/// <summary>
		/// Every description label gets the same fore colour and the control's current backColor,
		/// so this must run again after backColor changes.
		/// </summary>
		private void SetLableForeColors()
		{
			SucheInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
			SucheInfo.BackColor = this.backColor;

			SucheInFeldInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
			SucheInFeldInfo.BackColor = this.backColor;

			KundennummerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			KundennummerLbl.BackColor = this.backColor;

			UStIdLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			UStIdLbl.BackColor = this.backColor;

			InfoInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
			InfoInfo.BackColor = this.backColor;

			AnredeTitelLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			AnredeTitelLbl.BackColor = this.backColor;

			VornameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			VornameLbl.BackColor = this.backColor;

			NachnameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			NachnameLbl.BackColor = this.backColor;

			FirmaLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			FirmaLbl.BackColor = this.backColor;

			Zusatz1Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			Zusatz1Lbl.BackColor = this.backColor;

			Zusatz2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			Zusatz2Lbl.BackColor = this.backColor;

			StrasseLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			StrasseLbl.BackColor = this.backColor;

			LandPLZOrtLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LandPLZOrtLbl.BackColor = this.backColor;

			LieferAnredeTitelLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferAnredeTitelLbl.BackColor = this.backColor;

			LieferVornameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferVornameLbl.BackColor = this.backColor;

			LieferNachnameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferNachnameLbl.BackColor = this.backColor;

			LieferFirmaLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferFirmaLbl.BackColor = this.backColor;

			LieferZusatzLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferZusatzLbl.BackColor = this.backColor;

			LieferZusatz2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferZusatz2Lbl.BackColor = this.backColor;

			LieferStrasseLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferStrasseLbl.BackColor = this.backColor;

			LieferLandPLZOrtLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			LieferLandPLZOrtLbl.BackColor = this.backColor;

			BeschreibungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			BeschreibungLbl.BackColor = this.backColor;

			InhaberInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			InhaberInfoLbl.BackColor = this.backColor;

			InhaberLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			InhaberLbl.BackColor = this.backColor;

			KontonummerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			KontonummerLbl.BackColor = this.backColor;

			BankLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			BankLbl.BackColor = this.backColor;

			BLZLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			BLZLbl.BackColor = this.backColor;

			IBANLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			IBANLbl.BackColor = this.backColor;

			BICLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			BICLbl.BackColor = this.backColor;

			MandatsrefNrLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			MandatsrefNrLbl.BackColor = this.backColor;

			FaxLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			FaxLbl.BackColor = this.backColor;

			EMailLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			EMailLbl.BackColor = this.backColor;
		}

		/// <summary>
		/// This method adjust the GUI elements color.
		/// </summary>
		private void UpdateGUIColor()
		{
			// Applies the control's backColor to the combo box, the group panels and the
			// container. The labels are coloured separately in SetLableForeColors.
			SucheInFeld.StateNormal.ComboBox.Back.Color1 = this.backColor;
			Suche.StateCommon.Color1 = this.backColor;
			Stammdaten.StateCommon.Color1 = this.backColor;
			LieferAnschrift.StateCommon.Color1 = this.backColor;
			Info.StateCommon.Color1 = this.backColor;
			Konto.StateCommon.Color1 = this.backColor;
			Kommunikation.StateCommon.Color1 = this.backColor;
			PanelContainer.StateCommon.Color1 = this.backColor;
		}

		// Width of the last resize that recomputed the layout (one raised during the layout is not: the layout skips it).
		private int layoutWidth = -1;

		/// <summary>
		/// Layout is recomputed on every resize to a new width. A new height alone is the one the layout set
		/// or the dock's answer to it; under X both come back later as events, and laying out again on each
		/// would set both heights again without end.
		/// </summary>
		private void OKMaskSearch_SizeChanged(object sender, EventArgs e)
		{
			// Example: at width 400 a resize to 400×300 lays out. A later 400×320 is skipped
			// because only the height changed, while 420×320 lays out again.
			if (InsideAdjustLayout || Width == layoutWidth) return;
			layoutWidth = Width;
			AdjustLayout();
		}
	}

	#endregion
}
