using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Business
{
    public static class BusinessLogicFactory
    {
        public enum EventSourceTypes
        {
            undefined     = -1,
            BLVAR         = 0,
            GUI           = 1,
            BO            = 2
        }

        public enum PropertySourceTypes
        {
            undefined     = -1,
            BLVAR         = 0,
            GUI           = 1,
            BO            = 2
        }

        private static Dictionary<String, Type> AvailableTaskTypes;

        public static Dictionary<Assembly, Dictionary<String, Type>> PluginsAvailableTaskTypes { get; set; }
        static BusinessLogicFactory()
        {
            RemoteLoader.AssemblyInfo.CacheCallingAssembly();
        }

        public sealed class BusinessLogicContainer
        {
            private BusinessObjects.BusinessClassBase                          BusinessObject;
            private Logic.BusinessLogic                                          BusinessLogic;
            private Plugin.PluginInterfaces.IModelessUIPlugin BLConfig;
            private Configuration.BusinessLogicConfigCallback            Callback;
            

            public BusinessLogicContainer(BusinessObjects.BusinessClassBase BusinessObject, Logic.BusinessLogic BusinessLogic)
            {
                this.BusinessLogic = BusinessLogic;
                this.BusinessObject = BusinessObject;
            }

            public BusinessLogicContainer(BusinessObjects.BusinessClassBase BusinessObject, Logic.BusinessLogic BusinessLogic, Plugin.PluginInterfaces.IModelessUIPlugin BLConfig, Configuration.BusinessLogicConfigCallback Callback) : this(BusinessObject, BusinessLogic)
            {
                this.BLConfig = BLConfig;
                this.Callback = Callback;
            }

            public void InitTrigger()
            {
                this.BusinessLogic.InvokeInitializeTrigger();
            }

            public void Dispose()
            {
                this.BusinessLogic.SuspendEvents();
            }


            public void SuspendEvents()
            {
                this.BusinessLogic.SuspendEvents();
            }


            public void ResumeEvents()
            {
                this.BusinessLogic.ResumeEvents();
            }
        }

        /// <summary>
        /// Creates an instance of BusinessClassBase and the businesslogic operating on it.
        /// </summary>
        /// <param name="GUIProperties">GUIacessors made accessible for the businesslogic.</param>
        /// <param name="GUIEvents">GUIevents made accessible for the businesslogic.</param>
        /// <param name="DataBaseManager">The databasemanager that will be used during datasetcreation.</param>
        /// <param name="BODataSetConfigName">Filename of the datasetconfig to use.</param>
        /// <param name="BOBaseClassType">The type of the BusinessClassBase to create.</param>
        /// <param name="BusinessLogicConfigName">Filename wich will be used by the BLconfigurationCallback to save the BL to. </param>
        /// <returns>A container holding the references to BusinessLogic, BusinessClassBase and BusinesslogicConfigCallback and BLConfigPlugin.</returns>
        public static BusinessLogicContainer CreateBusinessLogic(Plugin.PluginInterfaces.IPlugin Owner, TypeDescription.AccessObjects.IPropertyAccessCollection GUIProperties, TypeDescription.AccessObjects.IEventAccessCollection GUIEvents, Plugin.PluginInterfaces.IDataBaseManager DataBaseManager, String BODataSetConfigName, Data.Conditions.SqlConditionObject<bool> BODSMainCondition, Type BOBaseClassType, String BusinessLogicConfigName)
        {
            Assembly OwnerAssembly = Owner.GetType().Assembly;
            String PluginFolder = GetPluginFolder(OwnerAssembly);
            
            System.Data.DataSet BODataSet = GetBODataSet(DataBaseManager, Path.Combine(PluginFolder, BODataSetConfigName), BODSMainCondition);

            return CreateBusinessLogic(Owner, GUIProperties, GUIEvents, BODataSet, BOBaseClassType, BusinessLogicConfigName);
        }

        public static BusinessLogicContainer CreateBusinessLogic(Plugin.PluginInterfaces.IPlugin Owner, TypeDescription.AccessObjects.IPropertyAccessCollection GUIProperties, TypeDescription.AccessObjects.IEventAccessCollection GUIEvents, System.Data.DataSet BODataSet, Type BOBaseClassType, String BusinessLogicConfigName)
        {
            Assembly OwnerAssembly = Owner.GetType().Assembly;
            String PluginFolder = GetPluginFolder(OwnerAssembly);

            List<Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertySources = new List<TypeDescription.AccessObjects.IPropertyAccessCollection>();
            PropertySources.Add(GUIProperties);

            List<Business.TypeDescription.AccessObjects.IEventAccessCollection> EventSources = new List<TypeDescription.AccessObjects.IEventAccessCollection>();
            EventSources.Add(GUIEvents);

            return CreateBusinessLogic(PropertySources, EventSources, OwnerAssembly, BODataSet, BOBaseClassType, CreateBusinessLogicConfigPath(PluginFolder, BusinessLogicConfigName));
        }

        private static String CreateBusinessLogicConfigPath(String LocationPath, String ConfigName)
        {
            if (!ConfigName.EndsWith(".BL", StringComparison.OrdinalIgnoreCase))
            {
                ConfigName += ".BL";
            }
            return Path.Combine(LocationPath, ConfigName);
        }

        /// <summary>
        /// Creates an instance of BusinessClassBase and the businesslogic operating on it.
        /// </summary>
        /// <param name="PropertySources">GUIacessors made accessible for the businesslogic.</param>
        /// <param name="EventSources">GUIevents made accessible for the businesslogic.</param>
        /// <param name="BOBaseClassType">The type of the BusinessClassBase to create.</param>
        /// <param name="BusinessLogicConfigPath">Fullpath wich will be used by the BLconfigurationCallback to save the BL to. </param>
        /// <returns>A container holding the references to BusinessLogic, BusinessClassBase, BusinesslogicConfigCallback and BLConfigPlugin.</returns>
        private static BusinessLogicContainer CreateBusinessLogic(List<Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertySources, List<Business.TypeDescription.AccessObjects.IEventAccessCollection> EventSources, Assembly PluginAssembly, System.Data.DataSet BODataSet, Type BOBaseClassType, String BusinessLogicConfigPath)
        {
            if (BODataSet == null)
            {
                throw new Exception("BusinessObject could not be created! DataSet missing!");
            }
            else
            {
                System.Data.DataTable MainTable = BODataSet.Tables[0];
                BusinessObjects.BusinessClassBase BusinessObject = BusinessObjects.BusinessClassBase.BusinessClassFactoryFirst(MainTable, BOBaseClassType);

                Business.TypeDescription.AccessObjects.IBusinessPropertyAccessCollection BusinessObjectProperties = new Business.TypeDescription.AccessObjects.IBusinessPropertyAccessCollection();

                AddPropertySources(BusinessObject, BusinessObjectProperties);

                PropertySources.Add(BusinessObjectProperties);

                Business.TypeDescription.AccessObjects.IBusinessEventAccessCollection BusinessObjectEvents = new Business.TypeDescription.AccessObjects.IBusinessEventAccessCollection();

                AddEventSources(BusinessObject, BusinessObjectEvents);

                EventSources.Add(BusinessObjectEvents);
                
                BusinessLogicContainer BLContainer = null;
                System.Threading.ReaderWriterLock BLSync = new System.Threading.ReaderWriterLock();

                String ConfigPath = Path.Combine(OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), BusinessLogicConfigPath);

                if (File.Exists(ConfigPath) && (Control.ModifierKeys != (Keys.Shift | Keys.Control)))
                {
                    Memento.IMemento BLCaretaker = Memento.Memento.Deserializer.FromDisk(ConfigPath, false);
                    Logic.BusinessLogic BusinessLogic = new IxvoTia.OfficeKit.Business.Logic.BusinessLogic(EventSources, PropertySources, BLCaretaker, BLSync);
                    BLContainer = new BusinessLogicContainer(BusinessObject, BusinessLogic);
                }
                else
                {
                    if (PluginsAvailableTaskTypes == null)
                    {
                        PluginsAvailableTaskTypes = new Dictionary<Assembly, Dictionary<String, Type>>();

                        if (AvailableTaskTypes == null)
                        {
                            AvailableTaskTypes = new Dictionary<String, Type>();
                            Logic.TaskList.AddAvailableTasksOfTaskDlls(AvailableTaskTypes);
                        }
                    }

                    Dictionary<String, Type> PluginAvailableTaskTypes;

                    if (!PluginsAvailableTaskTypes.TryGetValue(PluginAssembly, out PluginAvailableTaskTypes))
                    {
                        PluginAvailableTaskTypes = new Dictionary<String, Type>(AvailableTaskTypes);
                        Logic.TaskList.AddAvailableTasks(PluginAssembly, PluginAvailableTaskTypes);

                        PluginsAvailableTaskTypes.Add(PluginAssembly, PluginAvailableTaskTypes);
                    }
                    

                    try
                    {
                        CreateFullAccessTree(EventSources, PropertySources, BLSync);
                    }
                    catch
                    {
                        #if DEBUG
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                        #endif
                    }

                    int EventCount = EventSources.Count;
                    Configuration.ConfigEventAccessCollection[] ConfigEventCollection = new Configuration.ConfigEventAccessCollection[EventCount];

                    for (int EventsCounter = 0; EventsCounter < EventCount; EventsCounter++)
                    {
                        ConfigEventCollection[EventsCounter] = new Configuration.ConfigEventAccessCollection(EventSources[EventsCounter]);
                    }

                    int PropertyCount = PropertySources.Count;
                    Configuration.ConfigPropertyAccessCollection[] ConfigPropertyCollection = new Configuration.ConfigPropertyAccessCollection[PropertyCount];
                    for (int PropertyCounter = 0; PropertyCounter < PropertyCount; PropertyCounter++)
                    {
                        ConfigPropertyCollection[PropertyCounter] = new Configuration.ConfigPropertyAccessCollection(PropertySources[PropertyCounter], ConfigEventCollection[Math.Min(PropertyCounter, EventCount - 1)]);
                    }

                    Configuration.ConfigTaskInfoCollection ConfigTasks = new Configuration.ConfigTaskInfoCollection(PluginAvailableTaskTypes);

                    Logic.BusinessLogic BusinessLogic = new Logic.BusinessLogic(EventSources, PropertySources, BLSync);

                    Configuration.BusinessLogicConfigCallback Callback = new IxvoTia.OfficeKit.Business.Configuration.BusinessLogicConfigCallback(BusinessLogic, BusinessLogicConfigPath);

                    Plugin.PluginInterfaces.IModelessUIPlugin BLConfig = (Plugin.PluginInterfaces.IModelessUIPlugin) RemoteLoader.Loader.GetLocalLoader().CreatePluginInstance("KIT.BusinessLogicConfig.Default", new Object[] { (Configuration.IBusinessLogicConfigCallback) Callback, (ConfigPropertyCollection), (ConfigEventCollection), (ConfigTasks) });

                    if (BLConfig == null)
                    {
                        throw new Exception("Konfiguration der BusinessLogic wird benötigt!");
                    }

                    ((Plugin.HandlingInterfaces.IModelessDialogUIHandling)BLConfig).Start();

                    BLContainer = new BusinessLogicContainer(BusinessObject, BusinessLogic, BLConfig, Callback);
                }

                return BLContainer;
            }
        }

        private static void CreateFullAccessTree(List<Business.TypeDescription.AccessObjects.IEventAccessCollection> EventSources, List<Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertySources, System.Threading.ReaderWriterLock BLSync)
        {
            for (int Levelcounter = 0; Levelcounter < EventSources.Count; Levelcounter++)
            {
                List<OfficeKit.Business.TypeDescription.AccessObjects.IEventAccessCollection> EventLevels = new List<TypeDescription.AccessObjects.IEventAccessCollection>();
                List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels = new List<TypeDescription.AccessObjects.IPropertyAccessCollection>();
                
            try
                {
                CreateFullAccessTree(PropertySources[Levelcounter], EventLevels, PropertyLevels, BLSync);
                }
                catch
                {
                    #if DEBUG

                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }

                    #endif

                }
                for (int LevelCount = 0; LevelCount < EventLevels.Count; LevelCount++)
                {
                    foreach (OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventAccess in EventLevels[LevelCount])
                    {
                        EventSources[Levelcounter].Add(EventAccess);
                    }
                }

                for (int LevelCount = 0; LevelCount < PropertyLevels.Count; LevelCount++)
                {
                    foreach (OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess PropertyAccess in PropertyLevels[LevelCount])
                    {
                        PropertySources[Levelcounter].Add(PropertyAccess);
                    }
                }
            }
        }
        
        private static void CreateFullAccessTree(Business.TypeDescription.AccessObjects.IPropertyAccessCollection PropertySource, List<OfficeKit.Business.TypeDescription.AccessObjects.IEventAccessCollection> EventLevels, List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels, System.Threading.ReaderWriterLock BLSync)
        {
            Business.TypeDescription.AccessObjects.IPropertyAccessCollection NewLevels;

            foreach (OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess PA in PropertySource)
            {
                PA.SetBusinessLogicSync(BLSync);

                if (PA is OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)
                {
                    EventLevels.Add(((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)PA).GetEvents());

                    NewLevels = ((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)PA).GetProperties();
                    PropertyLevels.Add(NewLevels);
                    
                    if (NewLevels.Count > 0)
                    {
                        try
                        {
                        CreateFullAccessTree(NewLevels, EventLevels, PropertyLevels, BLSync);
                        }
                        catch
                        {

                            #if DEBUG

                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                            #endif

                        }
                    }

                    NewLevels = ((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)PA).GetChoiceProperties();
                    PropertyLevels.Add(NewLevels);

                    if (NewLevels.Count > 0)
                    {
                        try
                        {
                        CreateFullAccessTree(NewLevels, EventLevels, PropertyLevels, BLSync);
                        }
                        catch
                        {

                            #if DEBUG

                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                             #endif

                        }
                    }

                    NewLevels = ((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)PA).GetDetailProperties();
                    PropertyLevels.Add(NewLevels);

                    if (NewLevels.Count > 0)
                    {
                        try
                        {
                        CreateFullAccessTree(NewLevels, EventLevels, PropertyLevels, BLSync);

                        }
                        catch
                        {

                            #if DEBUG
                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                            #endif

                        }
                    }
                }
            }
        }

        private static void AddPropertySources(Business.TypeDescription.IBusinessTypeDescriptor SourceObject, Business.TypeDescription.AccessObjects.IPropertyAccessCollection TargetCollection)
        {
            foreach (Business.TypeDescription.AccessObjects.IPropertyAccess NewProperty in SourceObject.GetProperties())
            {
                TargetCollection.Add(NewProperty);
            }

            foreach (Business.TypeDescription.AccessObjects.IPropertyAccess NewProperty in SourceObject.GetChoiceProperties())
            {
                TargetCollection.Add(NewProperty);
            }

            foreach (Business.TypeDescription.AccessObjects.IPropertyAccess NewProperty in SourceObject.GetDetailProperties())
            {
                TargetCollection.Add(NewProperty);
            }
        }

        private static void AddEventSources(Business.TypeDescription.IBusinessTypeDescriptor SourceObject, Business.TypeDescription.AccessObjects.IEventAccessCollection TargetCollection)
        {
            foreach (Business.TypeDescription.AccessObjects.IEventAccess NewEvent in SourceObject.GetEvents())
            {
                TargetCollection.Add(NewEvent);
            }
        }

        /// <summary>
        /// Find EventAccess by EventName
        /// </summary>
        internal static Business.TypeDescription.AccessObjects.IEventAccess FindChildEventAccess(Business.TypeDescription.AccessObjects.IEventAccessCollection EventSources, Business.TypeDescription.AccessObjects.IPropertyAccessCollection PropertySources, String EventName, System.Threading.ReaderWriterLock BLSync)
        {
            List<OfficeKit.Business.TypeDescription.AccessObjects.IEventAccessCollection> EventLevels = new List<TypeDescription.AccessObjects.IEventAccessCollection>();
            List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels = new List<TypeDescription.AccessObjects.IPropertyAccessCollection>();
            Business.TypeDescription.AccessObjects.IEventAccess Result = null;
            Stack<String> PropertyNames = new Stack<String>();
            String[] Names = EventName.Split(new Char[] { '.' });
            StringBuilder TempName = new System.Text.StringBuilder();
            
            for (int NameCounter = 0; NameCounter < (Names.Length - 1); NameCounter++)
            {
                TempName.Append(Names[NameCounter]);
                PropertyNames.Push(TempName.ToString());
                TempName.Append('.');
            }

            Queue<String> RemainingNames = new Queue<String>();

            while (PropertyNames.Count > 0)
            {

                String PropertyName = PropertyNames.Pop();

                if (PropertySources.Contains(PropertyName))
                {
                    Business.TypeDescription.AccessObjects.IPropertyAccess ChildProperty = PropertySources[PropertyName];
                    ChildProperty.SetBusinessLogicSync(BLSync);

                    if (ChildProperty is OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)
                    {
                        Result = FindChildEventAccessR1((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)ChildProperty, EventName, RemainingNames, BLSync, EventLevels, PropertyLevels);
                        break;
                    }
                }

                RemainingNames.Enqueue(PropertyName);
            }

            for (int LevelCount = 0; LevelCount < EventLevels.Count; LevelCount++)
            {
                foreach (OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventAccess in EventLevels[LevelCount])
                {
                    EventSources.Add(EventAccess);
                }
            }

            for (int LevelCount = 0; LevelCount < PropertyLevels.Count; LevelCount++)
            {
                foreach (OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess PropertyAccess in PropertyLevels[LevelCount])
                {
                    PropertySources.Add(PropertyAccess);
                }
            }

            return Result;
        }

        private static Business.TypeDescription.AccessObjects.IEventAccess FindChildEventAccessR1(Business.TypeDescription.IBusinessTypeDescriptor BTD, String EventName, Queue<String> RemainingNames, System.Threading.ReaderWriterLock BLSync, List<OfficeKit.Business.TypeDescription.AccessObjects.IEventAccessCollection> EventLevels, List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels)
        {
            Business.TypeDescription.AccessObjects.IEventAccess Result = null;

            Business.TypeDescription.AccessObjects.IEventAccessCollection NewEventCollection = BTD.GetEvents();

            if (NewEventCollection.Contains(EventName))
            {
                EventLevels.Add(NewEventCollection);
                return NewEventCollection[EventName];
            }
                Business.TypeDescription.AccessObjects.IPropertyAccessCollection NewPropertyCollection;
                String[] RemainignNamesArray = RemainingNames.ToArray();
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                        NewPropertyCollection = BTD.GetDetailProperties();
                        break;
                    case 1:
                        RemainingNames = new Queue<string>(RemainignNamesArray);
                        NewPropertyCollection = BTD.GetChoiceProperties();
                        break;
                    case 2:
                        RemainingNames = new Queue<string>(RemainignNamesArray);
                        NewPropertyCollection = BTD.GetProperties();
                        break;
                    default:
                        RemainingNames = new Queue<string>(RemainignNamesArray);
                        NewPropertyCollection = BTD.GetProperties();
                            break;
                    }
                    

                    Result = FindChildEventAccessR2(EventName, RemainingNames, NewEventCollection, NewPropertyCollection, BLSync, EventLevels, PropertyLevels);
                    PropertyLevels.Add(NewPropertyCollection);

                    if (Result != null)
                    {
                        break;
                    }
                }
                EventLevels.Add(NewEventCollection);
                return Result;
            
        }

        private static Business.TypeDescription.AccessObjects.IEventAccess FindChildEventAccessR2(String EventName, Queue<String> Names, Business.TypeDescription.AccessObjects.IEventAccessCollection EventSources, Business.TypeDescription.AccessObjects.IPropertyAccessCollection PropertySources, System.Threading.ReaderWriterLock BLSync, List<OfficeKit.Business.TypeDescription.AccessObjects.IEventAccessCollection> EventLevels, List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels)
        {
            Queue<String> RemainingNames = new Queue<String>();
            Business.TypeDescription.AccessObjects.IEventAccess Result = null;
            
            while (Names.Count > 0)
            {
                String PropertyName = Names.Dequeue();

                if (PropertySources.Contains(PropertyName))
                {
                    Business.TypeDescription.AccessObjects.IPropertyAccess ChildProperty = PropertySources[PropertyName];

                    ChildProperty.SetBusinessLogicSync(BLSync);

                    if (ChildProperty is OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)
                    {
                        Result = FindChildEventAccessR1((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)ChildProperty, EventName, RemainingNames, BLSync, EventLevels, PropertyLevels);
                        break;
                    }
                }

                RemainingNames.Enqueue(PropertyName);
            }
            return Result;
        }

        /// <summary>
        /// Find PropertyAccess by PropertyName
        /// </summary>
        internal static Business.TypeDescription.AccessObjects.IPropertyAccess FindChildPropertyAccess(Business.TypeDescription.AccessObjects.IPropertyAccessCollection PropertySources, String PropertyName, System.Threading.ReaderWriterLock BLSync)
        {
            List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels = new List<TypeDescription.AccessObjects.IPropertyAccessCollection>();
            Business.TypeDescription.AccessObjects.IPropertyAccess Result = null;
            Stack<String> PropertyNames = new Stack<String>();
            String[] Names = PropertyName.Split(new Char[] { '.' });
            StringBuilder TempName = new System.Text.StringBuilder();

            for(int NameCounter = 0; NameCounter < (Names.Length - 1); NameCounter++)
            {
                TempName.Append(Names[NameCounter]);
                PropertyNames.Push(TempName.ToString());
                TempName.Append('.');
            }

            Queue<String> RemainingNames = new Queue<String>();

            while (PropertyNames.Count > 0)
            {

                String ChildPropertyName = PropertyNames.Pop();

                if (PropertySources.Contains(ChildPropertyName))
                {
                    Business.TypeDescription.AccessObjects.IPropertyAccess ChildProperty = PropertySources[ChildPropertyName];
                    ChildProperty.SetBusinessLogicSync(BLSync);

                    if (ChildProperty is OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)
                    {
                        Result = FindChildPropertyAccessR1((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)ChildProperty, PropertyName, RemainingNames, BLSync, PropertyLevels);
                        break;
                    }
                }

                RemainingNames.Enqueue(ChildPropertyName);
            }

            for (int LevelCount = 0; LevelCount < PropertyLevels.Count; LevelCount++)
            {
                foreach (OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess PropertyAccess in PropertyLevels[LevelCount])
                {
                    PropertySources.Add(PropertyAccess);
                }
            }

            return Result;
        }

        private static Business.TypeDescription.AccessObjects.IPropertyAccess FindChildPropertyAccessR1(Business.TypeDescription.IBusinessTypeDescriptor BTD, String PropertyName, Queue<String> RemainingNames, System.Threading.ReaderWriterLock BLSync, List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels)
        {
            Business.TypeDescription.AccessObjects.IPropertyAccess Result = null;

            Business.TypeDescription.AccessObjects.IPropertyAccessCollection NewPropertyCollection;
            
            for (int i = 0; i < 3; i++)
            {
                switch (i)
                {
                    case 0:
                        NewPropertyCollection = BTD.GetDetailProperties();
                        break;
                    case 1:
                        NewPropertyCollection = BTD.GetChoiceProperties();
                        break;
                    case 2:
                        NewPropertyCollection = BTD.GetProperties();
                            break;
                    default:
                        NewPropertyCollection = BTD.GetProperties();
                            break;
                }
            
                

                if (NewPropertyCollection.Contains(PropertyName))
                {
                    PropertyLevels.Add(NewPropertyCollection);
                    return NewPropertyCollection[PropertyName];
                }

                Result = FindChildPropertyAccessR2(PropertyName, new Queue<String>(RemainingNames), NewPropertyCollection, BLSync, PropertyLevels);
                PropertyLevels.Add(NewPropertyCollection);

                if (Result != null)
                {
                    return Result;
                }
            }
            return Result;
        }

        private static Business.TypeDescription.AccessObjects.IPropertyAccess FindChildPropertyAccessR2(String PropertyName, Queue<String> Names, Business.TypeDescription.AccessObjects.IPropertyAccessCollection PropertySources, System.Threading.ReaderWriterLock BLSync, List<OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessCollection> PropertyLevels)
        {
            Queue<String> RemainingNames = new Queue<String>();
            Business.TypeDescription.AccessObjects.IPropertyAccess Result = null;
            
            while (Names.Count > 0)
            {
                String ChildPropertyName = Names.Dequeue();

                if (PropertySources.Contains(ChildPropertyName))
                {
                    Business.TypeDescription.AccessObjects.IPropertyAccess ChildProperty = PropertySources[ChildPropertyName];

                    ChildProperty.SetBusinessLogicSync(BLSync);

                    if (ChildProperty is OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)
                    {
                        Result = FindChildPropertyAccessR1((OfficeKit.Business.TypeDescription.IBusinessTypeDescriptor)ChildProperty, PropertyName, RemainingNames, BLSync, PropertyLevels);
                        break;
                    }
                }

                RemainingNames.Enqueue(ChildPropertyName);
            }
            return Result;
        }

        private static System.Data.DataSet GetBODataSet(Plugin.PluginInterfaces.IDataBaseManager DataBaseManager, String DataSetConfigPath, Data.Conditions.SqlConditionObject<Boolean> mainCondition)
        {
            String configUri = Helpers.OfficeKitHelpers.GetDataSetURI(Helpers.OfficeKitHelpers.DataSetTarget.BOOutputDataSetTarget, DataSetConfigPath);

            return DataBaseManager.GetDataSet(configUri, mainCondition, null);
        }

        private static String GetPluginFolder(Assembly Assembly)
        {
            String ConfigPath = Assembly.CodeBase;

            if (ConfigPath.StartsWith("file:///"))
            {
                // "file:///C:/..." on Windows, "file:///usr/..." (the path keeps its leading slash) elsewhere
                ConfigPath = ConfigPath.Substring(Path.DirectorySeparatorChar == '\\' ? 8 : 7);
            }

            String AppDir = Application.StartupPath.Replace('\\', '/');

            if (ConfigPath.StartsWith(AppDir))
            {
                ConfigPath = ConfigPath.Substring(AppDir.Length + 1);
            }

            return Path.GetDirectoryName(ConfigPath);
        }


    }
}
