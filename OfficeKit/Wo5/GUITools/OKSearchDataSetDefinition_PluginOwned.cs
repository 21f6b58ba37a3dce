/*
 * Designer-aware search dataset definition that attaches itself to an owning plugin, builds a
 * plugin-scoped search URI and lazily creates one cached database search session. When the
 * component is sited in a designer, the Site setter calls GetServices, which finds the owner and
 * reports the Owner and OwnerInfo values to the designer. The Owner setter keeps an owner only if
 * it also implements IPluginHelperHandling. GetSearchSession takes its DbManager from that owner's
 * plugin info or from a locally loaded default manager, and picks the session kind from Mode.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5;

using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.Wo5.GUITools {
   [ToolboxBitmap(typeof(OKSearchDataSetDefinition_PluginOwned),"Search.bmp")]
   [ToolboxItem(true)]
   public sealed class OKSearchDataSetDefinition_PluginOwned : OKSearchDataSetDefinitionBase, INeedOwnedSearchDefinitionExtender {
      
      #region private vars
      private IPlugin _Owner;
      private IPluginHelperHandling _OwnerInfo;

      private bool _UseConfigId = false;
      private string _SearchSessionName = null;
      private DbManager.ISession _SearchSession = null;

      private IContainer components;
      #endregion

      public OKSearchDataSetDefinition_PluginOwned() {
         InitializeComponent();
      }

      /// <summary>
      /// Does nothing once an owner is set. It first asks the reference service which component
      /// this instance belongs to, then falls back to the first reference of type
      /// IPluginHelperHandling. Raising OnComponentChanged for both properties lets the designer
      /// record the resolved values.
      /// </summary>
      private void GetServices() {
         if (_Owner != null) {
            return;
         }


         IReferenceService refSvc = (IReferenceService)GetService(typeof(IReferenceService));
         IComponentChangeService componentChange = (IComponentChangeService)GetService(typeof(IComponentChangeService));

         if (refSvc != null) {
            IPlugin iPlugin = refSvc.GetComponent(this) as IPlugin;

            if (iPlugin == null) {
               // If the first reference is not an IPlugin, the cast yields null and Owner is
               // cleared.
               object[] references = refSvc.GetReferences(typeof(IPluginHelperHandling));

               if (references.Length > 0) {
                  iPlugin = references[0] as IPlugin;
               }
            }

            this.Owner = iPlugin;

            if (componentChange != null) {
               componentChange.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["Owner"], null, _Owner);
               componentChange.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["OwnerInfo"], null, _OwnerInfo);
            }
         }
      }

      public override ISite Site {
         get {
            return base.Site;
         }
         set {
            base.Site = value;

            // Lookup runs only while no owner is set, so an owner assigned earlier is kept.
            if (base.Site != null && _Owner == null) {
               this.GetServices();
            }
         }
      }

      [RefreshProperties(RefreshProperties.All)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [DefaultValue(null)]
      public IPlugin Owner {
         get {
            return _Owner;
         }
         // A new value drops the cached OwnerInfo so the getter derives it again. If the owner
         // does not implement IPluginHelperHandling, OwnerInfo is null and Owner is reset to null,
         // so assigning such a plugin leaves Owner null.
         set {
            if (value != _Owner) {
               _Owner = value;
               _OwnerInfo = null;
            }

            if (_Owner != null && this.OwnerInfo != null) {
               if (this.DesignMode) {
                  _Owner.GetType();
               }
            } else {
               _Owner = null;
            }
         }
      }

      public IPluginHelperHandling OwnerInfo {
         get {
            // Cast once from Owner and cached until Owner changes.
            if (_OwnerInfo == null) {
               _OwnerInfo = Owner as IPluginHelperHandling;
            }
            return _OwnerInfo;
         }
      }

      [DefaultValue(false)]
      [Description("True, if you want one SearchSessionDefintion per Plugins ConfigID.")]
      public bool UseConfigId {
         get {
            return _UseConfigId;
         }
         set {
            _UseConfigId = value;
         }
      }

      [Description("Short Name identifying the SearchSession within the Plugin")]
      [DefaultValue(null)]
      public string SearchSessionName {
         get {
            return _SearchSessionName;
         }
         set {
            _SearchSessionName = value;
         }
      }

      #region OKSearchDataSetDefinitionBase code

      protected override string GetSearchURI() {
         // With SearchSessionName "Orders" and ConfigurationId 3, UseConfigId gives "Orders_3";
         // otherwise the name is "Orders".
         string format = UseConfigId ? "{0}_{1}" : "{0}";

         // GetInitInfo must be assigned before a URI is built; without an OwnerInfo no plugin
         // info is passed to the call below.
         PluginHostInfo.PluginInitInfo info = GetInitInfo();
         IPluginHelperHandling ownerInfo = OwnerInfo;
         
         // The dataset is addressed as "CompanyId.PluginId" plus the session name built above.
         return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Plugin,
            ownerInfo != null ? ownerInfo.GetPluginInfo() : null,
            string.Format("{0}.{1}", info.CompanyId, info.PluginId),
            string.Format(format, SearchSessionName, info.ConfigurationId));
      }

      /// <summary>
      /// The first call creates the session and later calls return the cached one whatever Sorting
      /// is passed. The URI comes from GetSearchURI, not from the SearchURI argument.
      /// </summary>
      protected override DbManager.ISession GetSearchSession(string SearchURI, SORT Sorting) {
         if (_SearchSession == null) {
            // Reads the field rather than the property, so a manager is taken from the owner only
            // if OwnerInfo was already read through the property.
            IPluginHelperHandling handling = _OwnerInfo;

            DbManager manager = null;

            if (handling != null) {
               manager = (DbManager)handling.GetPluginInfo().ObjectBag.DataBaseManager;
            } else {
               // A result that is not a DbManager becomes null through the "as" cast.
               manager = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", new object[] { PrincipalAccess.SelectedDataBase }) as DbManager;
            }

            // Top and Paged sessions are limited by RowCount; any other mode creates an unlimited
            // search session.
            switch (Mode) {
               case SearchSessionMode.Top:
                  _SearchSession = DbManager.CreateSearchTopSession(manager, GetSearchURI(), Sorting, RowCount);
                  break;
               case SearchSessionMode.Paged:
                  _SearchSession = DbManager.CreateSearchPagedSession(manager, GetSearchURI(), Sorting, RowCount, 1);
                  break;
               default:
                  _SearchSession = DbManager.CreateSearchSession(manager, GetSearchURI(), Sorting);
                  break;
            }
         }

         return _SearchSession;
      }

      #endregion

      /// <summary>
      /// Not serialized by the designer, so it has to be assigned in code. GetSearchURI calls it
      /// without a null check.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public GetInitInfoDelegate GetInitInfo {
         get;
         set;
      }

      /// <summary>
      /// Disposes the designer container before the base class cleans up.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
   }
}
