/*
 * Represents one parent relation of a business object: a list of candidate parent rows bound to
 * the parent table, and the candidate currently chosen, kept in step with the owner's reference
 * column. Candidate lists are cached in the DataSet's ExtendedProperties by parent table name, so
 * all choice objects for the same DataSet and parent table share one BusinessClassCollection.
 * Selection flows both ways. Setting ChoiceIndex writes the chosen row's key into the owner's
 * column, and an afterChange on that column or a ListChanged on the list re-resolves the selection
 * through SetSelectedFromRefKey. Through the descriptor interfaces it exposes the selected
 * object's properties and events as forwarded members, using a temporary row when nothing is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
    public partial class BusinessClassBase
    {
        /// <summary>
        /// Wraps a parent relation of a business object: the list of possible parent rows and the selected one.
        /// </summary>
        public sealed class ChoiceBusinessObject : IBusinessTypeDescriptor, IBusinessTypeDescriptorSources, IBusinessTypeDescriptorForward
        {
            /// <summary>
            /// Key of the DataSet extended property holding the shared dictionary from parent table
            /// name to candidate list.
            /// </summary>
            private const string ChoiceHash = "ChoiceHash";

            /// <summary>
            /// Ordinal of the relation's first parent column in the parent table; a candidate's
            /// value in this column is what gets written into the owner's reference column.
            /// </summary>
            private int UniqueId_ChildColumnIndex;
            /// <summary>
            /// Ordinal of the relation's first child column in the owner's table; it is read and
            /// written only through the owner's GetProperty and SetProperty.
            /// </summary>
            private int ReferenceId_ParentColumnIndex;
            private string Name;
            private BusinessClassBase Parent;
            /// <summary>
            /// Parent table name, used as the key into _Choices.
            /// </summary>
            private string Key;
            private BusinessClassBase _Selected;
            /// <summary>
            /// Shared with every other choice object on the same DataSet, so this instance does not
            /// own the entries.
            /// </summary>
            private Dictionary<string, BusinessClassCollection> _Choices;
            private BusinessTypeDescriptor.BusinessAccessSources Sources;
            /// <summary>
            /// -1 means no selection; otherwise a position in the bound Choices list, not a row
            /// index in the table.
            /// </summary>
            private int _ChoiceIndex = -1;

            public ChoiceBusinessObject(string PropertyName, BusinessClassBase Parent, DataRelation DR)
            {
                // Reusing the dictionary stored on the DataSet lets all choice objects for one
                // parent table share a single list.
                _Choices = DR.DataSet.ExtendedProperties[ChoiceHash] as Dictionary<string, BusinessClassCollection>;
                if (_Choices == null)
                {
                    _Choices = new Dictionary<string, BusinessClassCollection>();
                    DR.DataSet.ExtendedProperties[ChoiceHash] = _Choices;
                }
                // Key must be assigned before Choices is read, because the Choices getter indexes
                // _Choices by Key.
                Key = DR.ParentTable.TableName;
                UniqueId_ChildColumnIndex = DR.ParentColumns[0].Ordinal;
                ReferenceId_ParentColumnIndex = DR.ChildColumns[0].Ordinal;
                Name = PropertyName;
                this.Parent = Parent;
                // Captured before the list is set up, so the selection below is resolved from the
                // owner's value on entry.
                object RefId = ReferenceId;
                // The candidate type is generated for the parent side of this relation on top of
                // BO_Choices.
                Type ChoiceType = BusinessClassBase.BusinessClassTypeFactory(DR, DR.ParentTable.TableName, typeof(BO_Choices));
                // Null means no choice object has registered a list for this parent table yet.
                if (Choices == null)
                {
                    Choices = new BusinessClassCollection(ChoiceType, DR.DataSet);
                    // Events stay suspended while DataMember and DataSource are set, so no
                    // intermediate changes reach listeners; ResetBindings then issues one reset.
                    Choices.SuspendListChangedEvents();
                    try
                    {
                        Choices.DataMember = DR.ParentTable.TableName;
                        Choices.DataSource = DR.DataSet;
                        // Each instance hooks the shared list, so a single list change re-resolves
                        // the selection of every owner.
                        Choices.ListChanged += new ListChangedEventHandler(Choices_ListChanged);
                    }
                    finally
                    {
                        Choices.ResumeListChangedEvents();
                    }
                    Choices.ResetBindings(true);
                    SetSelectedFromRefKey(RefId);
                }
                else
                {
                    // The list already exists, so this instance only subscribes and resolves its
                    // own selection.
                    Choices.ListChanged += new ListChangedEventHandler(Choices_ListChanged);
                    SetSelectedFromRefKey(RefId);
                }
                // When the reference matches nothing, the first candidate is chosen, and this
                // writes its key into the owner's column. For example, with 3 candidates and an
                // unmatched id, ChoiceIndex becomes 0 and the owner's column receives row 0's key.
                if (Selected == null && Choices.Count > 0)
                    ChoiceIndex = 0;
                ((IBusinessEventArrays)Parent).AddHandler(BusinessEventArrays.EventTypes.afterChange, ReferenceId_ParentColumnIndex, new EventHandler<EventArgs>(RefIdChangedInSource));
            }

            /// <summary>
            /// Runs after the owner's reference column changes, so edits made directly on the
            /// column move the selection too.
            /// </summary>
            private void RefIdChangedInSource(object sender, EventArgs e)
            {
                SetSelectedFromRefKey(ReferenceId);
            }

            /// <summary>
            /// Resets, additions, removals and moves can shift positions, so the index is always
            /// recomputed from the key.
            /// </summary>
            private void Choices_ListChanged(object sender, ListChangedEventArgs e)
            {
                SetSelectedFromRefKey(ReferenceId);
            }

            /// <summary>
            /// If the relation's parent column is the first primary key column, Rows.Find is used.
            /// Otherwise the rows are searched for an equal value. No match clears the selection. The
            /// parent table needs a primary key, since PrimaryKey[0] is read unconditionally.
            /// </summary>
            private void SetSelectedFromRefKey(object RefId)
            {
                // The rows are searched in the table, but the result must be a position in the
                // bound list. These can differ when the list is filtered or sorted, hence the
                // later conversion.
                DataTable ChoiceTable = DataTableInBindingSourceTools.GetAttachedDataTable(Choices);
                DataRow Row;
                // The scan skips deleted rows, because reading the current value of a deleted
                // DataRow throws.
                if (UniqueId_ChildColumnIndex != ChoiceTable.PrimaryKey[0].Ordinal)
                {
                    Row = null;
                    if (RefId != null && RefId != DBNull.Value)
                        foreach (DataRow r in ChoiceTable.Rows)
                            if (r.RowState != DataRowState.Deleted && RefId.Equals(r[UniqueId_ChildColumnIndex]))
                            {
                                Row = r;
                                break;
                            }
                }
                else
                {
                    // Find uses the table's primary key index and returns null when no row has
                    // this key.
                    Row = ChoiceTable.Rows.Find(RefId);
                }
                if (Row != null)
                {
                    // Setting ChoiceIndex updates Selected and Position and writes the key back to
                    // the owner. Writing an equal key is a no-op, because SetProperty skips
                    // unchanged values.
                    ChoiceIndex = DataTableInBindingSourceTools.GetRowsIndexInBindingSource(Choices, Row);
                    return;
                }
                // No match clears the selection without touching the owner's column.
                ChoiceIndex = -1;
            }

            /// <summary>
            /// The candidate at ChoiceIndex, or null; the ChoiceIndex setter assigns it together
            /// with _ChoiceIndex.
            /// </summary>
            public BusinessClassBase Selected
            {
                get { return _Selected; }
                internal set { _Selected = value; }
            }

            [BusinessLogicProperty]
            public object ReferenceId
            {
                // Any exception while reading the owner's column yields DBNull instead of
                // propagating.
                get
                {
                    try
                    {
                        return Parent.GetProperty(ReferenceId_ParentColumnIndex);
                    }
                    catch
                    {
                        return DBNull.Value;
                    }
                }
                // The write goes through the owner's SetProperty, so beforeChange and afterChange
                // handlers run, including RefIdChangedInSource.
                private set
                {
                    Parent.SetProperty(ReferenceId_ParentColumnIndex, value);
                }
            }

            /// <summary>
            /// Handlers are stored in the owner's afterChange slot for the reference column, not on
            /// this object.
            /// </summary>
            public event EventHandler ReferenceIdChanged
            {
                add
                {
                    ((IBusinessEventArrays)Parent).AddHandler(BusinessEventArrays.EventTypes.afterChange, ReferenceId_ParentColumnIndex, value);
                }
                remove
                {
                    ((IBusinessEventArrays)Parent).RemoveHandler(BusinessEventArrays.EventTypes.afterChange, ReferenceId_ParentColumnIndex, value);
                }
            }

            public int ChoiceIndex
            {
                get { return _ChoiceIndex; }
                set
                {
                    // The upper bound is checked first and any negative value then clears. With
                    // Count 3, the value 3 throws, -5 clears, and 2 selects the last candidate.
                    if (value >= Choices.Count)
                        throw new ArgumentOutOfRangeException(string.Format("ChoiceBusinessOject.ChoiceIndex value ({0}) is out of Range [0; {1}]!", value.ToString(), Choices.Count));
                    if (value < 0)
                    {
                        // Clearing leaves the owner's reference column unchanged.
                        _ChoiceIndex = -1;
                        Selected = null;
                        return;
                    }
                    // An unchanged index returns early, so re-resolving the same row neither moves
                    // Position nor rewrites the owner's column.
                    if (value == _ChoiceIndex)
                        return;
                    Selected = Choices.BOs[value];
                    // Position belongs to the shared list, so moving it also affects every other
                    // binding over that list.
                    Choices.Position = _ChoiceIndex = value;
                    // This raises the owner's afterChange, which calls RefIdChangedInSource. That
                    // resolves to the same index, and the equality check above stops the loop
                    // because _ChoiceIndex is already updated.
                    ReferenceId = Selected.GetProperty(UniqueId_ChildColumnIndex);
                }
            }

            [ListContentType("BindingSource")]
            public BusinessClassCollection Choices
            {
                get
                {
                    // Null until the first choice object for this parent table has stored its
                    // list.
                    if (_Choices.ContainsKey(Key))
                        return _Choices[Key];
                    return null;
                }
                // Overwrites an existing entry for Key or adds a new one.
                private set
                {
                    if (_Choices.ContainsKey(Key))
                    {
                        _Choices[Key] = value;
                        return;
                    }
                    _Choices.Add(Key, value);
                }
            }

            /// <summary>
            /// A missing selection shows as an empty string; otherwise the selected object's text
            /// is used.
            /// </summary>
            public override string ToString()
            {
                if (Selected == null)
                    return string.Empty;
                return Selected.ToString();
            }

            #region IBusinessTypeDescriptor Implementation

            /// <summary>
            /// Sources are built once on first use and shared by the four descriptor methods below.
            /// </summary>
            private void EnsureSources()
            {
                if (Sources == null)
                    Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
            }

            IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetProperties()
            {
                EnsureSources();
                return BusinessTypeDescriptor.GetProperties(Sources);
            }
            IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetDetailProperties()
            {
                EnsureSources();
                return BusinessTypeDescriptor.GetDetailProperties(Sources);
            }
            IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetChoiceProperties()
            {
                EnsureSources();
                return BusinessTypeDescriptor.GetChoiceProperties(Sources);
            }
            IBusinessEventAccessCollection IBusinessTypeDescriptor.GetEvents()
            {
                EnsureSources();
                return BusinessTypeDescriptor.GetEvents(Sources);
            }

            #endregion

            #region IBusinessTypeDescriptorSources Implementation

            /// <summary>
            /// Lists Choices and ReferenceId, then every property of the selected object wrapped to
            /// forward to Selected.
            /// </summary>
            PropertyInfo[] IBusinessTypeDescriptorSources.GetProperties()
            {
                List<PropertyInfo> r = new List<PropertyInfo>();
                Type ownType = this.GetType();
                r.Add(ownType.GetProperty("Choices"));
                r.Add(ownType.GetProperty("ReferenceId"));
                if (Selected != null)
                {
                    GetPropertiesImp(((IBusinessTypeDescriptorSources)Selected).GetProperties(), r);
                }
                else
                {
                    // With no selection, a new row is added to the candidate table so that the
                    // list holds an object whose property set can be read. The row is deleted
                    // afterwards. Selected is cleared because adding and deleting the row raise
                    // ListChanged, which re-runs SetSelectedFromRefKey.
                    DataRow TempRow = DataTableInBindingSourceTools.CreateNewShownDataRow(Choices);
                    TempRow.Table.Rows.Add(TempRow);
                    BusinessClassBase TempBO = Choices.BOs[0];
                    GetPropertiesImp(((IBusinessTypeDescriptorSources)TempBO).GetProperties(), r);
                    TempRow.Delete();
                    Selected = null;
                }
                return r.ToArray();
            }

            /// <summary>
            /// Each forwarded property carries the Selected index, so GetForwardObject resolves the
            /// current target at access time.
            /// </summary>
            private static void GetPropertiesImp(PropertyInfo[] Sources, List<PropertyInfo> Properties)
            {
                foreach (PropertyInfo pi in Sources)
                    Properties.Add(new ForwardingPropertyInfo(pi, (int)ForwardedTypes.Selected));
            }

            EventInfo[] IBusinessTypeDescriptorSources.GetPropertyEvents(IBusinessPropertyAccessCollection Properties)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Same pattern as GetProperties: the object's own events, then the selected or
            /// temporary object's events forwarded to Selected.
            /// </summary>
            EventInfo[] IBusinessTypeDescriptorSources.GetObjectEvents()
            {
                List<EventInfo> r = new List<EventInfo>();
                r.AddRange(this.GetType().GetEvents());
                if (Selected != null)
                {
                    GetEventsImp(((IBusinessTypeDescriptorSources)Selected).GetObjectEvents(), r);
                }
                else
                {
                    DataRow TempRow = DataTableInBindingSourceTools.CreateNewShownDataRow(Choices);
                    TempRow.Table.Rows.Add(TempRow);
                    BusinessClassBase TempBO = Choices.BOs[0];
                    GetEventsImp(((IBusinessTypeDescriptorSources)TempBO).GetObjectEvents(), r);
                    TempRow.Delete();
                    Selected = null;
                }
                return r.ToArray();
            }

            private void GetEventsImp(EventInfo[] Sources, List<EventInfo> Events)
            {
                foreach (EventInfo ei in Sources)
                    Events.Add(new ForwardingEventInfo(ei, (int)ForwardedTypes.Selected));
            }

            #endregion

            #region IBusinessTypeDescriptorForward Implementaion

            /// <summary>
            /// Turns a forwarding index back into the object it refers to; an unknown index gives
            /// null.
            /// </summary>
            object IBusinessTypeDescriptorForward.GetForwardObject(int index)
            {
                switch ((ForwardedTypes)index)
                {
                    case ForwardedTypes.Choices: return Choices;
                    case ForwardedTypes.Selected: return Selected;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// With nothing selected, a new item is added and _Selected is set directly. This
            /// bypasses ChoiceIndex, so the owner's column is not written. The recursive call then
            /// takes the else branch, and finally restores the empty selection and removes the
            /// item.
            /// </summary>
            List<Interface> IBusinessTypeDescriptorForward.TestForInterface<Interface>()
            {
                if (_Selected == null)
                {
                    object newChoice = Choices.AddNew();
                    _Selected = Choices.BOs[0];
                    try
                    {
                        return ((IBusinessTypeDescriptorForward)this).TestForInterface<Interface>();
                    }
                    finally
                    {
                        _Selected = null;
                        Choices.Remove(newChoice);
                    }
                }
                else
                {
                    // Candidates are tested in enum value order, Selected before Choices, and each
                    // one implementing the interface is collected.
                    List<Interface> r = new List<Interface>();
                    object o;
                    foreach (ForwardedTypes enumValue in Enum.GetValues(typeof(ForwardedTypes)))
                    {
                        o = ((IBusinessTypeDescriptorForward)this).GetForwardObject((int)enumValue);
                        if (o is Interface)
                            r.Add((Interface)o);
                    }
                    return r;
                }
            }

            #endregion

            /// <summary>
            /// Values are the indices stored in ForwardingPropertyInfo and ForwardingEventInfo.
            /// </summary>
            private enum ForwardedTypes
            {
                Selected = 0,
                Choices = 1
            }
        }
    }
}
