/*
 * Presents a fixed set of rows, one per entry of RowFilters, as a bindable list for a grid. Each
 * row is a detail binder that picks one row of the table behind a BusinessClassCollection. EndInit
 * builds the row objects from the filters. The DataSource setter then gives each row that
 * collection plus one column binding per grid column of the attached DataTable, and hands the list
 * to ListSource. Until both filters and collection are present, ListSource stays empty; text boxes
 * in DirectBindingInfo are rebound to single rows after each such binding, and every row's delete
 * check is passed out through UseDetailBindingForDeleteCheck.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using System.Data;
using DataColumnParser = IxvoTia.OfficeKit.Shared.DataColumnParser;

namespace IxvoTia.OfficeKit.Business.BusinessGUI
{
    public class OKFixedSizeDetailBindingList : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the inner container; a call with disposing false
            // skips it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public OKFixedSizeDetailBindingList()
        {
            InitializeComponent();
        }

        public OKFixedSizeDetailBindingList(IContainer container)
        {
            // Registering with the host container lets the form dispose this component together
            // with its other components.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Copied into every row only when EndInit builds the rows; changing it later leaves
        /// existing rows unchanged until the next rebuild, while SetDeleteIfEmpty changes a single
        /// row.
        /// </summary>
        bool _DeleteIfEmpty;
        [Browsable(true)]
        [Description("If the DataRow should be removed if empty!")]
        [DefaultValue(false)]
        [System.ComponentModel.Category("KIT.LateBinding")]
        public bool DeleteIfEmpty
        {
            get
            {
                return _DeleteIfEmpty;
            }
            set
            {
                _DeleteIfEmpty = value;
            }
        }
        /// <summary>
        /// Created once and kept; only its DataSource is swapped, so grids bound to ListSource stay
        /// bound across rebuilds, and its content is hidden from designer serialization.
        /// </summary>
        BindingSource _BS = new OKBindingSource();
        /// <summary>
        /// Rows built by EndInit, one per filter; null before that and between BeginInit and
        /// EndInit, in which case the DataSource setter only stores the collection.
        /// </summary>
        ObjectList ListObjects = null;
        [Description("Source to be Bound to an OKGrid")]
        [Category("KIT.LateBinding")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingSource ListSource
        {
            get
            {
                return _BS;
            }
        }
        BusinessClassCollection _DataSource;
        [Description("BusinessClassCollection that acts as Source for the Rows")]
        [Category("KIT.LateBinding")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BusinessClassCollection DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                // Assigning the same collection again does nothing, which EndInit relies on: it
                // first sets null so that restoring the old collection runs the binding again.
                if (_DataSource != value)
                {
                    _DataSource = value;
                    if (ListObjects != null && value == null)
                    {
                        // Without a collection the rows keep no source and no column bindings.
                        foreach (DetailBindingCombinationObject C in ListObjects)
                        {
                            C.Owner.DataSource = null;
                            C.Owner.ExposedBindingDetails.Clear();
                        }
                        ListSource.DataSource = null;
                    }
                    else if (ListObjects != null)
                    {
                        // Only columns the parser marks as grid columns get a binding; a table
                        // with three columns of which two parse as grid columns gives every row
                        // two DetailBindings.
                        DataTable DT = DataTableInBindingSourceTools.GetAttachedDataTable(value);

                        //Build Grid ColumnBindingList
                        List<DataColumnParser.DataColumnParseResult> ColumnNames = new List<DataColumnParser.DataColumnParseResult>();
                        DataColumnParseResult DCPR;
                        foreach (DataColumn DC in DT.Columns)
                        {
                            DCPR = new DataColumnParseResult(DC.ColumnName);
                            if (DCPR.IsGridColumn)
                            {
                                ColumnNames.Add(DCPR);
                            }
                        }
                        foreach (DetailBindingCombinationObject C in ListObjects)
                        {
                            C.Owner.DataSource = value;
                            // Bindings are cleared before rebuilding, so switching collections
                            // leaves no columns of the previous table on a row.
                            C.Owner.ExposedBindingDetails.Clear();
                            foreach (DataColumnParser.DataColumnParseResult DC in ColumnNames)
                            {
                                OKDetailBusinessObjectToControlBinder.DetailBinding DB = new OKDetailBusinessObjectToControlBinder.DetailBinding();
                                C.Owner.ExposedBindingDetails.Add(DB);
                                DB.ColumnName = DC.DataColumn;
                                DB.Owner = C.Owner;
                                // Standard and Rtf columns show an empty string for null; Float,
                                // Integer, Date and any other type get DBNull.
                                switch (DC.GridColumnType)
                                {
                                    case DataColumnParser.ColumnTypes.Standard:
                                    case DataColumnParser.ColumnTypes.Rtf:
                                        DB.NullValue = string.Empty;
                                        break;

                                    case DataColumnParser.ColumnTypes.Float:
                                    case DataColumnParser.ColumnTypes.Integer:
                                    case DataColumnParser.ColumnTypes.Date:
                                    default:
                                        DB.NullValue = DBNull.Value;
                                        break;
                                }
                            }
                        }
                        // New rows are refused because the row count is fixed by RowFilters.
                        ListSource.AllowNew = false;
                        ListSource.DataSource = ListObjects;
                        // Runs after ListSource holds the rows, since each direct binding indexes
                        // into ListSource.
                        UpdateDirectBinding();
                    }
                }
            }
        }

        /// <summary>
        /// Sized to the number of row filters whenever direct bindings exist.
        /// </summary>
        BindingContext[] DirectBindingContexts;
        List<DirectBinding> _DirectBindingInfo = new List<DirectBinding>();

        private void UpdateDirectBinding()
        {
            if (_DirectBindingInfo.Count > 0)
            {
                // Reallocated only when missing or when the filter count changed, so an unchanged
                // count keeps the existing array.
                if (DirectBindingContexts == null ||
                    (DirectBindingContexts != null && DirectBindingContexts.Length != RowFilters.Length))
                {
                    DirectBindingContexts = new BindingContext[RowFilters.Length];
                }
            }
            foreach (DirectBinding DB in _DirectBindingInfo)
            {
                // An earlier Text binding is removed first, since a control accepts only one
                // binding per property; this lets the method run again after every rebind.
                Binding B = DB.EditControl.DataBindings["Text"];
                if (B != null) DB.EditControl.DataBindings.Remove(B);

                // Binds to the row object at ListIndex, which must lie within ListSource:
                // ListIndex 2 with BindingMember "Amount" binds the text to Amount of the third
                // row, and both directions update on each property change rather than on
                // validation.
                Binding BB = new Binding("Text", ListSource[DB.ListIndex], DB.BindingMember, false, DataSourceUpdateMode.OnPropertyChanged);
                BB.ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
                DB.EditControl.DataBindings.Add(BB);
            }
        }

        /// <summary>
        /// DirectBindingMember for Direct-Binding of Controls to cells in this Array
        /// </summary>
        public sealed class DirectBinding
        {
            OKTextboxBase _EditControl;
            public OKTextboxBase EditControl
            {
                get
                {
                    return _EditControl;
                }
                set
                {
                    _EditControl = value;
                }
            }
            int _ListIndex;
            public int ListIndex
            {
                get
                {
                    return _ListIndex;
                }
                set
                {
                    _ListIndex = value;
                }
            }
            string _BindingMember;
            public string BindingMember
            {
                get
                {
                    return _BindingMember;
                }
                set
                {
                    _BindingMember = value;
                }
            }
        }

        /// <summary>
        /// One filter per row, in row order; its length sets the row count and the range of
        /// ListIndex and of the index given to SetDeleteIfEmpty.
        /// </summary>
        string[] _RowFilters;
        [Description("A Filter for each provided Row in the List - the Filter has to exactly define one unique Row in a Table!")]
        [Category("KIT.LateBinding")]
        public
        string[]
        RowFilters
        {
            get
            {
                return _RowFilters;
            }
            set
            {
                // At runtime a new filter set rebuilds the rows at once through BeginInit and
                // EndInit; in design mode only the value is stored and no rows are built.
                if (!DesignMode)
                {
                    BeginInit();
                    _RowFilters = value;
                    EndInit();
                }
                else
                {
                    _RowFilters = value;
                }
            }
        }
        /// <summary>
        /// Content visibility makes the designer write the items into this list, since the property
        /// has no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<DirectBinding> DirectBindingInfo
        {
            get
            {
                return _DirectBindingInfo;
            }
        }
        /// <summary>
        /// Starts Initialization
        /// </summary>
        public void BeginInit()
        {
            // Grids bound to ListSource see no source until EndInit; the DataSource field is kept
            // so EndInit can bind it again.
            _BS.DataSource = null;
            ListObjects = null;
        }

        #region UseDeleteCheck
        public
            delegate void UseDeleteCheckHandler(object sender, UseDeleteCheckEventArgs e);
        /// <summary>
        /// Backing delegate for UseDetailBindingForDeleteCheck.
        /// </summary>
        UseDeleteCheckHandler bh;
        /// <summary>
        /// Handed to every row as its delete-check callback. The answer starts as true and all
        /// handlers share one args object, so the last handler to set UseDetailBinding decides, and
        /// with no handler the binding is always used.
        /// </summary>
        internal bool UseDeleteCheck(OKDetailBusinessObjectToControlBinder.DetailBinding DB, object value)
        {
            UseDeleteCheckEventArgs e = new UseDeleteCheckEventArgs(DB, value, true);
            if (bh != null)
                bh(this, e);
            return e.UseDetailBinding;
        }
        /// <summary>
        /// Fires if a Deteletecheck is about to be performed on a DetailBinding-DataRow
        /// </summary>
        public event UseDeleteCheckHandler UseDetailBindingForDeleteCheck
        {
            add
            {
                bh += value;
            }
            remove
            {
                bh -= value;
            }
        }
        /// <summary>
        /// EventArgs for Deletecheck
        /// </summary>
        public sealed class UseDeleteCheckEventArgs : EventArgs
        {
            OKDetailBusinessObjectToControlBinder.DetailBinding DB;
            object _value;
            bool _UseDetailBinding;
            public UseDeleteCheckEventArgs(OKDetailBusinessObjectToControlBinder.DetailBinding DetailBinding, object value, bool UseDetailBinding)
            {
                DB = DetailBinding;
                _value = value;
                this.UseDetailBinding = UseDetailBinding;
            }
            public OKDetailBusinessObjectToControlBinder.DetailBinding DetailBinding
            {
                get
                {
                    return DB;
                }
            }
            public object value
            {
                get
                {
                    return _value;
                }
            }
            public bool UseDetailBinding
            {
                get
                {
                    return _UseDetailBinding;
                }
                set
                {
                    _UseDetailBinding = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Ends Initialization
        /// </summary>
        public void EndInit()
        {
            // The collection is saved because setting DataSource to null below clears the field;
            // the finally block restores it even if building a row throws.
            BusinessClassCollection BCC = DataSource;
            try
            {
                // With no filters nothing is rebuilt, and restoring the unchanged collection in
                // finally is a no-op.
                if (_RowFilters != null)
                {
                    // Unbinds rows left from an earlier EndInit called without BeginInit; after
                    // BeginInit ListObjects is null and only the field is cleared.
                    this.DataSource = null;
                    ListObjects = new ObjectList();
                    for (int i = 0; i < _RowFilters.Length; i++)
                    {
                        DetailBindingCombinationObject DBO = new DetailBindingCombinationObject();
                        DBO.Owner = new OKDetailBusinessObjectToControlBinder();
                        DBO.Owner.Filter = _RowFilters[i];
                        DBO.Owner.DeleteIfEmpty = DeleteIfEmpty;
                        // Every row asks this component through UseDeleteCheck, so one event
                        // handler covers all rows.
                        DBO.Owner.UseDetailBindingOnDeleteCheck = new OKDetailBusinessObjectToControlBinder.UseDetailBindingOnDeleteCheckQuery(this.UseDeleteCheck);
                        ListObjects.Add(DBO);
                    }
                    // Bound controls can neither add nor remove rows, keeping exactly one row per
                    // filter.
                    ListObjects.AllowRemove = false;
                    ListObjects.AllowNew = false;
                }
            }
            finally
            {
                // A non-null collection now differs from the cleared field, so the setter binds
                // the new rows; a null one leaves ListSource empty.
                this.DataSource = BCC;
            }
        }

        /// <summary>
        /// Overrides the flag for one row after EndInit; index is a position in RowFilters, and the
        /// next rebuild resets every row to DeleteIfEmpty.
        /// </summary>
        public void SetDeleteIfEmpty(int index, bool DeleteIfEmpty)
        {
            ListObjects[index].Owner.DeleteIfEmpty = DeleteIfEmpty;

        }

        /// <summary>
        /// A private BindingList in which the underlying Rows are stored:
        /// Needed otherwise the Control MUST be build before a BindingSource could be set
        /// to the DataGridView...
        /// </summary>
        private sealed class ObjectList : BindingList<DetailBindingCombinationObject>, ITypedList
        {
            /// <summary>
            /// Without accessors the columns are the properties the first row reports, so the list
            /// must hold a row when a grid asks; with accessors the item properties of the first
            /// accessor's type are returned for a nested list.
            /// </summary>
            public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
            {
                if (listAccessors == null)
                {
                    return this[0].GetProperties();
                }
                else
                {
                    return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
                }
            }
            public string GetListName(PropertyDescriptor[] listAccessors)
            {
                // No list name is reported.
                return string.Empty;
            }
        }
    }
}
