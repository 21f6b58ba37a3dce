/*
 * Saves a person record under a unique customer number and supports the editing form around that
 * save. The save path takes a number from the company's number group, checks it for duplicates or
 * lets the user edit it, and writes the working dataset through the refresh service. Number-group
 * errors lead to waits, retries or user prompts. The save shares Stammdaten.Kundennummer, IsDirty,
 * CtorID and the inside-update flag with the rest of the form. Other handlers load the stored mask
 * state, suspend business-logic events around GUI refreshes, copy address and phone data, check
 * the e-mail address and build the subtitle.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using static IxvoTia.OfficeKit.Memento.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.LifetimeServices;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Tools;
using IxvoTia.Wo5.NumberGroup;
using System.Net.Mail;
using static IxvoTia.OfficeKit.UserAccessRights;


namespace IxvoTia.Wo5.Personen
{
	public sealed partial class PersonDiskret : Wo5MaskOnlyInputWindow, IModalServicePlugin
	{
		#region Saving

		/// <summary>
		/// Runs up to three attempts to take a number and save. The number group is created with
		/// UndoOnDispose true, so leaving early by return or exception gives the number back. Only
		/// a completed save sets it to false and keeps the number. The loop always ends at a break
		/// after the first attempt that reaches the save. Later iterations happen only after a
		/// caught number-group error. Returns false when the group cannot be created, the user
		/// cancels, or every attempt fails.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool SaveWorkingDataSet_EnsureUniqueNumber()
		{
			bool Result=true;
			// The own company's ID keys both the number group and the settings dialog opened for
			// number-range errors.
			int ID = (int)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.OwnFirmenID];
			for(int i=0; i<3; i++)
			{
				try
				{
					using(NumberGroupBase OFcNC = Stammdaten.CreateKundenNummerNumberGroup(new TypedTableTypedKey<TPerson,int>(ID)))
					{
						if(OFcNC==null)
						{
							return false;
						}
						OFcNC.UndoOnDispose = true;
						// The editor is shown only for a visible form (handle created) whose
						// current number differs from the one just taken. A form without a handle
						// never shows a dialog here.
						if(!string.Equals(Stammdaten.Kundennummer, OFcNC.Number) && this.IsHandleCreated)
						{
							bool RespectExternalBlock = (bool)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.RespectExternalBlockingNumberGen];
							// With external blocking respected, the editor starts from the freshly
							// taken number. Otherwise it starts from the number already in the
							// record.
							string StartValue = RespectExternalBlock ? OFcNC.Number : this.Stammdaten.Kundennummer;

							// CheckNumberExists is the editor's duplicate check. This branch
							// therefore does not call TestUniqueNumber itself.
							using(NumberGroupEditor NG = new NumberGroupEditor(StartValue, this.PluginInit.GuiInfo.PluginTitle+" - Nummer editieren",new NumberGroupEditor.CheckExistingHandler(this.CheckNumberExists)))
							{
								if(NG.ShowDialog(this)==DialogResult.OK)
								{
									Stammdaten.Kundennummer=NG.Vorgangsnummer;
									Result = this.SaveWorkingDataSetImpl();
								}
								else
								{
									Result = false;
								}
							}
						}
						else if(!this.IsHandleCreated && string.IsNullOrEmpty(this.Stammdaten.Kundennummer))
						{
							this.Stammdaten.Kundennummer=OFcNC.Number;
							this.Stammdaten.CheckCreateKundennummerOnSave();
							if(!TestUniqueNumber(OFcNC))
							{
								throw new ErrorHandler.AbortException();
							}
							Result = this.SaveWorkingDataSetImpl();
						}
						else
						{
							if(!TestUniqueNumber(OFcNC))
							{
								throw new ErrorHandler.AbortException();
							}
							Result = this.SaveWorkingDataSetImpl();
						}
						// Keeps the number only if the save succeeded. A failed save returns it
						// when the group is disposed.
						OFcNC.UndoOnDispose = !Result;
						break;
					}
				}
				catch(IxvoTia.OfficeKit.Data.DbAccessHelpers.DbAccessHelperException ex)
				{
					// The first two number-range errors (i = 0 and 1) wait 500 ms and retry
					// silently. The third error, or any other message, goes to the user.
					if(i<2 && ex.Message.StartsWith("Nummernkreis"))
					{
						System.Threading.Thread.Sleep(500);
					}
					else
					{
						DialogResult Res = MessageBox.Show(
							string.Format("Eine Nummer konnte trotz mehrfacher Versuche nicht vergeben werden.{0}Der letzte Grund dafür war:{0}{1}{0}{0}Möchten Sie es gleich jetzt nochmal versuchen?", Environment.NewLine, ex.Message), 
							"Nummer erzeugen",
							MessageBoxButtons.RetryCancel,
							MessageBoxIcon.Question);
						if(Res==DialogResult.Retry)
						{
							// Retry restarts the three-attempt count. The user can therefore keep
							// retrying indefinitely.
							i=-1; // = 0 während der nächsten For-Schleife-Inkrement ( (= -1) + 1 = 0...)
						}
						else if(this.Visible)
						{
							// A visible form reports failure quietly. A hidden one rethrows, so
							// the caller sees the error.
							Result = false;
							break;
						}
						else
						{
							throw ;
						}
					}
				}
				catch(DataException ex)
				{
					if(ex.Message.StartsWith("Nummernkreis"))
					{
						Result = false;
						StringBuilder SB = new StringBuilder();
						// Drops the "Nummernkreis" prefix and the one character after it. For
						// "Nummernkreis: leer" the text shown is " leer".
						SB.Append(ex.Message, "Nummernkreis".Length+1, ex.Message.Length-"Nummernkreis".Length-1);
						SB.AppendLine();
						SB.AppendLine();
						SB.AppendFormat("[Ja] Einstellungen jetzt öffnen");
						SB.AppendLine();
						SB.AppendFormat("[Nein] Nochmal probieren");
						SB.AppendLine();
						SB.AppendFormat("[Abbrechen] Vorgang abbrechen");
						SB.AppendLine();

						// The caption counts attempts, e.g. "(2/3)" when i = 1. After a third
						// failure with Yes or No the loop ends and false is returned.
						switch(MessageBox.Show(
							SB.ToString(), 
							string.Format("Nummer erzeugen ({0}/3)", i+1), 
							MessageBoxButtons.YesNoCancel, 
							MessageBoxIcon.Asterisk))
						{
							case DialogResult.Cancel:
								// This throw comes from inside a catch block, so the
								// AbortException clause of the same try does not handle it. It
								// leaves the method.
								throw new ErrorHandler.AbortException();
							case DialogResult.Yes:
								// Opens the customer-number settings for this company as a plugin
								// session. The loop then waits and tries again with the possibly
								// changed settings.
								using(PluginCallSession<Int32> PS = PluginCallSession<Int32>.CreateSession(
									"KIT.Settings.Person_Kundennummern",
									typeof(TPerson).FullName,
									ID))
								{
									int CallID = ID;
									PS.Call(ref CallID);
								}
								System.Threading.Thread.Sleep(500);
								break;
							default:
							case DialogResult.No:
								System.Threading.Thread.Sleep(500);
								break;
						}
					}
					else
					{
						throw ;
					}
				}
				catch(ErrorHandler.AbortException)
				{
					Result = false;
					break;
				}
			}
			return Result;
		}

		/// <summary>
		/// Returns true only when the number is already used and the user answers No. Returns false
		/// for a unique number or when the user accepts the duplicate.
		/// </summary>
		private bool CheckNumberExists(string Number)
		{
			return !TestUniqueNumber(null,Number)
				&& DialogResult.No==MessageBox.Show(
				string.Format("Die eingegebene Nummer existiert bereits.{0}{0}Soll diese Nummer trotzdem benutzt werden?", Environment.NewLine),"Hinweis",
				MessageBoxButtons.YesNo,MessageBoxIcon.Asterisk);
		}

		// 0: abgebrochen; 1: ok
		private bool TestUniqueNumber(NumberGroupBase NGB)
		{
			return TestUniqueNumber(NGB, this.Stammdaten.Kundennummer);
		}
		// 0: abgebrochen; 1: ok
		private bool TestUniqueNumber(NumberGroupBase NGB, string Number)
		{
			if(ConfigIdP=="NeuVonTemplate" || ConfigIdP=="NeuAlsKopie")
			{
				if((bool)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.RespectExternalBlockingNumberGen] || !string.IsNullOrEmpty(this.Stammdaten.Kundennummer))
				{
					// Finds non-deleted persons of the same person type whose foreign number
					// equals Number. Single quotes are doubled so the number fits inside the SQL
					// literal.
					string Sql = string.Format(
						"SELECT TPerson.Geloescht, TPerson.PersonTyp_FixedChoiceID, TPersonFremdZusaetze.Nummer FROM TPerson INNER JOIN TPersonFremdZusaetze ON TPerson.PersonID = TPersonFremdZusaetze.PersonID "+
						"WHERE (((TPerson.Geloescht)=False) AND ((TPersonFremdZusaetze.Nummer)='{0}') AND ((TPerson.PersonTyp_FixedChoiceID)={1}))",
						(Number ?? string.Empty).Replace("'", "''"),
						this.Stammdaten.PersonTyp_FixedChoiceID);
					System.Data.DataTable Temp = new DataTable("dtTemp");
					using(IxvoTia.OfficeKit.Data.IDbAccessHelpers DbAccessHelper=DbManager.CreateMainDbAccess("PD_TstUN"))
					{
						DbAccessHelper.FillTable(Temp,Sql);
					}
					if(Temp!=null && Temp.Rows.Count>0)
					{
						// Without a number group (the editor path) a duplicate is rejected without
						// asking. Otherwise the default button is No, so Enter rejects the
						// duplicate.
						if(NGB==null || MessageBox.Show(
							new StringBuilder("Es gibt bereits einen ").Append(base.PluginTitle).Append(ConfigIdF!="Vertreter" ? "n " : " ")
							.Append("mit der gleichen Kundennummer.")
							.Append(Environment.NewLine)
							.Append(Environment.NewLine)
							.Append("Wollen Sie trotzdem speichern?")
							.ToString(),
							"Doppelter Datensatz",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Hand,
							MessageBoxDefaultButton.Button2) == DialogResult.No)
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		// 0: abgebrochen; 1: ok
		private bool SaveWorkingDataSetImpl()
		{
			bool Result = true;
			// The inside-update flag and the touch date are set before the write. Both are reset
			// or applied whatever the outcome.
			this.WorkingDataSet_IsInsideUpdate = true;
			this.ApplyTouchDate("TouchDate");
			try
			{
				// Without a refresh service nothing is written and Result stays true.
				if(this.WorkingDataSet_RefreshService != null)
				{
					Result = this.WorkingDataSet_RefreshService.UpdateDataSet(
						this.WorkingDataSet, 
						null,
						RefreshType.OnlyCurrent);
					if(this.WorkingDataSet.Tables.Count>0 && this.WorkingDataSet.Tables[0].Rows.Count>0)
					{
						// Reads the primary key of the first row of the first table into CtorID. A
						// newly inserted person then gets the key it was given by the save.
						this.CtorID = new TypedTableTypedKey<TPerson,int>((int)this.WorkingDataSet.Tables[0].Rows[0][this.WorkingDataSet.Tables[0].PrimaryKey[0]]);
					}
				}
				return Result;
			}
			catch
			{
				Result = false;
				// Marks the failure before rethrowing, so the finally block still runs the
				// conflict handling and leaves IsDirty set.
				throw;
			}
			finally
			{
				// Runs for a false result or an exception. The form stays dirty and the conflict
				// handling is invoked.
				if(!Result)
				{
					GUIHelpers.KonkurrenzSimpleHandling(this);
				}
				this.IsDirty=!Result;
				this.WorkingDataSet_IsInsideUpdate = false ;
			}
		}

		private void createWindowHistory_Person()
		{
			// The history key uses the company ID, "Bearbeiten", "+" and ConfigIdF. Company "7"
			// and ConfigIdF "Kunde" give "7.PersonDiskret.Bearbeiten+Kunde".
			string UniqueID=String.Format("{0}.PersonDiskret.{2}{3}{4}",
				PluginInit.CompanyId, 
				PluginInit.PluginId, 
				"Bearbeiten", 
				"+",
				this.ConfigIdF);
			IxvoTia.OfficeKit.HistoryService.WindowHistoryPusher.Push(
				this.PluginInit, 
				UniqueID, 
				new object[]{this.CtorID}, 
				this.CreateDescription());
		}

		/// <summary>
		/// Builds number, comma and company or last name. Number "1001" with company "Acme" gives
		/// "1001, Acme". An empty company with last name "Meier" gives "1001, Meier". Any
		/// exception, such as a null field, returns the text built so far.
		/// </summary>
		private string CreateDescription()
		{
			StringBuilder SB = new StringBuilder();
			try
			{
				SB.Append(this.Stammdaten.Kundennummer);
				if(this.Stammdaten.Kundennummer.Length>0)
				{
					if(this.Stammdaten.Nachname.Length > 0 || this.Stammdaten.Firma.Length > 0)
					{
						SB.Append(", ");
					}
				}
				if(this.Stammdaten.Firma.Length > 0)
				{
					SB.Append(this.Stammdaten.Firma);
				}
				else
				{
					SB.Append(this.Stammdaten.Nachname);
				}
			}
			catch
			{}
			return SB.ToString();
		}
        #endregion

        #region MASK-Handling

        /// <summary>
        /// Stored state is applied only if the file exists and deserializes to a
        /// PersonDiskretState. Otherwise the mask keeps its defaults.
        /// </summary>
        private void GetStoredState()
		{
            PersonDiskretState Persisted = null;
            if (File.Exists(PersonDiskret.StaticConfigPath))
            {
                Persisted = Deserializer.FromDisk(PersonDiskret.StaticConfigPath, false) as PersonDiskretState;
            }
			if(Persisted != null)
			{
				this.AttachState(Persisted);
			}
		}

		private void SaveState()
		{
		}

        private void AttachState(PersonDiskretState State)
		{
			Stammdaten.SetState(State.MaskSearchState);
		}
        private static string StaticConfigPath
        {
            get
            {
                // Places the config file under the installation base path, inside this assembly's
                // storage folder.
                return Path.Combine(Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), OfficeKitHelpers.GetAssemblyStorageFolder(typeof(PersonDiskret).Assembly)), PersonDiskret._StaticConfigName);
            }
        }
        #endregion

		#region BL

		/// <summary>
		/// Business-logic events are suspended while the GUI is detached. Refreshed data then does
		/// not trigger them, until ConnectGUIAfterRefresh resumes them.
		/// </summary>
		protected override object WorkingDataSet_DisconnectBeforeRefreshGUI()
		{
			this.BL.SuspendEvents();
			return base.WorkingDataSet_DisconnectBeforeRefreshGUI ();
		}

		protected override void WorkingDataSet_ConnectGUIAfterRefresh(object RestoreInfo)
		{
			// The base gets null, so the object returned when disconnecting is not used for
			// restoring.
			base.WorkingDataSet_ConnectGUIAfterRefresh (null);
			this.BL.ResumeEvents();
			this.Refresh();
		}
		#endregion


		#region Eventhandler Customize

		private void ZahlungsverkehrKontoToControlBinder_NewRowCreated(object sender, IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.NewRowCreatedEventArgs e)
		{
			// A new payment-account row starts with the globally configured standard currency.
			DB_StandardWährung.ValueObject = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.StandardwährungID);
		}

		#region Eventhandler Lieferschrift
		private void LieferanschriftLeeren_Click(object sender, System.EventArgs e)
		{
			Lieferanschrift.Clear();
		}

		/// <summary>
		/// Copies the billing address field by field into the delivery address, overwriting what is
		/// there.
		/// </summary>
		private void DatenAusRechnungsanschrift_Click(object sender, System.EventArgs e)
		{
			Lieferanschrift.LieferAnrede = Stammdaten.Anrede;
			Lieferanschrift.LieferTitel = Stammdaten.Titel;
			Lieferanschrift.LieferVorname = Stammdaten.Vorname;
			Lieferanschrift.LieferNachname = Stammdaten.Nachname;
			Lieferanschrift.LieferFirma = Stammdaten.Firma;
			Lieferanschrift.LieferZusatz1 = Stammdaten.Zusatz1;
			Lieferanschrift.LieferZusatz2 = Stammdaten.Zusatz2;
			Lieferanschrift.LieferStrasse = Stammdaten.Strasse;
			Lieferanschrift.LieferLand = Stammdaten.Land;
			Lieferanschrift.LieferPLZ = Stammdaten.PLZ;
			Lieferanschrift.LieferOrt = Stammdaten.Ort;
		}
		#endregion

		#region Eventhandler Stammdaten, Zahlung
		private void CreateAnrede_Click(object sender, System.EventArgs e)
		{
			// A stored correspondence salutation wins. Only when it is empty is one generated from
			// title, salutation and last name.
			if(string.IsNullOrEmpty(this.Stammdaten.AnredeInKorrespondenz))
			{
				Briefanrede.Text = OfficeKitHelpers.CreateBriefAnrede(this.Stammdaten.Anrede,this.Stammdaten.Titel,this.Stammdaten.Nachname,true);
			}
			else
			{
				Briefanrede.Text = this.Stammdaten.AnredeInKorrespondenz;
			}
		}

		private void InheritFromTel1_To_Tel2_Click(object sender, System.EventArgs e)
		{
			if(!string.IsNullOrEmpty(Telefon1.Text))
			{
				Telefon2.Text=Telefon1.Text;
				if(Telefon2.CanFocus)
				{
					Telefon2.Focus();
					// Selects the last space-separated part of the copied number so the user can
					// type over it. For "0711 123 45" the final "45" is selected.
					string[] tmp = Telefon1.Text.Split(' ');
					Telefon2.SelectionLength = tmp[tmp.Length-1].Length;
					Telefon2.SelectionStart = Telefon2.Text.Length-Telefon2.SelectionLength;
				}
			}
		}

		private void InheritFromTel1_To_Fax_Click(object sender, System.EventArgs e)
		{
			if(!string.IsNullOrEmpty(Telefon1.Text))
			{
				Fax.Text=Telefon1.Text;
				if(Fax.CanFocus)
				{
					Fax.Focus();
					string[] tmp = Telefon1.Text.Split(' ');
					// Same selection as for Telefon2: the last space-separated part of the copied
					// number.
					Fax.SelectionLength = tmp[tmp.Length-1].Length;
					Fax.SelectionStart = Fax.Text.Length-Fax.SelectionLength;
				}
			}
		}

		private void GruppenEdit_Click(object sender, System.EventArgs e)
		{
			// Opens the group settings on the currently selected group, or -1 when none is
			// selected. A returned ID other than -1 is then selected and checked in the list.
			using(TypedPrimaryKeyCallback<TPersonGruppe_FixedChoice,int> Cb = new TypedPrimaryKeyCallback<TPersonGruppe_FixedChoice,int>(this,-1))
			{
				int ID=-1;
				DataRowView drv = (DataRowView)this.Gruppen.SelectedItem;
				if(drv!=null)
				{
					ID=(int)drv[0];
				}

                GUIHelpers.ShowModalPlugin(
                    "KIT.Settings.Person_Gruppen",
                    TableKeyCreator.CreateTypedTableKey(typeof(TPersonGruppe_FixedChoice),ID),
                    Cb.CallBack);

				if(Cb.ResultReceived && Cb.Result!=-1)
				{
					for(int i=0;i<this.Gruppen.Items.Count;i++)
					{
						// Compares the first column of each item with the returned group ID. A
						// match is selected and checked.
						if((int)((DataRowView)this.Gruppen.Items[i])[0]==Cb.Result)
						{
							this.Gruppen.SelectedIndex=i;
							this.Gruppen.SetItemChecked(i,true);
						}
					}
				}
			}
		}

		private void Bewertung_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selected rating index is used directly as the image position in imgList; no rating (-1) shows none.
			this.BewertungPicture.BackgroundImage=Bewertung.SelectedIndex<0 ? null : this.imgList.Images[Bewertung.SelectedIndex];
		}

		/// <summary>
		/// Any edit marks the form dirty. Validation starts only beyond six characters. Texts of
		/// one to six characters leave any earlier error as it was. An empty text clears it.
		/// </summary>
		private void EMail_TextChanged(object sender, System.EventArgs e)
		{
			this.IsDirty = true;
			if(!string.IsNullOrEmpty(this.EMail.Text))
			{
                if (this.EMail.Text.Length > 6)
				{
                    if (!GUIHelpers.IsEmailValid(this.EMail.Text))
					{
						ErrProvider.SetIconPadding(EMail,-20);
                        ErrProvider.SetError(this.EMail, "Bitte prüfen Sie die EMailadresse, da diese sehr wahrscheinlich noch nicht korrekt ist!");
						return;
					}
					ErrProvider.SetError(EMail,string.Empty);
				}
			}
			else
			{
				ErrProvider.SetError(EMail,string.Empty);
			}
		}
		#endregion


		#endregion

		private void CustomPluginTitle(object sender, EventArgs e)
		{
			StringBuilder SB = new StringBuilder();
			// Only the "Bearbeiten" configuration rewrites the title. The subtitle is built like
			// CreateDescription, but without its exception guard.
			if(this.ConfigIdP=="Bearbeiten")
			{
				this.PluginTitle = string.Empty;
				SB.Append(this.Stammdaten.Kundennummer);
				if(this.Stammdaten.Kundennummer.Length>0)
				{
					if(this.Stammdaten.Nachname.Length > 0 || this.Stammdaten.Firma.Length > 0)
					{
						SB.Append(", ");
					}
				}
				if(this.Stammdaten.Firma.Length > 0)
				{
					SB.Append(this.Stammdaten.Firma);
				}
				else
				{
					SB.Append(this.Stammdaten.Nachname);
				}
				this.PluginSubTitle=SB.ToString();
				this.PluginSubSubTitle=string.Empty;
				this.UpdatePluginTitelValues();
			}
		}

        #region IModalServicePlugin Members

        #region IPluginStateHandling Member

        public IxvoTia.OfficeKit.Plugin.HandlingInterfaces.State PluginState
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public RemoteEventHandler AddStateChangedEventHandler()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #endregion

    }
}
