using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A search definition shared by all plugins, named by GlobalSearchSessionName
    /// ("KIT.GlobalSearch.&lt;name&gt;" in the shared definitions folder). Its data base manager
    /// is that of the plugin owning the control it belongs to (Owner), else the default one of the
    /// selected database.
    /// </summary>
    [ToolboxItem(true)]
    public class OKSearchDataSetDefinition : OKSearchDataSetDefinitionBase
    {
        private DbManager.ISession _SearchSession;

        public OKSearchDataSetDefinition()
            : base()
        {
        }

        public OKSearchDataSetDefinition(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The control that uses the definition; the plugin window it lies on supplies the data
        /// base manager.
        /// </summary>
        [DefaultValue(null)]
        public Control Owner { get; set; }

        [Category("KIT.Data"), DefaultValue(null)]
        [Description("Name of the search definition shared by all plugins.")]
        public string GlobalSearchSessionName { get; set; }

        /// <summary>
        /// Free value for the user of the definition.
        /// </summary>
        [DefaultValue(0)]
        public int MyProperty { get; set; }

        protected override string GetSearchURI()
        {
            return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.ShareAssemblies,
                System.IO.Path.Combine(OfficeKitHelpers.GetSharedAssemblyStorageFolder(),
                    string.Format("{0}.GlobalSearch.{1}", OfficeKitHelpers.CompanyID, GlobalSearchSessionName)));
        }

        private IPluginHelperHandling FindOwnerPlugin()
        {
            for (Control c = Owner; c != null; c = c.Parent)
            {
                if (c is IPluginHelperHandling)
                    return (IPluginHelperHandling)c;
            }
            return null;
        }

        protected override DbManager.ISession GetSearchSession(string SearchURI, SORT Sorting)
        {
            if (_SearchSession == null)
            {
                IPluginHelperHandling handling = FindOwnerPlugin();
                DbManager manager = handling != null
                    ? (DbManager)handling.GetPluginInfo().ObjectBag.DataBaseManager
                    : Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", new object[] { PrincipalAccess.SelectedDataBase }) as DbManager;

                switch (Mode)
                {
                    case SearchSessionMode.Top:
                        _SearchSession = DbManager.CreateSearchTopSession(manager, SearchURI, Sorting, RowCount);
                        break;
                    case SearchSessionMode.Paged:
                        _SearchSession = DbManager.CreateSearchPagedSession(manager, SearchURI, Sorting, RowCount, 1);
                        break;
                    default:
                        _SearchSession = DbManager.CreateSearchSession(manager, SearchURI, Sorting);
                        break;
                }
            }
            return _SearchSession;
        }
    }
}
