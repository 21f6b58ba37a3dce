/*
 * Lays out the settings window per configuration id, focuses a first input widget when it is
 * shown, reads category metadata from the selected ListKategorie row, and binds, filters and sorts
 * the detail grid. The category properties (DataSetKey, TableName, SortFieldName, ConfigName,
 * EditorTyp) read the selected ListKategorie row and fall back to an empty string or 0 when
 * nothing is selected. GetSorting, GetDataSetURI, filter_DetailData and set_DetailData build their
 * results from those properties. When the grid's current cell moves, the number-group columns of
 * that row are checked and formatted into a preview label.
 */
namespace IxvoTia.Wo5.Grundeinstellungen
{
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.Data.Conditions.Sorting;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Helpers;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using static IxvoTia.OfficeKit.Shared.DataColumnParser;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.Wo5.Tools;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

	public sealed partial class Settings : Wo5MaskOnlyInputWindow
	{
		#region customHandler
		
		/// <summary>
		/// Recomputes the number preview for the row under the grid's current cell. Column names go
		/// through the table's mapping dictionary, so "Kodierung" and "Maximum" are optional,
		/// defaulting to fortlaufend and int.MaxValue. Start, Aktuell and Inkrementwert are
		/// required: a missing key or a failed cast ends in the catch and shows "Fehler in Zeile!".
		/// </summary>
		private void DGV_Details_CurrentCellChanged( object sender, EventArgs e )
        {
			// A negative column index means there is no current cell, and the preview keeps its
			// old text; only a negative row index clears it.
			if(((OKGrid)( this.DGV_Details )).CurrentCellAddress.X < 0 )
				return;

			if( ((OKGrid)( this.DGV_Details )).CurrentCellAddress.Y < 0 )
			{
				this.SetNumberGroupPreview( string.Empty );
				return;
			}
			
			DataRow row = ((OKBindingSource)((OKGrid)( this.DGV_Details )).DataSource).GetDataRow( ((OKGrid)( this.DGV_Details )).CurrentCellAddress.Y );

			if(row == null)
			{
				this.SetNumberGroupPreview(string.Empty);
				return;
			}
			ColumnMappingDictionary mappings = row.Table.GetMappingDictionary();

                try
                { 
                    TNummerKodierungTyp_FixedChoice.ID kodierung = mappings.ContainsKey( "Kodierung" ) ?
                                                                      (TNummerKodierungTyp_FixedChoice.ID)row[ mappings["Kodierung"] ] : TNummerKodierungTyp_FixedChoice.ID.fortlaufend;				                                                      
                                                                      
                    // These are unboxing casts, so a DBNull or a value stored as another numeric
                    // type throws InvalidCastException, which the catch turns into the error text.
                    int startNummer =       (int)row[ mappings["Start"] ];
                    int aktuelleNummer =    (int)row[ mappings["Aktuell"] ];
                    int maximaleNummer =    mappings.ContainsKey( "Maximum" ) ? (int)row[ mappings["Maximum"] ] : int.MaxValue;
                    byte inkrementWert =    (byte)row[ mappings["Inkrementwert"] ];
                    
			        // Enforces Start <= Aktuell <= Maximum, checked in this order. Start 100 with
			        // Aktuell 50 gives the first message; Start 100, Aktuell 150, Maximum 120
			        // skips the second test (100 <= 120) and gives the third.
			        if( startNummer > aktuelleNummer )
					{
						this.SetNumberGroupPreview( "Aktueller Wert < Initialer Wert!" );
						return;
					}
					else if( startNummer > maximaleNummer )
					{
						this.SetNumberGroupPreview( "Maximaler Wert < Initialer Wert!" );
						return;
					}
					else if( aktuelleNummer > maximaleNummer )
					{
						this.SetNumberGroupPreview( "Maximaler Wert < Aktueller Wert!" );
						return;
					}
					
			       	// Only the two number-group configurations produce a preview; for any other
			       	// ConfigId there is no default branch, so the label keeps whatever text it
			       	// had.
			       	switch( this.ConfigId )
					{
                        case "Vorgang_Vorgangsnummern":
                        case "Person_Kundennummern":
					        switch( kodierung )
							{
                                // Both codings include a date part: Datumsformat is applied to
                                // today's date and combined with the current number, prefix,
                                // postfix and maximum.
                                case TNummerKodierungTyp_FixedChoice.ID.datumskodiert:
                                case TNummerKodierungTyp_FixedChoice.ID.fortlaufendMitMonat:
							        SetNumberGroupPreview(
								        NumberGroupBase.FormatNumberString( row[ mappings["Präfix"] ] as string,
								                                            row[ mappings["Datumsformat"] ] as string,
								                                            DateTime.Today,
								                                            row[ mappings["Nummerformat"] ] as string,
								                                            aktuelleNummer,
								                                            row[ mappings["Postfix"] ] as string,
								                                            maximaleNummer )
								                                            );
                                    break;

                                // Plain continuous numbering has no date part; the number format
                                // comes from "Nummernformat" when that column is mapped, otherwise
                                // from "Nummerformat".
                                case TNummerKodierungTyp_FixedChoice.ID.fortlaufend:
							        SetNumberGroupPreview(
								        NumberGroupBase.FormatNumberString( row[ mappings["Präfix"] ] as string,
								                                            mappings.ContainsKey("Nummernformat") ?
								                                            row[ mappings["Nummernformat"] ] as string : row[ mappings["Nummerformat"] ] as string,
								                                            aktuelleNummer,
								                                            row[ mappings["Postfix"] ] as string,
								                                            maximaleNummer )
								                                            );
                                    break;
                                    
                                // Any other coding clears the preview instead of showing a stale
                                // number.
                                default:
					                this.SetNumberGroupPreview( string.Empty );
                                    break;
							}
							break;
					}
                }
                catch ( Exception )
                {
                	this.SetNumberGroupPreview("Fehler in Zeile!");
                }
        }

        /// <summary>
        /// NummerPreview sits in PanelNummerPreview, which only AdjustLayout_Spezial makes visible,
        /// and only for the two number-group configurations.
        /// </summary>
        private void SetNumberGroupPreview(string Number)
		{
			NummerPreview.Text = Number;
		}
		
		/// <summary>
		/// Auswahlbox layout: hides Info and the edit buttons, shows the detail buttons and pins
		/// the button bar at the bottom of SplitContainer1.
		/// </summary>
		private void AdjustLayout_Auswahlbox()
		{
			SuspendLayout();
			try
			{
				this.Info.Visible = false;
				this.PanelButtonEditMode.Visible = false;
				this.PanelButtonDetailMode.Visible = true;
				this.PanelButtonDetailMode.BringToFront();
				// Splittertrick /!!!
				this.SplitContainer1.IsSplitterFixed = false;
				this.SplitContainer1.SplitterDistance = this.SplitContainer1.Height - cMinButtonBarHeight; // 46
				this.SplitContainer1.FixedPanel = FixedPanel.Panel2;
				this.SplitContainer1.IsSplitterFixed = true;
				// Centres the button panels vertically in the bar; for example, a bar of 46 and a
				// panel of 30 give a Top of 8. Both panels get the same Top, so switching between
				// modes does not move the buttons.
				int y = ( cMinButtonBarHeight - this.PanelButtonDetailMode.Height ) / 2;
				this.PanelButtonDetailMode.Top = y;
				this.PanelButtonEditMode.Top = y;
			}
			finally
			{
				ResumeLayout(true);
			}
		}
		
		/// <summary>
		/// Standard layout: the same button bar setup as the Auswahlbox layout, plus a fixed-size
		/// window with no menu, status bar, navigation panel or title-bar buttons.
		/// </summary>
		private void AdjustLayout_Standard()
		{
			SuspendLayout();
			try
			{
                int additionalHeight = 0;
				// The menu and status heights are zeroed before they are added, so
				// additionalHeight ends up as only the header group's chrome, its height minus the
				// content panel's height.
				this.MenuStripHeight = 0;
				this.StatusBarHeight = 0;
                additionalHeight += this.MenuStripHeight;
                additionalHeight += this.StatusBarHeight;
                additionalHeight += (this.OkHeaderGroupMain.Height - this.OkPanelContent.Height);
                
                // Derives the size from 1024x768 minus the navigation panel width and the chrome.
                // Panel1 is 200 wide and chrome is 40, for example, giving 824x728. Equal minimum,
                // maximum and size lock the window at that size.
                this.MinimumSize = new Size(1024 - this.SplitContainer0.Panel1.Width, 768 - additionalHeight);
                this.MaximumSize = this.MinimumSize;
                this.Size = this.MinimumSize;
				// Collapsed only after its width has been read for the size calculation above.
				this.SplitContainer0.Panel1Collapsed = true;
				this.OkHeaderGroupMain.HeaderVisiblePrimary = false;
				this.Info.Visible = false;
				this.PanelButtonEditMode.Visible = false;
				this.PanelButtonDetailMode.Visible = true;
				this.PanelButtonDetailMode.BringToFront();
				// Splittertrick /!!!
				this.SplitContainer1.IsSplitterFixed = false;
				this.SplitContainer1.SplitterDistance = this.SplitContainer1.Height - cMinButtonBarHeight; // 46
				this.SplitContainer1.FixedPanel = FixedPanel.Panel2;
				this.SplitContainer1.IsSplitterFixed = true;
				int y = ( cMinButtonBarHeight - this.PanelButtonDetailMode.Height ) / 2;
				this.PanelButtonDetailMode.Top = y;
				this.PanelButtonEditMode.Top = y;
				
				// With the control box off and a fixed border, the window cannot be resized,
				// minimised, maximised or closed from the title bar.
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.ControlBox = false;
				this.FormBorderStyle = FormBorderStyle.FixedSingle;
			}
			finally
			{
				ResumeLayout(true);
			}
		}
		
		/// <summary>
		/// Special layouts keyed by configuration id: each shows Info plus any extras panel that id
		/// needs, then sets the SplitContainer1 splitter.
		/// </summary>
		private void AdjustLayout_Spezial( string CID )
		{
			SuspendLayout();
			try
			{
				// Despite its name, this holds a pixel distance of 3/5 or 2/5 of SplitContainer1's
				// height. The division by 5 is integer and happens first, so a height of 603 gives
				// 3 * 120 = 360.
				int DistancePercentage = 0;
				this.SplitContainer0.Panel1Collapsed = true;
				
				switch( CID )
				{
					case "Netzwerk":
						this.Info.Dock = DockStyle.Top;
						this.Info.Visible = true;
						this.Info.BringToFront();
						// Info is docked at the top with the height left after the extras panel,
						// so together they fill Details.
						this.Info.Height = this.Details.Height - this.NetzwerkExtras.Height;
						this.NetzwerkExtras.Dock = DockStyle.Top;
						this.NetzwerkExtras.Visible = true;
						this.NetzwerkExtras.BringToFront();
						DistancePercentage = 3 * ( this.SplitContainer1.Height / 5 );
						break;
					
        			case "Sucheinstellungen":
						this.Info.Dock = DockStyle.Top;
						this.Info.Visible = true;
						this.Info.BringToFront();
						this.Info.Height = this.Details.Height - this.SucheinstellungenExtras.Height;
						this.SucheinstellungenExtras.Dock = DockStyle.Top;
						this.SucheinstellungenExtras.Visible = true;
						this.SucheinstellungenExtras.BringToFront();
						DistancePercentage = 3 * ( this.SplitContainer1.Height / 5 );
						break;
						
					case "Person_Kundennummern":
						lblPreview.Text = "Vorschau der Personennummer aus der ausgewählten Zeile:";
						Info.Dock = DockStyle.Top;
						Info.Visible = true;
						Info.BringToFront();
						// Info leaves room for two bottom-docked panels, the customer-number
						// extras and the number preview; the BringToFront calls set their z-order,
						// which decides how the docked panels stack.
						Info.Height = Details.Height - KundennummerExtras.Height - PanelNummerPreview.Height;
						KundennummerExtras.Dock = DockStyle.Bottom;
						KundennummerExtras.Visible = true;
						KundennummerExtras.BringToFront();
						PanelNummerPreview.Dock = DockStyle.Bottom;
						PanelNummerPreview.Visible = true;
						PanelNummerPreview.BringToFront();
						DistancePercentage = 3 * ( this.SplitContainer1.Height / 5 );
						break;
						
					// Vorgang_Typ only shows Info filling the area, with no extras, and uses the
					// larger 3/5 split.
					case "Vorgang_Typ":
						this.Info.Dock = DockStyle.Fill;
						this.Info.Visible = true;
						this.Info.BringToFront();
						DistancePercentage = 3 * ( this.SplitContainer1.Height / 5 );
						break;
						
					case "Vorgang_Vorgangsnummern":
						this.lblPreview.Text = "Vorschau der Vorgangsnummer aus der ausgewählten Zeile:";
						this.Info.Dock = DockStyle.Top;
						this.Info.Visible = true;
						this.Info.BringToFront();
						// Info takes Details' height minus the preview panel, leaving the bottom
						// for the number preview.
						this.Info.Height = this.Details.Height - this.PanelNummerPreview.Height;
						this.PanelNummerPreview.Dock = DockStyle.Bottom;
						this.PanelNummerPreview.Visible = true;
						this.PanelNummerPreview.BringToFront();
						DistancePercentage = 2 * ( this.SplitContainer1.Height / 5 );
						break;

					default:
						this.Info.Dock = DockStyle.Fill;
						this.Info.Visible = true;
						this.Info.BringToFront();
						DistancePercentage = 2 * ( this.SplitContainer1.Height / 5 );
						break;
				}
				// Splittertrick :D
				this.SplitContainer1.IsSplitterFixed = false;
				// Math.Min keeps the bottom panel at least cMinButtonBarHeight tall when 3/5 or
				// 2/5 of the height would leave less. Unlike the other layouts, FixedPanel is not
				// set here.
				this.SplitContainer1.SplitterDistance = Math.Min(DistancePercentage, this.SplitContainer1.Height - cMinButtonBarHeight); // 46
				this.SplitContainer1.IsSplitterFixed = true;
			}
			finally
			{
				ResumeLayout(true);
			}
        }

		// Hier nachfolgend die Id des zu fokusierenden Hauptwidgets definieren, damit der Benutzer gleich das erste Eingabeelement geboten wird!
        protected override void OnShown(EventArgs e)
        {
            // The CanFocus guards skip controls that are hidden or disabled in the current layout.
            // base.OnShown runs afterwards, so Shown handlers already see the chosen focus.
            switch( this.ConfigId )
            {
                case "Grundeinstellung+Alle":
                    if( this.ListKategorie.CanFocus ) this.ListKategorie.Focus();
                    break;

                case "Netzwerk":
                    if( this.GrpBoxAktualisierungModus.CanFocus ) this.GrpBoxAktualisierungModus.Focus();
                    break;

                case "Sucheinstellungen":
                    if( this.GrpBoxSuchModus.CanFocus ) this.GrpBoxSuchModus.Focus();
                    break;

                case "Vorgang_Vorgangsnummern":
				case "Vorgang_Typ":
				case "Artikel_Preisgruppen":
				case "Person_Kundennummern":
				case "Vorgang_Waehrung":
                    if( this.DGV_Details.CanFocus ) this.DGV_Details.Focus();
                    break;

				default:
                    if( this.ButtonNew.CanFocus ) this.ButtonNew.Focus();
                    break;
            }
            base.OnShown(e);
        }
		#endregion customHandler
		
		#region basicCustomRoutines
		
		/// <summary>
		/// Key of the selected category's data set; it feeds GetDataSetURI, and filter_DetailData
		/// does nothing while it is empty.
		/// </summary>
		public string DataSetKey
		{
			get
			{
				string val = string.Empty;
				if( this.ListKategorie.SelectedIndex >= 0 )
					val = ((DataRowView)this.ListKategorie.Items[ this.ListKategorie.SelectedIndex ]).Row[ Settings.ColName_DataSetKey ].ToString();
				return val;
			}
		}

		public string ConfigName
		{
			get
			{
				string val = string.Empty;
				if( this.ListKategorie.SelectedIndex >= 0 )
					val = ((DataRowView)this.ListKategorie.Items[ this.ListKategorie.SelectedIndex ]).Row[ Settings.ColName_Config ].ToString();
				return val;
			}
		}
		
		public string TableName
		{
			get
			{
				string val = string.Empty;
				if( this.ListKategorie.SelectedIndex >= 0 )
					val = ((DataRowView)this.ListKategorie.Items[ this.ListKategorie.SelectedIndex ]).Row[ Settings.ColName_Table ].ToString();
				return val;
			}
		}
		
		public string SortFieldName
		{
			get
			{
				string val = string.Empty;
				if( this.ListKategorie.SelectedIndex >= 0 )
					val = ((DataRowView)this.ListKategorie.Items[ this.ListKategorie.SelectedIndex ]).Row[ Settings.ColName_SortField ].ToString();
				return val;
			}
		}
		
		/// <summary>
		/// Unboxing cast of the selected row's editor-type id; it throws if the column holds DBNull
		/// or a non-int value. It is 0 when nothing is selected.
		/// </summary>
		public int EditorTyp
		{
			get
			{
				int val = 0;
				if( this.ListKategorie.SelectedIndex >= 0 )
					val = (int)((DataRowView)this.ListKategorie.Items[ this.ListKategorie.SelectedIndex ]).Row["SettingsEditorTyp_FixedChoiceID"];
				return val;
			}
		}

		/// <summary>
		/// Sorts ascending on the sort field of the selected category's table.
        /// </summary>
		protected override SORT GetSorting()
		{
			// Without both a table and a sort field there is no sort; null is returned instead of
			// a half-built SORT.
			if( string.IsNullOrEmpty(this.SortFieldName) || string.IsNullOrEmpty(this.TableName) )
				return null;
			
			return new SORT( new ASC<string>( new FULLYQUALIFIEDFIELD<string>( this.TableName, this.SortFieldName ) ) );
		}
		
		protected override string GetDataSetURI ()
        {
            // Builds "CompanyId.PluginId_DataSetKey"; company "A", plugin "B" and key "K" give
            // "A.B_K", resolved under the "Allgemein" working-mask target.
            string name = base.PluginInit.CompanyId + "." + base.PluginInit.PluginId + "_" + DataSetKey;
            return OfficeKitHelpers.GetDataSetURI( OfficeKitHelpers.DataSetTarget.WorkingMask, ((IPluginHelperHandling)this).GetPluginInfo(), name, "Allgemein" );
        }
		
		/// <summary>
		/// Order matters: the filter is applied to whatever binding source the grid holds at that
		/// point, after the data is loaded and before it is shown.
		/// </summary>
		private void load_Details()
        {
            load_DetailData();
            filter_DetailData();
            show_DetailData();
        }
		
		private void filter_DetailData()
        {
            // With no category selected, the grid's current filter is left untouched.
            if ( string.IsNullOrEmpty( this.DataSetKey ) ) return;

            StringBuilder sb = new StringBuilder();
			
		    // FixedChoice tables hide rows whose _Geloescht column is true.
		    if(this.TableName.EndsWith("_FixedChoice"))
			{
	            if (sb.Length > 0) sb.Append(" AND ");
				sb.Append("_Geloescht = false");
			}
            
		    // Each clause is prefixed with " AND " once sb has content, so the clauses combine. A
		    // FixedChoice table not in the exclusion list gets "_Geloescht = false AND <id
		    // column><>1".
		    if(this.TableName.EndsWith("_LookUp") ||
		    	this.TableName.EndsWith("_Choice") ||
		    	this.TableName.EndsWith("_FixedChoice") )
			{
		    	// These three tables keep their row with ID 1 visible; every other LookUp, Choice
		    	// or FixedChoice table hides it.
		    	if( ( this.TableName != "TWaehrung_FixedChoice" ) &&
		    	    ( this.TableName != "TArtikelPreisGruppe_FixedChoice" ) &&
		    	    ( this.TableName != "TVorgangTyp_FixedChoice" ) )
		    	{
		            if (sb.Length > 0) sb.Append(" AND ");
					sb.Append( this.GetIDColumnName() );
					sb.Append( "<>1" );
		    	}		    	
			}
		    
		    // The payment-type and surcharge/discount tables also hide the row with ID 2.
		    if(this.TableName == TableName_TVorgangZahlungsArt_FixedChoice || this.TableName == TableName_TVorgangZuschlagAbzugArt_LookUp)
			{
	            if (sb.Length > 0) sb.Append(" AND ");
				sb.Append( this.GetIDColumnName() );
				sb.Append( "<>2" );		    	
			}
        
            ((BindingSource)this.DGV_Details.DataSource).Filter = sb.ToString();
        }
        
        /// <summary>
        /// Builds a new binding source over TableName in the given data set and attaches it to the
        /// grid. The grid keeps its previous source until the binding source is fully configured.
        /// </summary>
        private void set_DetailData(DataSet dataSet) 
        {
            OKBindingSource bs = new OKBindingSource();
            // The old IsRefreshing value is stored in Helper and restored in the outer finally, so
            // a nested call does not clear a refresh flag set by its caller.
            this.Helper = this.IsRefreshing;
            // Verhindert, dass Code mit der DataSource = bs(OKBindingSource) zu voreilig in einer Maske ausgeführt wird!
            this.IsRefreshing = true;
            try
            {
                this.DGV_Details.SuspendPaint();
                try 
                {
                    this.DGV_Details.AutoGenerateColumns = true;  
                    bs.DataMember = this.TableName;
                    bs.DataSource = dataSet;
                    if( this.ConfigId == "Vorgang_Vorgangsnummern" )
                    {
                    	// Process-number rows are sorted by the sorting column first, then by the
                    	// type display column.
                    	bs.Sort = string.Format("[{0}] ASC, [{1}] ASC", VorgangNrSorting, VorgangNrTypGridDisplayName);
                    }
                    this.DGV_Details.DataSource = bs;
                    if( this.ConfigId == "Vorgang_Vorgangsnummern" )
	                    this.DGV_Details.Columns[ VorgangNrTypGridDisplayName ].DisplayIndex = 0;
				}
				finally
				{
					DGV_Details.ResumePaint( true );
				}
                // Runs after painting has resumed but while IsRefreshing is still true.
                this.DGV_Details.SetLastState();
            }
            finally
            {
            	this.IsRefreshing = this.Helper;
            }
        }

        #endregion basicCustomRoutines
        
	}
}
