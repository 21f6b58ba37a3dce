#pragma warning disable 1591

namespace IxvoTia.Wo5.GUITools
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Reflection;
	using System.Linq;
	
	using IxvoTia.OfficeKit;
    using IxvoTia.OfficeKit.Data;
	using IxvoTia.OfficeKit.Data.Conditions;
	using IxvoTia.OfficeKit.Data.Conditions.Logic;
	using IxvoTia.OfficeKit.Data.Conditions.Compare;
	using IxvoTia.OfficeKit.Data.Conditions.Sorting;
	using IxvoTia.OfficeKit.Helpers;
	using IxvoTia.OfficeKit.Logon;
	using IxvoTia.OfficeKit.Plugin;
	using static IxvoTia.OfficeKit.Plugin.DbManager;
	using IxvoTia.OfficeKit.RemoteLoader;



    #region wo5.search

    /// <summary>
    /// Implementation of OKSearchDataSetDefinitionBase as a component. Use this one to display
    /// search results from the database depending on the item contexts in the DataGrid
    /// of OKSearchDataSetDefinitionBase.<br/>
    /// <br/> 
    /// Implementation of the Config-File to store the Session.<br/> 
    /// <br/> 
    /// See also OKIndexSearchDefinition
    /// </summary>
    [ToolboxItem(true)]
    [System.Drawing.ToolboxBitmap(typeof(OKDataBaseSearchDefinition_Lookup), "ToolboxBitmaps.Search.bmp")]
    public sealed class OKDataBaseSearchDefinition_Lookup : OKSearchDataSetDefinitionBase
    {
		private IxvoTia.OfficeKit.Plugin.DbManager.ISession _SearchSession;
		private string _DataSetKey;
		private System.ComponentModel.IContainer components;

		#region contructor
        /// <summary>
        /// Creates a component
        /// </summary>
        public OKDataBaseSearchDefinition_Lookup()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }
		#endregion contructor
		#region overridings
		/// <summary> 
		/// Klasen abgeleitet von OKSearchDataSetDefinitionBase müssen  diese Funktion implementieren
		/// </summary>
		/// <param name="SearchURI"></param>
		/// <param name="Sorting"></param>
		/// <returns></returns>
		protected override ISession GetSearchSession(string SearchURI, IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT Sorting)
		{
			// The session is created once and cached; later calls return it unchanged even if
			// SearchURI, Sorting, DataSetKey or the selected database differ, since only the first
			// call's values are used.
			if (this._SearchSession==null)
			{
				Loader lc = Loader.GetLocalLoader();
				// The plugin is created for the database selected at this moment. If the cast to
				// DbManager fails, db is null and is still passed on.
				DbManager db =  lc.CreatePluginInstance("KIT.DataBaseManager.Default", new object[] {PrincipalAccess.SelectedDataBase})  as DbManager;
				// The SearchURI argument is not used; the URI always comes from GetSearchURI, so
				// it follows DataSetKey at the moment of the first call.
				this._SearchSession = DbManager.CreateSearchSession(db, this.GetSearchURI(), Sorting);
			}
			return this._SearchSession;
        }

		/// <summary> 
		/// Produces the URI for the SearchSession. Default implementation is (by copyp) the Assembly's folder + SearchDefinitionFileName
		/// </summary>
		/// <returns></returns>
		protected override string GetSearchURI()
		{
			// The file is looked up beside the assembly that defines this component, not beside
			// the calling program.
			string setFolder = OfficeKitHelpers.GetAssemblyStorageFolder(this.GetType().Assembly);
			string xsdFiname = System.IO.Path.Combine(setFolder, this.SearchDefinitionFileName) ;
			return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.LoaderFile,xsdFiname);
		}
		#endregion overridings
		#region properties

		/// <summary>
		/// Read only. Bestimmt den Konfig-Dateinamen anhand der Properties.<br/> 
		/// Es wird eine Datei im Ressourcen-Ordner des Assemblies erzeugt, die mit der Loader-Konfig-Datei
		/// kompatibel ist.
		/// </summary>
		/// <value></value>
		[Description("Resulting FileName")]
		public string SearchDefinitionFileName 
		{
			get 
			{
				// With DataSetKey "Units" the name is "KIT.LookupSession.Units". A key holding
				// full stops would add further name segments, and a null key yields
				// "KIT.LookupSession." with an empty last segment.
				return string.Format("{0}.{1}.{2}", "KIT", 
					"LookupSession",
					this._DataSetKey);
			}
		}

		/// <summary>
		/// Daten-Key entspricht dem Key der zugehörenden Lookup-Definition
		/// </summary>
		/// <value></value>
		[Category("KIT.Data")]
		[Description("Key identifying a global Lookup (without full stops!)")]
		[DefaultValue(null)]
		public string DataSetKey
		{
			get
			{
				return this._DataSetKey;
			}
			set
			{
				// Changing the key after the first search has no effect on the cached session.
				this._DataSetKey = value;
			}
		}

		#endregion properties
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here; the cached search session is not
			// disposed.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
    }
    #endregion wo5.search
}

#pragma warning restore 1591
