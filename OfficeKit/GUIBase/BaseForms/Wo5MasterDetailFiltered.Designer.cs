using System;
using IxvoTia.OfficeKit.Krypton.Navigator;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{    
    public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IxvoTia.OfficeKit.Memento.IMementoOwner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private IxvoTia.Wo5.GUITools.OKBindingSource SubBindingSource;
        private IxvoTia.Wo5.GUITools.OKBindingSource MainBindingSource;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenu FilterContextMenu;
        protected IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager filteredDataSetManager;
        private IxvoTia.Wo5.GUITools.OKBindingSource HistoryMainBindingSource;
        private IxvoTia.Wo5.GUITools.OKBindingSource HistorySubBindingSource;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdSearch;
        private IxvoTia.Wo5.GUITools.OKCommand CmdPageConfig;
        private IxvoTia.Wo5.GUITools.OKCommand CmdResetConfig;
        private IxvoTia.Wo5.GUITools.OKPage kryptonPage1;
        private IxvoTia.Wo5.GUITools.OKNavigator DetailNavigator;
        private string mainPageName;
        private string lastDetailPageName;
        private IxvoTia.OfficeKit.Data.RefreshType ActualRefreshType;
        protected string InsideDbUpdate;
        private bool _InitFinished;
        private Wo5MasterDetailFiltered.MasterDetailMemento PendingPluginMemento;
        private bool IsHandlingPageChange;
        protected KryptonPage ActualPage;
        protected string ActualPageName;
        protected bool ResetConfigToDefault;
        private System.Threading.ManualResetEvent DataInitSync;
        private bool InitAbortRequestPending;
        private bool IsFininshingInit;
        private bool InitRequestedWhileFinishing;
        private static System.Collections.Generic.Dictionary<string, object> _PageMementoSyncLocks = new System.Collections.Generic.Dictionary<string, object>();
        private string _SettingsConfigPath;
        private System.Collections.Generic.Dictionary<string, IxvoTia.OfficeKit.Plugin.DbManager.ISession> DbSession4DataSetURL;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        override protected void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                foreach (String dataSetURL in this.DataSetKey2BindingSourceToDataGridMappings.Keys)
                {
                    this.UnbindForReninitialization(dataSetURL);
                }
                
                components.Dispose();
                try
                {
                    this.DisposeLoaderHelperRefreshServices();
                }
                catch
                {
                }

                if (this.DataInitSync != null)
                {
                    this.DataInitSync.Close();
                    this.DataInitSync = null;
                }

                if (this.Wo5MasterDetailFiltered_Created != null)
                {
                    this.Wo5MasterDetailFiltered_Created.Close();
                    this.Wo5MasterDetailFiltered_Created = null;
                }
            }

            if (this.DbSession4DataSetURL != null)
            {
                foreach (IxvoTia.OfficeKit.Plugin.DbManager.ISession session in this.DbSession4DataSetURL.Values)
                {
                    try
                    {
                        ((IDisposable)session).Dispose();
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("ERROR: Failed to Dispose DbSession from DbSession4DataSetURL");
                        System.Diagnostics.Trace.WriteLine(e.Message);
                        System.Diagnostics.Trace.WriteLine(e.StackTrace);
                    }
                }
                this.DbSession4DataSetURL = null;
            }

            base.Dispose( disposing );
        }
    }
}
