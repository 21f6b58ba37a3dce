/*
 * Serves as the base of generated business classes, each instance wrapping one DataRow of a
 * DataTable. Generated property getters and setters call GetProperty and SetProperty with a column
 * ordinal. These raise per-column events stored in EventArrays, write through the row with
 * BeginEdit and EndEdit, and notify PropertyChanged. The row is resolved lazily from _DataTable
 * and _RowIndex, which generated constructors set by calling SetDataTable before SetRowIndex; an
 * out-of-range index creates a new row filled with defaults. Child relations become detail lists
 * filtered by this row's key values and refreshed when those keys change, while parent relations
 * become cached ChoiceBusinessObject instances. Validation runs through the type descriptors and
 * is surfaced via IDataErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using IxvoTia.OfficeKit.Business.TypeDescription;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
using System.ComponentModel;
using IxvoTia.OfficeKit.Business.Validation;
using System.Text;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using SimmoTech.Utils.Serialization;
using static IxvoTia.OfficeKit.Shared.DataRowErrorHandling;
using System.Xml;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{

    /// <summary>
    /// Base class for our Business classes that wrap a DataRow of a DataTable.
    /// </summary>
    [System.Security.Permissions.ReflectionPermission(SecurityAction.Demand, Flags = ReflectionPermissionFlag.ReflectionEmit)]
    [ReflectionPermission(System.Security.Permissions.SecurityAction.Deny, Flags = ReflectionPermissionFlag.MemberAccess)]
    public partial class BusinessClassBase
        : INotifyPropertyChanged, IEditableObject, IDataErrorInfo, IValidationManager, IBusinessTypeDescriptor, IBusinessTypeDescriptorSources, IBusinessEventArrays, IFastSerializeAsNull
    {
        public const string ROWSBO = "__RowsBusinessObject";

        /// <summary>
        /// True while _SetProperty writes, so the table's ColumnChanged and RowChanged handlers
        /// skip this object's own writes; SetProperty raises afterChange itself.
        /// </summary>
        private bool IsInsideSet;
        /// <summary>
        /// Keyed by index into _DataTable.ChildRelations. RefreshDetails can move entries to
        /// negative keys, and FillDetailList skips those.
        /// </summary>
        private Dictionary<int, BusinessClassCollection> Details;
        /// <summary>
        /// Keyed by index into _DataTable.ParentRelations, the same index compiled into the
        /// generated choice getters.
        /// </summary>
        private Dictionary<int, ChoiceBusinessObject> Choices;

        #region private getters

        /// <summary>
        /// Resolved once and cached; SetRowIndex clears _DataRow to force a new lookup.
        /// </summary>
        private DataRow DataRow
        {
            get
            {
                if (_DataRow == null & _DataTable != null)
                {
                    // An index outside the table, such as -1 from BusinessClassFactoryNew, creates
                    // a new row instead.
                    if (_RowIndex >= 0 & _RowIndex < _DataTable.Rows.Count)
                    {
                        _DataRow = _DataTable.Rows[_RowIndex];
                    }
                    else
                    {
                        // Defaults are written through _SetProperty, whose exit() adds the
                        // still-detached row to the table, so a new row joins the table at its
                        // first write. Nullable columns get DBNull, and other non-unique columns
                        // get their default. Unique columns without auto-increment get getUnique,
                        // and unique auto-increment columns are left to the table.
                        _DataRow = _DataTable.NewRow();
                        foreach (DataColumn c in _DataTable.Columns)
                            if (c.AllowDBNull)
                                this._SetProperty(c.Ordinal, DBNull.Value);
                            else if (!c.Unique)
                                this._SetProperty(c.Ordinal, getDefault(c.DataType, c.DefaultValue));
                            else if (!c.AutoIncrement)
                                this._SetProperty(c.Ordinal, getUnique(c));
                    }
                }
                
                return _DataRow;
            }
        }
        /// <summary>
        /// Adds one to the value in the table's last row by position, for int and byte columns
        /// only. If the last row holds 41, the result is 42. An empty table or any other type falls
        /// back to getDefault.
        /// </summary>
        private object getUnique(DataColumn Col)
        {
            if (_DataTable.Rows.Count == 0)
                return getDefault(Col.DataType, Col.DefaultValue);
            if (Col.DataType == typeof(int))
                return ((int)_DataTable.Rows[_DataTable.Rows.Count - 1][Col] + 1);
            else if (Col.DataType == typeof(byte))
                return ((byte)_DataTable.Rows[_DataTable.Rows.Count - 1][Col] + 1);
            else
                return getDefault(Col.DataType, Col.DefaultValue);
        }

        #endregion

        #region protected Getter & Setter

        /// <summary>
        /// beforeGet and afterGet handlers for this column run around the raw read, which maps
        /// DBNull to a default.
        /// </summary>
        [System.Security.SecurityCritical]
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        protected object GetProperty(int PropertyIndex)
        {
            OnBeforePropertyGet(PropertyIndex);
            object r = this._GetProperty(PropertyIndex);
            OnAfterPropertyGet(PropertyIndex);
            return r;
        }
        [System.Security.SecurityCritical]
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        protected void SetProperty(int PropertyIndex, object value)
        {
            // The current value is compared as _GetProperty returns it, so DBNull compares as the
            // type default. For example, a null Int32 column without DefaultValue reads -1, and
            // setting it to -1 does nothing.
            BeforePropertySetExtraArg XArg = new BeforePropertySetExtraArg(_GetProperty(PropertyIndex), value);
            
            if (!object.Equals(XArg.actualValue, XArg.newValue))
            {

                OnBeforePropertySet(PropertyIndex, XArg);
                // This second comparison lets a beforeChange handler that makes newValue equal
                // actualValue suppress both the write and afterChange.
                if (!object.Equals(XArg.actualValue, XArg.newValue))
                {
                    this._SetProperty(PropertyIndex, XArg.newValue);

                    OnAfterPropertySet(PropertyIndex);
                }
            }
        }

        /// <summary>
        /// Each write is wrapped in BeginEdit and EndEdit, so it is committed at once, and a
        /// detached row is added to the table. No before or after events are raised here.
        /// </summary>
        protected void _SetProperty(int PropertyIndex, object value)
        {
            this.init();
            // Set before the write, because assigning the column fires ColumnChanged
            // synchronously.
            IsInsideSet = true;
            try
            {

                if (value is DateTime && ((DateTime)value) == DateTime.MinValue)
                {
                    // DateTime.MinValue is stored as DBNull
                    DataRow[PropertyIndex] = DBNull.Value;
                }
                else
                {
                    DataRow[PropertyIndex] = value;
                }

            }
            finally
            {
                // Reset in finally, so a failing assignment (wrong type, constraint) does not
                // leave change events muted.
                IsInsideSet = false;
                exit();
            }
        }

        /// <summary>
        /// DBNull is never returned; it is replaced by the column's default or the type default.
        /// </summary>
        protected object _GetProperty(int PropertyIndex)
        {
            object r = DataRow[PropertyIndex];
            if (r == DBNull.Value)
            {
                r = this.getDefault(_DataTable.Columns[PropertyIndex].DataType, _DataTable.Columns[PropertyIndex].DefaultValue);
            }
            return r;
        }
        /// <summary>
        /// A column DefaultValue wins; otherwise the match is on Type.Name, and types without a
        /// case give null. An Int32 column without a default reads -1 when null.
        /// </summary>
        private object getDefault(Type DataType, object DataDefault)
        {
            if (DataDefault != null && DataDefault != DBNull.Value) return DataDefault;
            switch (DataType.Name)
            {
                case "String": return string.Empty;
                case "Decimal": return (new decimal(0));
                case "Integer": return -1;
                case "Int32": return -1;
                case "Float": return 0f;
                case "Double": return 0d;
                case "Boolean": return false;
                case "Byte[]": return new byte[] { };
                case "Byte": return (Byte)0;
                case "DateTime": return DateTime.MinValue;
                default: return null;
            }
        }

        /// <summary>
        /// Checks that each cached detail list's key still names a child relation whose child table
        /// matches the list's DataMember. A mismatched entry is re-keyed to the relation found by
        /// child table name, or to a negative key when none exists. Every list is then refilled.
        /// The stacks collect changes because the dictionary cannot be modified while it is
        /// enumerated.
        /// </summary>
        protected void RefreshDetails()
        {
            Stack<KeyValuePair<int, BusinessClassCollection>> Remove = new Stack<KeyValuePair<int, BusinessClassCollection>>();
            Stack<KeyValuePair<int, BusinessClassCollection>> ReAdd = new Stack<KeyValuePair<int, BusinessClassCollection>>();
            Dictionary<string, DataRelation> DataRelationAccess = null;
            DataRelation DR;
            string DataMember;

            foreach (var BC_item in Details)
            {
                if (!string.IsNullOrEmpty(BC_item.Value.DataMember))
                {
                    DR = null;
                    // A key that is no longer a valid index leaves DR null instead of throwing.
                    try { DR = _DataTable.ChildRelations[BC_item.Key]; }
                    catch { }
                    DataMember = DR != null ? DR.ChildTable.TableName : null;
                    if (!string.Equals(BC_item.Value.DataMember, DataMember))
                    {
                        // The lookup by child table name is built only when a mismatch is found,
                        // and at most once per call.
                        if (DataRelationAccess == null)
                        {
                            DataRelationAccess = new Dictionary<string, DataRelation>();
                            foreach (DataRelation d_r in _DataTable.ChildRelations)
                            {
                                DataRelationAccess.Add(d_r.ChildTable.TableName, d_r);
                            }
                        }
                        if (!DataRelationAccess.TryGetValue(BC_item.Value.DataMember, out DR))
                            DR = null;
                        Remove.Push(BC_item);
                        // A negative key marks a lost relation: key k becomes -|k|, and 0 becomes
                        // int.MinValue + 2 so that it stays negative.
                        ReAdd.Push(new KeyValuePair<int, BusinessClassCollection>(
                            DR != null ? _DataTable.ChildRelations.IndexOf(DR) : (BC_item.Key != 0 ? -Math.Abs(BC_item.Key) : int.MinValue + 2),
                            BC_item.Value));
                    }
                }
            }
            while (Remove.Count > 0) Details.Remove(Remove.Pop().Key);
            {
                KeyValuePair<int, BusinessClassCollection> KVP;
                while (ReAdd.Count > 0)
                {
                    KVP = ReAdd.Pop();
                    Details.Add(KVP.Key, KVP.Value);
                }
                // Entries with negative keys make FillDetailList return false without touching
                // their list.
                foreach (var BC_item in Details)
                {
                    FillDetailList(BC_item.Key, BC_item.Value);
                }
            }
        }
        /// <summary>
        /// Builds a row filter equating each child column with the matching parent value of this
        /// row, for example [OrderId]=42 AND [Kind]='A''s'. Returns false for a negative index or
        /// when subscribed RelationDataRequest handlers leave Handled false.
        /// </summary>
        private bool FillDetailList(int RelationIndex, BusinessClassCollection BCC)
        {
            if (RelationIndex < 0) return false;
            BCC.SuspendListChangedEvents();
            try
            {
                DataRelation DR = _DataTable.ChildRelations[RelationIndex];
                DataTable ChildTable = DR.ChildTable;
                DataColumn[] ChildColumns = DR.ChildColumns;
                DataColumn[] ParentColumn = DR.ParentColumns;
                StringBuilder filter = new StringBuilder();
                List<object> ParentKeyColumnValues = new List<object>();
                object val;
                // GetProperty is used so that beforeGet and afterGet handlers also run for key
                // reads.
                val = GetProperty(ParentColumn[0].Ordinal);
                ParentKeyColumnValues.Add(val);
                filter.Append('[').Append(ChildColumns[0].ColumnName).Append("]=").Append(FilterValue(val));
                for (int i = 1; i < ChildColumns.Length; i++)
                {
                    val = GetProperty(ParentColumn[i].Ordinal);
                    ParentKeyColumnValues.Add(val);
                    filter.Append(" AND [").Append(ChildColumns[i].ColumnName).Append("]=").Append(FilterValue(val));
                }
                RelationDataRequestEventArgs ea = new RelationDataRequestEventArgs(ParentKeyColumnValues, DR);
                
                if (RelationDataRequest != null) // call handlers
                {
                    RelationDataRequest(this, ea);
                    // Returning here skips ResetBindings; the finally block still resumes list
                    // events.
                    if (!ea.Handled) return false;
                }

                // Any sort is removed before source and filter change, then restored afterwards.
                string sort = BCC.Sort;
                if (sort != null) BCC.RemoveSort();
                BCC.RemoveFilter();
                DataSet ds = ChildTable.DataSet;
                BCC.DataMember = ChildTable.TableName;
                BCC.DataSource = ds;
                BCC.Filter = filter.ToString();
                // Only the first column pair of the relation is recorded.
                BCC.DetailRelation = new KeyValuePair<string, object>(DR.ChildColumns[0].ColumnName, ParentKeyColumnValues[0]);
                if (sort != null) BCC.Sort = sort;
                // Removing before adding keeps exactly one RefreshDetailsTrigger per key column
                // across refills, since delegates with the same target and method compare equal.
                foreach (DataColumn dc in ParentColumn)
                {
                    ((IBusinessEventArrays)this).RemoveHandler(BusinessEventArrays.EventTypes.afterChange, dc.Ordinal, new EventHandler<EventArgs>(this.RefreshDetailsTrigger));
                    ((IBusinessEventArrays)this).AddHandler(BusinessEventArrays.EventTypes.afterChange, dc.Ordinal, new EventHandler<EventArgs>(this.RefreshDetailsTrigger));
                }
            }
            finally
            {
                BCC.ResumeListChangedEvents();
            }
            // A single reset is issued after events resume, so bound controls reload the
            // refiltered list once.
            BCC.ResetBindings(false);
            return true;
        }
        /// <summary>
        /// Runs after a parent key column changes, so detail lists follow the new key values.
        /// </summary>
        private void RefreshDetailsTrigger(object sender, EventArgs e)
        {
            RefreshDetails();
        }
        /// <summary>
        /// Strings are quoted with doubled apostrophes, so O'Neil becomes 'O''Neil'; other values
        /// are appended using their ToString text.
        /// </summary>
        private static object FilterValue(object val)
        {
            string s = val as string;
            return s != null ? "'" + s.Replace("'", "''") + "'" : val;
        }

        /// <summary>
        /// Created on first access per relation index and cached; generated detail getters pass the
        /// index fixed when the type was built.
        /// </summary>
        protected BusinessClassCollection GetDetails(int RelationIndex)
        {
            if (Details == null) Details = new Dictionary<int, BusinessClassCollection>();
            if (Details.ContainsKey(RelationIndex)) return Details[RelationIndex];
            DataRelation DR = _DataTable.ChildRelations[RelationIndex];
            Type BusinessClassType = BusinessClassTypeFactory(DR, DR.ChildTable.TableName, typeof(BusinessClassBase));
            BusinessClassCollection BCC = new BusinessClassCollection(BusinessClassType, DR.DataSet);
            FillDetailList(RelationIndex, BCC);
            Details.Add(RelationIndex, BCC);
            return BCC;
        }
        protected ChoiceBusinessObject GetChoice(string PropertyName, int RelationIndex)
        {
            if (Choices == null)
                Choices = new Dictionary<int, ChoiceBusinessObject>();
            if (Choices.ContainsKey(RelationIndex))
                return Choices[RelationIndex];
            // RelationIndex is the position in ParentRelations, matching what the generated choice
            // getter was built with.
            DataRelation DR = _DataTable.ParentRelations[RelationIndex];
            ChoiceBusinessObject CBO = new ChoiceBusinessObject(PropertyName, this, DR);
            // the new object's list reset may already have asked for (and cached) this choice
            if (Choices.ContainsKey(RelationIndex))
                return Choices[RelationIndex];
            Choices.Add(RelationIndex, CBO);
            return CBO;
        }

        #endregion

        #region public RelationDataRequest....

        /// <summary>
        /// An class implementation of the EventArgs that supplies the ParentColumns Value.
        /// </summary>
        public sealed class RelationDataRequestEventArgs : EventArgs
        {
            private List<object> _ParentKeyObjectValues;
            private DataRelation _Relation;
            /// <summary>
            /// A subscribed handler must set this to true, or FillDetailList leaves the list
            /// unfiltered and returns false.
            /// </summary>
            public bool Handled;

            /// <summary>
            /// C'tor
            /// </summary>
            /// <param name="ParentKeyObjectValues">The Value(s) from the ParentColumns of the relation</param>
            /// <param name="Relation">The Relation whose child rows are requested</param>
            public RelationDataRequestEventArgs(List<object> ParentKeyObjectValues, DataRelation Relation)
                : base()
            {
                _ParentKeyObjectValues = ParentKeyObjectValues;
                _Relation = Relation;
            }

            /// <summary>
            /// Value(s) from the ParentColumns of the relation
            /// </summary>
            public List<object> ParentKeyObjectValues { get { return _ParentKeyObjectValues; } }

            /// <summary>
            /// The Relation whose child rows are requested
            /// </summary>
            public DataRelation Relation { get { return _Relation; } }

        }
        /// <summary>
        /// A delegate definition for the EventHandler that will be called before a detail list is (re)filled.
        /// </summary>
        /// <param name="sender">The business object owning the detail list</param>
        /// <param name="e">The supplied argument</param>
        public delegate void RelationDataRequestHandler(object sender, RelationDataRequestEventArgs e);
        /// <summary>
        /// Raised before every detail refill, with this object as sender and the parent key values
        /// in order.
        /// </summary>
        public event RelationDataRequestHandler RelationDataRequest;

        #endregion

        #region IL code generation routines

        #region Factory variables...

        /// <summary>
        /// For Staging comfort we can namespace get the namespace out of here
        /// </summary>
        private const string NamespaceRoot = ".BusinessClasses.";  
        /// <summary>
        /// Name of the dynamic assembly created on the first factory call; generated types are
        /// looked up in its module by full name.
        /// </summary>
        private const string AssemblyName = "BusinessClasses";
        private const string ModuleName = "BusinessClassModule";
        /// <summary>
        /// Static, so all generated classes in the process share one dynamic assembly and module.
        /// </summary>
        private static AssemblyBuilder newBusinessAssembly = null;
        private static ModuleBuilder newBusinessModule = null;
        private static bool isInitialized = false;

        /// <summary>
        /// Binding Source have used to have a list of the properties (s. IBindingSource, IComponent, IBindingList, .....).
        /// If you use binding sources it is good for these wrappers to have them.
        /// This variable is only a cache (speedup for if ever needed)
        /// </summary>
        private List<String> PropertyNames;

        #endregion

        /// <summary>
        /// If the FW initializes us we might not have the DataTable at hand. We will read it and remind its index (s. DataTable get method).
        /// </summary>
        private DataTable _DataTable;

        /// <summary>
        /// We wrap a DataTable so we need this information to allow bindings.
        /// </summary>
        private DataRow _DataRow;

        /// <summary>
        /// We used the _DataTable as a template. This is the index of the row, we shall edit.
        /// </summary>
        private int _RowIndex;

        /// <summary>
        /// Passed back into GetActualDataErrorInfo on each change.
        /// </summary>
        private DataRowErrorInfo RowErrorInfoCache;

        /// <summary>
        /// Indices into EventArrays and the three static maps; the order here must match those
        /// maps.
        /// </summary>
        private const int beforeGet = 0;
        private const int afterGet = 1;
        private const int beforeChange = 2;
        private const int afterChange = 3;

        private const int contentChanged = 4;
        private const int validated = 5;
        private const int validating = 6;

        /// <summary>
        /// Length of EventArrays; adding an event type requires extending all three maps as well.
        /// </summary>
        private const int NumOfArrayEventTypes = 7;

        #region callbacks...

        /// <summary>
        /// Kept private and exposed only through the explicit INotifyPropertyChanged
        /// implementation.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }

        #endregion

        #region class constructor

        /// <summary>
        /// One slot per event type; the per-index lists are created on demand by EnsureEntryExists.
        /// </summary>
        public BusinessClassBase()
        {
            EventArrays = new List<EventHandler<EventArgs>>[NumOfArrayEventTypes];
        }

        #endregion

        #region trigger events

        /// <summary>
        /// EventIndex is the column ordinal, so handlers fire only for their own column.
        /// </summary>
        protected void OnBeforePropertyGet(int EventIndex)
        {
            ((IBusinessEventArrays)this).RaiseEvent(beforeGet, EventIndex, System.EventArgs.Empty);
        }
        protected void OnBeforePropertySet(int EventIndex, BeforePropertySetExtraArg XArg)
        {
            ((IBusinessEventArrays)this).RaiseEvent(beforeChange, EventIndex, XArg);
        }
        protected void OnAfterPropertyGet(int EventIndex)
        {
            ((IBusinessEventArrays)this).RaiseEvent(afterGet, EventIndex, System.EventArgs.Empty);
        }
        /// <summary>
        /// PropertyChanged is raised after the per-column handlers, using the name found by
        /// GetPropertyName.
        /// </summary>
        protected void OnAfterPropertySet(int EventIndex)
        {
            ((IBusinessEventArrays)this).RaiseEvent(afterChange, EventIndex, System.EventArgs.Empty);
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(GetPropertyName(EventIndex)));
        }
        /// <summary>
        /// On the first call, builds a list indexed by each property's sorting position, with nulls
        /// in the gaps. Positions 0 and 2 give [name0, null, name2]. When two properties share a
        /// position, the one enumerated later wins. An index past the list end throws.
        /// </summary>
        private string GetPropertyName(int Index)
        {
            if (PropertyNames == null)
            {
                PropertyInfo[] r = this.GetType().GetProperties();
                PropertyNames = new List<string>(r.Length);
                int index;
                BusinessPropertySortingIndexAttribute BPSIA;
                foreach (PropertyInfo pi in r)
                {
                    index = -1;
                    BPSIA = Attribute.GetCustomAttribute(pi, typeof(BusinessPropertySortingIndexAttribute), true) as BusinessPropertySortingIndexAttribute;
                    if (BPSIA != null) index = BPSIA.Position;

                    if (index > -1)
                    {
                        while (PropertyNames.Count <= index)
                            PropertyNames.Add(null);
                        PropertyNames[index] = pi.Name;
                    }
                }
            }
            return PropertyNames[Index];
        }
        #endregion

        #region SetDataTable()

        /// <summary>
        /// Sets the DataTable whose row is wrapped. Called by the generated constructors.
        /// </summary>
        /// <param name="DataTable">The Originating DataTable</param>
        protected void SetDataTable(DataTable DataTable)
        {
            // Handlers are detached from the previous table so events from it no longer reach this
            // object.
            if (_DataTable != null)
            {
                _DataTable.RowChanged -= _DataTable_RowChanged;
                _DataTable.ColumnChanged -= _DataTable_ColumnChanged;
            }

            _DataTable = DataTable;
            if (_DataTable != null)
            {
                _DataTable.RowChanged += _DataTable_RowChanged;
                _DataTable.ColumnChanged += _DataTable_ColumnChanged;
            }
        }

        private static FieldInfo inDataLoad = null;
        private static bool IsInDataLoad(System.Data.DataTable _DataTable)
        {
            if(inDataLoad == null)
            {
                inDataLoad = typeof(System.Data.DataTable).GetField("inDataLoad", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            if(inDataLoad != null)
            {
                ReflectionPermission RP = new ReflectionPermission(PermissionState.Unrestricted);
                RP.Assert();
                return (bool)inDataLoad.GetValue(_DataTable);
            }
            return false;
        }

        /// <summary>
        /// Turns changes made directly on the table to this object's row into afterChange events
        /// and PropertyChanged. _DataRow is null until it is resolved, so no events arrive before
        /// that.
        /// </summary>
        private void _DataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (!IsInsideSet && object.ReferenceEquals(e.Row, _DataRow))
            {
                OnAfterPropertySet(e.Column.Ordinal);
            }
        }

        /// <summary>
        /// Only a plain Change on a row with errors does anything here. Each column's errors become
        /// failed ValidationResults carrying the error XML, raised as validated on that column.
        /// </summary>
        void _DataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if(!IsInsideSet && object.ReferenceEquals(e.Row, _DataRow))
            {
                switch (e.Action)
                {
                    case DataRowAction.Nothing:
                    case DataRowAction.Delete:
                    case DataRowAction.Change | DataRowAction.Delete:
                    case DataRowAction.Delete | DataRowAction.Rollback:
                    case DataRowAction.Change | DataRowAction.Rollback:
                    case DataRowAction.Change | DataRowAction.Delete | DataRowAction.Rollback:
                    case DataRowAction.Commit:
                    case DataRowAction.Add:
                        break;
                    case DataRowAction.Change:
                        if (e.Row.HasErrors)
                        {
                            // The cache is passed in and the returned object is kept, so the next
                            // change reuses it.
                            RowErrorInfoCache = DataRowErrorInfo.GetActualDataErrorInfo(RowErrorInfoCache, e.Row);
                            ColumnTypeErrorDictionary CTED = RowErrorInfoCache.GetColumnTypedErrorInfos();
                            foreach (KeyValuePair<string, TypeErrorDictionary> kvp in CTED)
                            {
                                DataColumn DC = e.Row.Table.Columns[kvp.Key];
                                ValidationResultCollection VRC = new ValidationResultCollection();
                                foreach (KeyValuePair<string, XmlNode> kvp_err in kvp.Value)
                                {
                                    ValidationResult VR = new ValidationResult();
                                    VRC.Add(VR);
                                    VR.TypeOfValidation = ValidationResult.ValidationType.DataRowErrorXML;
                                    VR.Message = kvp_err.Value.OuterXml;
                                    VR.ValidationDescription = kvp_err.Key;
                                    VR.Result = false;
                                }
                                if (VRC.Count > 0)
                                    ((IBusinessEventArrays)this).RaiseEvent(validated, DC.Ordinal, new ValidationEventArgs(null, VRC));
                            }
                        }
                        break;
                    case DataRowAction.ChangeOriginal:
                    case DataRowAction.ChangeCurrentAndOriginal:
                    default:
                        break;
                }
            }
        }

        #endregion

        #region SetRowIndex()

        /// <summary>
        /// Set/ReSet the DataRow using the RowIndex inside the DataTable with the same number as RowIndex. Generated method.
        /// </summary>
        /// <param name="RowIndex">DataRowIndex in DataTable</param>
        /// <returns>true on successfule assignment, false otherwise</returns>
        /// <remarks>
        /// If the DataRow is set we use it directly. This method isless used as we want the DataTable to insert all new rows and manage the RowState.
        /// If the DataRow is set it's state must be managed on our own (s. GetRowIndex())
        /// </remarks>
        protected bool SetRowIndex(int RowIndex)
        {
            // Only the upper bound is checked; a negative index is accepted and later makes
            // DataRow create a new row. On false, the previous row and index stay as they were.
            if (RowIndex >= _DataTable.Rows.Count) return false;
            _RowIndex = RowIndex;
            _DataRow = null;
            return true;
        }

        /// <summary>
        /// Get the current RowIndex if we own the DataRow (it's not attached to any DataTableRowsCollection. If attached it returns FW. managed RowIndex
        /// </summary>
        /// <returns>description</returns>
        protected int GetRowIndex()
        {
            // Before the row is resolved, the stored index is returned; afterwards, its live
            // position in the table, or -1 if the row is not in it.
            if (_DataRow == null)
                return _RowIndex;
            else if (_DataTable != null)
                return _DataTable.Rows.IndexOf(_DataRow);
            return -1;
        }
        #endregion

        #endregion

        #region IEditableObject

        protected bool Editing
        {
            get { return editing; }
        }
        /// <summary>
        /// Replayed into the row by EndEdit; CancelEdit discards it.
        /// </summary>
        private Dictionary<int, object> EditTable = null;
        private bool editing = false;

        void IEditableObject.BeginEdit()
        {
            if (EditTable == null)
                EditTable = new Dictionary<int, object>();

            editing = true;
        }
        void IEditableObject.CancelEdit()
        {
            editing = false;

            if (EditTable != null)
                EditTable.Clear();
            EditTable = null;
        }
        void IEditableObject.EndEdit()
        {
            editing = false;

            // Values are written with _SetProperty, so they bypass before and after change events
            // and the equality check.
            if (EditTable != null)
                foreach (KeyValuePair<int, object> k in EditTable)
                    _SetProperty(k.Key, k.Value);
        }
        #endregion

        #region Edit Row State Management

        // Edit Row State Management example:
        //  Us <---> init() ---> exit() ----> <DataRowState>
        //
        // And when we are told to discard the initialize()d DataRow then:
        //
        //  Us <---> init() ---> discard() -> <DataRowState> = Detached

        private void init()
        {
            // Opens an edit on the row, which resolves it first if needed.
            DataRow.BeginEdit();
        }

        /// <summary>
        /// A detached row must be added to the table before EndEdit so that its values become part
        /// of the table.
        /// </summary>
        private void exit()
        {
            DataRow r = DataRow;
            if (r.RowState == DataRowState.Detached)
                _DataTable.Rows.Add(r);
            DataRow.EndEdit();
        }

        private void discard()
        {
            DataRow.CancelEdit();      // will discard changes
        }

        /// <summary>
        /// Commits the pending edit and immediately opens a new one, so the row stays in edit mode;
        /// Close commits without reopening.
        /// </summary>
        public void Save()
        {
            exit();
            init();
        }

        public void Close()
        {
            exit();
        }

        public void Cancel()
        {
            discard();
        }

        /// <summary>
        /// Inserts a still-detached row into the table without opening an edit.
        /// </summary>
        public void Add()
        {
            DataRow r = DataRow;
            if (r.RowState == DataRowState.Detached)
                _DataTable.Rows.Add(r);
        }

        /// <summary>
        /// An Added row is removed outright, leaving nothing to send on update. Unchanged and
        /// Modified rows are only marked Deleted, so the deletion is kept for the update. Other
        /// states are ignored.
        /// </summary>
        public void Delete()
        {
            DataRow r = DataRow;
            switch (r.RowState)
            {
                case DataRowState.Added:
                    _DataTable.Rows.Remove(r);
                    return;
                case DataRowState.Unchanged:
                    r.Delete();
                    return;
                case DataRowState.Modified:
                    r.Delete();
                    return;
                case DataRowState.Deleted:
                case DataRowState.Detached | DataRowState.Unchanged:
                default:
                    return;
            }
        }
        #endregion

        #region IDataErrorInfo Implementation

        /// <summary>
        /// Validates every plain, choice and detail property into one collection and joins all
        /// messages.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                ValidationResultCollection VRC = new ValidationResultCollection();
                CallValidatorsOf(((IBusinessTypeDescriptor)this).GetProperties(), VRC);
                CallValidatorsOf(((IBusinessTypeDescriptor)this).GetChoiceProperties(), VRC);
                CallValidatorsOf(((IBusinessTypeDescriptor)this).GetDetailProperties(), VRC);
                return VRC.MessagesToString();
            }
        }
        private void CallValidatorsOf(IBusinessPropertyAccessCollection PAC, ValidationResultCollection Results)
        {
            foreach (IBusinessPropertyAccess p in PAC)
                ((IValidationManager)this).isValid(p, Results);
        }
        /// <summary>
        /// An unknown name gives an empty string; otherwise messages are returned only when
        /// validation fails.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                ValidationResultCollection Results = new ValidationResultCollection();
                
                IBusinessPropertyAccess p = FindPropertyByName(columnName);
                if (p == null)
                    return string.Empty;
                if (!((IValidationManager)this).isValid(p, Results))
                    return Results.MessagesToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Any exception from the name lookup is reported as null.
        /// </summary>
        private IBusinessPropertyAccess FindPropertyByName(string columnName)
        {
            IBusinessPropertyAccessCollection PAC = ((IBusinessTypeDescriptor)this).GetProperties();
            try
            {
                return (IBusinessPropertyAccess)PAC[columnName];
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region IValidationManager Implementation

        private event ValidatingEventHandler Validating;

        private event ValidatedEventHandler Validated;

        event ValidatingEventHandler IValidationManager.Validating
        {
            add
            {
                Validating += value;
            }
            remove
            {
                Validating -= value;
            }
        }

        event ValidatedEventHandler IValidationManager.Validated
        {
            add
            {
                Validated += value;
            }
            remove
            {
                Validated -= value;
            }
        }

        /// <summary>
        /// Runs in this order: the object's Validating, the property's validating and validated
        /// slots, then the object's Validated. Results may be shared across calls, as in the Error
        /// getter, so the return value counts every result already in the collection, not just this
        /// property's.
        /// </summary>
        bool IValidationManager.isValid(IPropertyAccess PA, ValidationResultCollection Results)
        {
            ValidationEventArgs VEA = new ValidationEventArgs(PA, Results);
         
            if (Validating != null)
                Validating(this, VEA);

            IPropertyAccessEventArraySupport EAS = (IPropertyAccessEventArraySupport)PA;
            // A negative index means the property has no per-property event slot, so only the
            // object-level events run.
            if (EAS.EventArrayIndex >= 0)
            {
                ((IBusinessEventArrays)this).RaiseEvent(validating, EAS.EventArrayIndex, VEA);
                ((IBusinessEventArrays)this).RaiseEvent(validated, EAS.EventArrayIndex, VEA);
            }
            
            if (Validated != null)
                Validated(this, VEA);

            return Results.Count == 0;
        }

        #endregion

        #region IBusinessTypeDescriptor & IBusinessEventArrays Implementation

        /// <summary>
        /// Created on first use by any of the four descriptor methods and then reused.
        /// </summary>
        private BusinessTypeDescriptor.BusinessAccessSources Sources;

        IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetProperties()
        {
            if (Sources == null)
                Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
            return BusinessTypeDescriptor.GetProperties(Sources);
        }
        IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetDetailProperties()
        {
            if (Sources == null)
                Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
            return BusinessTypeDescriptor.GetDetailProperties(Sources);
        }
        IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetChoiceProperties()
        {
            if (Sources == null)
                Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
            return BusinessTypeDescriptor.GetChoiceProperties(Sources);
        }

        IBusinessEventAccessCollection IBusinessTypeDescriptor.GetEvents()
        {
            if (Sources == null)
                Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
            return BusinessTypeDescriptor.GetEvents(Sources);
        }
        /// <summary>
        /// Uses the runtime type, so the generated column, detail and choice properties are
        /// included.
        /// </summary>
        PropertyInfo[] IBusinessTypeDescriptorSources.GetProperties()
        {
            return this.GetType().GetProperties();
        }
        EventInfo[] IBusinessTypeDescriptorSources.GetObjectEvents()
        {
            return this.GetType().GetEvents();
        }

        #region GetPropertyEvents

        EventInfo[] IBusinessTypeDescriptorSources.GetPropertyEvents(IBusinessPropertyAccessCollection Properties)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region EnsureEntryExists
        /// <summary>
        /// Pads the list with nulls up to EventIndex. For example, afterChange for ordinal 5 on an
        /// empty list grows it to six entries, with index 5 still null. Add, remove and raise all
        /// call this, so any non-negative index is valid.
        /// </summary>
        private void EnsureEntryExists(int EventTypeIndex, int EventIndex)
        {
            if (EventArrays[EventTypeIndex] == null)
                EventArrays[EventTypeIndex] = new List<EventHandler<EventArgs>>();
            while (EventArrays[EventTypeIndex].Count <= EventIndex)
                EventArrays[EventTypeIndex].Add(null);
        }
        #endregion

        #region EventsArray access
        /// <summary>
        /// Indexed as [event type][column ordinal or event index]; each entry is the combined
        /// handler for that column and event type.
        /// </summary>
        List<System.EventHandler<System.EventArgs>>[] EventArrays;

        #region generated code

        #region EventArrayTypeMap

        /// <summary>
        /// The position is an EventTypes value taken as an int; the element is the matching event
        /// type index.
        /// </summary>
        private static int[] EventArrayTypeMap = {
            beforeGet
            , afterGet
            , beforeChange
            , afterChange
            , contentChanged
            , validated
            , validating
        };

        #endregion

        #region EventArgTypesMap

        /// <summary>
        /// Event argument type per event type index; beforeChange carries
        /// BeforePropertySetExtraArg, and validating and validated carry ValidationEventArgs.
        /// </summary>
        private static Type[] EventArgTypesMap = {
            typeof(System.EventArgs)
            , typeof(System.EventArgs)
            , typeof(BeforePropertySetExtraArg)
            , typeof(System.EventArgs)
            , typeof(System.EventArgs)
            , typeof(ValidationEventArgs)
            , typeof(ValidationEventArgs)
        };

        #endregion

        #region EventInfoCreationHelper

        /// <summary>
        /// Builds the EventInfo for each event type index with the matching argument type.
        /// </summary>
        private static BusinessEventArrays.GetEventInfoDelegate<System.EventArgs>[] EventInfoCreationHelper = {
            BusinessEventArrays.GetEventInfo<System.EventArgs>
            , BusinessEventArrays.GetEventInfo<System.EventArgs>
            , BusinessEventArrays.GetEventInfo<BeforePropertySetExtraArg>
            , BusinessEventArrays.GetEventInfo<System.EventArgs>
            , BusinessEventArrays.GetEventInfo<System.EventArgs>
            , BusinessEventArrays.GetEventInfo<ValidationEventArgs>
            , BusinessEventArrays.GetEventInfo<ValidationEventArgs>
        };

        #endregion
    
        #endregion

        /// <summary>
        /// The handler is combined into the single delegate stored for this event type and index.
        /// </summary>
        void IBusinessEventArrays.AddHandler(int EventTypeIndex, int EventIndex, Delegate Handler)
        {
            EnsureEntryExists(EventTypeIndex, EventIndex);
            EventArrays[EventTypeIndex][EventIndex] = (System.EventHandler<System.EventArgs>)
                Delegate.Combine(EventArrays[EventTypeIndex][EventIndex], Handler);
        }
        void IBusinessEventArrays.AddHandler(BusinessEventArrays.EventTypes EventType, int EventIndex, Delegate Handler)
        {
            ((IBusinessEventArrays)this).AddHandler(((IBusinessEventArrays)this).MapToEventTypeIndex(EventType), EventIndex, Handler);
        }
        void IBusinessEventArrays.RemoveHandler(BusinessEventArrays.EventTypes EventType, int EventIndex, Delegate Handler)
        {
            ((IBusinessEventArrays)this).RemoveHandler(((IBusinessEventArrays)this).MapToEventTypeIndex(EventType), EventIndex, Handler);
        }
        /// <summary>
        /// Removing an absent handler leaves the stored delegate unchanged.
        /// </summary>
        void IBusinessEventArrays.RemoveHandler(int EventTypeIndex, int EventIndex, Delegate Handler)
        {
            EnsureEntryExists(EventTypeIndex, EventIndex);
            EventArrays[EventTypeIndex][EventIndex] = (System.EventHandler<System.EventArgs>)
                Delegate.Remove(EventArrays[EventTypeIndex][EventIndex], Handler);
        }
        /// <summary>
        /// Handlers run synchronously with this object as sender; raising also pads the lists.
        /// </summary>
        void IBusinessEventArrays.RaiseEvent(int EventTypeIndex, int EventIndex, System.EventArgs Args)
        {
            EnsureEntryExists(EventTypeIndex, EventIndex);
            System.EventHandler<System.EventArgs> eH = EventArrays[EventTypeIndex][EventIndex];
            if (eH != null)
                eH(this, Args);
        }
        Type IBusinessEventArrays.GetEventArgsType(int EventTypeIndex)
        {
            return EventArgTypesMap[EventTypeIndex];
        }
        EventInfo IBusinessEventArrays.GetEventInfo(string Name, BusinessEventArrays.EventTypes ArrayEventType, int EventIndex)
        {
            return ((IBusinessEventArrays)this).GetEventInfo(Name, ((IBusinessEventArrays)this).MapToEventTypeIndex(ArrayEventType), EventIndex);
        }
        EventInfo IBusinessEventArrays.GetEventInfo(string Name, int EventTypeIndex, int EventIndex)
        {
            return EventInfoCreationHelper[EventTypeIndex](Name, EventTypeIndex, EventIndex);
        }
        /// <summary>
        /// Translates the public event type enum into an index into EventArrays.
        /// </summary>
        int IBusinessEventArrays.MapToEventTypeIndex(BusinessEventArrays.EventTypes ArrayEventType)
        {
            return EventArrayTypeMap[(int)ArrayEventType];
        }

        #endregion

        #endregion
    }
}
