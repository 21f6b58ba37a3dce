using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.Business
{
	/// <summary>
	/// Exposes the columns of one detail row as single values: Filter picks the row out of the
	/// rows of DataSource, and each DetailBinding of ExposedBindingDetails reads and writes one
	/// column of that row through ValueObject. The business logic binds controls to these values.
	/// Writing a value when no row matches creates the row (NewRowCreated); with DeleteIfEmpty the
	/// row is deleted again once all its bound values are empty.
	/// </summary>
	[ToolboxItem(true)]
	public class OKDetailBusinessObjectToControlBinder : Component
	{
		public delegate bool UseDetailBindingOnDeleteCheckQuery(DetailBinding DB, object value);
		public delegate void NewRowCreatedEventHandler(object sender, NewRowCreatedEventArgs e);

		public sealed class NewRowCreatedEventArgs : EventArgs
		{
			private readonly DataRow _Row;

			public NewRowCreatedEventArgs(DataRow Row)
			{
				_Row = Row;
			}

			public DataRow Row
			{
				get { return _Row; }
			}
		}

		public OKDetailBusinessObjectToControlBinder()
		{
		}

		public OKDetailBusinessObjectToControlBinder(IContainer container)
		{
			container.Add(this);
		}

		#region Properties
		private readonly List<DetailBinding> _ExposedBindingDetails = new List<DetailBinding>();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("KIT.LateBinding")]
		[Description("The columns of the detail row that are exposed as values")]
		public List<DetailBinding> ExposedBindingDetails
		{
			get { return _ExposedBindingDetails; }
		}

		private BusinessClassCollection _DataSource;
		[Category("KIT.LateBinding")]
		[Description("BusinessClassCollection holding the detail rows")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public BusinessClassCollection DataSource
		{
			get { return _DataSource; }
			set
			{
				if (ReferenceEquals(_DataSource, value))
					return;
				if (_DataSource != null)
				{
					_DataSource.ListChanged -= DataSource_ListChanged;
					_DataSource.DataSourceChanged -= DataSource_DataSourceChanged;
				}
				_DataSource = value;
				if (_DataSource != null)
				{
					_DataSource.ListChanged += DataSource_ListChanged;
					_DataSource.DataSourceChanged += DataSource_DataSourceChanged;
				}
				RebuildFilteredSource(true);
				OnDataSourceChanged(EventArgs.Empty);
			}
		}
		public event EventHandler DataSourceChanged;
		protected virtual void OnDataSourceChanged(EventArgs e)
		{
			if (DataSourceChanged != null)
				DataSourceChanged(this, e);
		}

		private string _Filter;
		[Category("KIT.LateBinding")]
		[DefaultValue(null)]
		[Description("Filter that selects exactly one row of the DataSource, e.g. [PreisGruppe]=1")]
		public string Filter
		{
			get { return _Filter; }
			set
			{
				if (string.Equals(_Filter, value))
					return;
				_Filter = value;
				RebuildFilteredSource(true);
				OnFilterChanged(EventArgs.Empty);
			}
		}
		public event EventHandler FilterChanged;
		protected virtual void OnFilterChanged(EventArgs e)
		{
			if (FilterChanged != null)
				FilterChanged(this, e);
		}

		private bool _DeleteIfEmpty;
		[Category("KIT.LateBinding")]
		[DefaultValue(false)]
		[Description("If the DataRow should be removed if empty!")]
		public bool DeleteIfEmpty
		{
			get { return _DeleteIfEmpty; }
			set { _DeleteIfEmpty = value; }
		}

		private UseDetailBindingOnDeleteCheckQuery _UseDetailBindingOnDeleteCheck;
		/// <summary>
		/// Asked for each binding whether its value takes part in the empty check of DeleteIfEmpty;
		/// without a query every binding takes part.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UseDetailBindingOnDeleteCheckQuery UseDetailBindingOnDeleteCheck
		{
			get { return _UseDetailBindingOnDeleteCheck; }
			set { _UseDetailBindingOnDeleteCheck = value; }
		}

		private readonly BindingSource _FilteredSource = new OKBindingSource();
		/// <summary>
		/// The rows of DataSource that pass Filter, on a DataView of their own table.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BindingSource FilteredSource
		{
			get { return _FilteredSource; }
		}
		public event EventHandler FilteredSourceChanged;
		protected virtual void OnFilteredSourceChanged(EventArgs e)
		{
			if (FilteredSourceChanged != null)
				FilteredSourceChanged(this, e);
		}

		public event NewRowCreatedEventHandler NewRowCreated;
		protected virtual void OnNewRowCreated(NewRowCreatedEventArgs e)
		{
			if (NewRowCreated != null)
				NewRowCreated(this, e);
		}
		#endregion

		#region Filtered source
		private DataView FilteredView;
		private string FilteredViewFilter;

		/// <summary>
		/// The filters of the DataSource chain (for a detail list its key filter) and this Filter,
		/// all of which a row must pass.
		/// </summary>
		private DataTable GetSourceTable(out string CombinedFilter)
		{
			CombinedFilter = null;
			if (_DataSource == null)
				return null;
			string[] Filters;
			DataTable Table = DataTableInBindingSourceTools.GetAttachedDataTable(_DataSource, out Filters);
			if (Table == null)
				return null;
			List<string> All = new List<string>();
			if (Filters != null)
				All.AddRange(Filters);
			if (!string.IsNullOrEmpty(_Filter))
				All.Add(_Filter);
			StringBuilder SB = new StringBuilder();
			foreach (string F in All)
			{
				if (string.IsNullOrEmpty(F))
					continue;
				if (SB.Length > 0)
					SB.Append(" AND ");
				SB.Append('(').Append(F).Append(')');
			}
			CombinedFilter = SB.ToString();
			return Table;
		}

		private void RebuildFilteredSource(bool Force)
		{
			string CombinedFilter;
			DataTable Table = GetSourceTable(out CombinedFilter);
			if (!Force && FilteredView != null && Table == FilteredView.Table && string.Equals(CombinedFilter, FilteredViewFilter))
			{
				NotifyValueChanges();
				return;
			}

			if (FilteredView != null)
				FilteredView.ListChanged -= FilteredView_ListChanged;
			// The old filter is dropped first, so it is never applied to a view it does not fit.
			_FilteredSource.Filter = null;
			if (Table == null)
			{
				FilteredView = null;
				FilteredViewFilter = null;
				_FilteredSource.DataSource = null;
			}
			else
			{
				FilteredView = new DataView(Table);
				FilteredViewFilter = CombinedFilter;
				FilteredView.ListChanged += FilteredView_ListChanged;
				// The filter is set through the binding source, which would otherwise reset the
				// view's RowFilter to its own.
				_FilteredSource.DataSource = FilteredView;
				_FilteredSource.Filter = CombinedFilter;
			}
			foreach (DetailBinding DB in _ExposedBindingDetails)
				DB.OnParentDataChanged(EventArgs.Empty);
			OnFilteredSourceChanged(EventArgs.Empty);
			NotifyValueChanges();
		}

		private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			// A detail list is refilled by changing its filter, which arrives as a reset.
			RebuildFilteredSource(false);
		}

		private void DataSource_DataSourceChanged(object sender, EventArgs e)
		{
			RebuildFilteredSource(false);
		}

		private void FilteredView_ListChanged(object sender, ListChangedEventArgs e)
		{
			NotifyValueChanges();
		}

		private bool Notifying;
		/// <summary>
		/// Raises ValueObjectChanged for every binding whose value differs from the one last
		/// reported.
		/// </summary>
		private void NotifyValueChanges()
		{
			if (Notifying)
				return;
			Notifying = true;
			try
			{
				foreach (DetailBinding DB in _ExposedBindingDetails.ToArray())
					DB.NotifyIfChanged();
			}
			finally
			{
				Notifying = false;
			}
		}

		/// <summary>
		/// The one row that passes the filters, or null.
		/// </summary>
		internal DataRow GetCurrentRow()
		{
			if (FilteredView == null || FilteredView.Count == 0)
				return null;
			return FilteredView[0].Row;
		}

		internal DataColumn GetColumn(string ColumnName)
		{
			if (string.IsNullOrEmpty(ColumnName))
				return null;
			DataTable Table = FilteredView != null ? FilteredView.Table : null;
			if (Table == null)
			{
				string Dummy;
				Table = GetSourceTable(out Dummy);
			}
			if (Table == null)
				return null;
			// the raw name (OKFixedSizeDetailBindingList binds e.g. "_vwcy_Netto") or the clear name ("Netto")
			return Table.Columns.Contains(ColumnName) ? Table.Columns[ColumnName] : DataColumnParser.FindColumn(ColumnName, Table);
		}

		/// <summary>
		/// Creates the row that the filters describe; the filter columns get their values from the
		/// filters.
		/// </summary>
		private DataRow CreateRow(DataColumn Column, object ColumnValue)
		{
			DataRow Row = DataTableInBindingSourceTools.CreateNewShownDataRow(_FilteredSource);
			if (Row == null)
				return null;
			Row[Column] = ColumnValue;
			Row.Table.Rows.Add(Row);
			OnNewRowCreated(new NewRowCreatedEventArgs(Row));
			return Row;
		}

		/// <summary>
		/// Deletes the row when DeleteIfEmpty is set and every binding that takes part in the check
		/// is empty.
		/// </summary>
		private void DeleteRowIfEmpty(DataRow Row)
		{
			if (!_DeleteIfEmpty || Row == null)
				return;
			foreach (DetailBinding DB in _ExposedBindingDetails)
			{
				object Value = DB.ValueObject;
				if (_UseDetailBindingOnDeleteCheck != null && !_UseDetailBindingOnDeleteCheck(DB, Value))
					continue;
				if (!DB.IsEmpty(Value))
					return;
			}
			Row.Delete();
		}

		internal void SetValue(DetailBinding DB, object Value)
		{
			DataColumn Column = GetColumn(DB.ColumnName);
			if (Column == null)
				return;
			DataRow Row = GetCurrentRow();
			bool Empty = DB.IsEmpty(Value);
			object ColumnValue;
			if (Empty)
				ColumnValue = Column.AllowDBNull || Column.DefaultValue == DBNull.Value ? DBNull.Value : Column.DefaultValue;
			else if (Column.DataType.IsInstanceOfType(Value))
				ColumnValue = Value;
			else
				ColumnValue = Convert.ChangeType(Value, Column.DataType, CultureInfo.CurrentCulture);

			if (Row == null)
			{
				// Nothing to store and nothing to delete.
				if (Empty)
					return;
				CreateRow(Column, ColumnValue);
			}
			else
			{
				if (!object.Equals(Row[Column], ColumnValue))
					Row[Column] = ColumnValue;
				if (Empty)
					DeleteRowIfEmpty(Row);
			}
			NotifyValueChanges();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DataSource = null;
				if (FilteredView != null)
					FilteredView.ListChanged -= FilteredView_ListChanged;
				_FilteredSource.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// One column of the detail row, exposed as ValueObject; NullValue stands for a missing
		/// row or a DBNull.
		/// </summary>
		[ToolboxItem(false)]
		[DesignTimeVisible(false)]
		public class DetailBinding : Component
		{
			private OKDetailBusinessObjectToControlBinder _Owner;
			[Category("KIT.LateBinding")]
			[Description("The binder that provides the detail row")]
			public OKDetailBusinessObjectToControlBinder Owner
			{
				get { return _Owner; }
				set
				{
					_Owner = value;
					NotifyIfChanged();
				}
			}

			private string _ColumnName;
			[Category("KIT.LateBinding")]
			[DefaultValue(null)]
			[Description("Column of the detail row")]
			public string ColumnName
			{
				get { return _ColumnName; }
				set
				{
					if (string.Equals(_ColumnName, value))
						return;
					_ColumnName = value;
					OnParentDataChanged(EventArgs.Empty);
					NotifyIfChanged();
				}
			}

			private object _NullValue;
			[Category("KIT.LateBinding")]
			[DefaultValue(null)]
			[TypeConverter(typeof(StringConverter))]
			[Description("Value shown when there is no row or the column is empty")]
			public object NullValue
			{
				get { return _NullValue; }
				set
				{
					_NullValue = value;
					NotifyIfChanged();
				}
			}

			/// <summary>
			/// The value of the column in the detail row; setting it writes the row (creating it if
			/// needed).
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object ValueObject
			{
				get
				{
					if (_Owner == null)
						return _NullValue;
					DataColumn Column = _Owner.GetColumn(_ColumnName);
					DataRow Row = _Owner.GetCurrentRow();
					if (Column == null || Row == null)
						return _NullValue;
					object Value = Row[Column];
					return Value == DBNull.Value ? _NullValue : Value;
				}
				set
				{
					if (_Owner == null)
						return;
					if (object.Equals(ValueObject, value))
						return;
					_Owner.SetValue(this, value);
				}
			}

			/// <summary>
			/// The parent table the column refers to (for a key column: the table to choose from),
			/// or null.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object ParentData
			{
				get
				{
					if (_Owner == null)
						return null;
					DataColumn Column = _Owner.GetColumn(_ColumnName);
					if (Column == null)
						return null;
					foreach (DataRelation Relation in Column.Table.ParentRelations)
						if (Relation.ChildColumns[0] == Column)
							return Relation.ParentTable;
					return null;
				}
			}

			public event EventHandler ValueObjectChanged;
			public event EventHandler ParentDataChanged;

			internal void OnParentDataChanged(EventArgs e)
			{
				if (ParentDataChanged != null)
					ParentDataChanged(this, e);
			}

			private object LastValue;
			private bool LastValueKnown;
			internal void NotifyIfChanged()
			{
				object Value = ValueObject;
				if (LastValueKnown && object.Equals(LastValue, Value))
					return;
				LastValue = Value;
				LastValueKnown = true;
				if (ValueObjectChanged != null)
					ValueObjectChanged(this, EventArgs.Empty);
			}

			internal bool IsEmpty(object Value)
			{
				return Value == null || Value == DBNull.Value || object.Equals(Value, _NullValue) || (Value is string && ((string)Value).Length == 0);
			}

			/// <summary>
			/// Type of the column, or of NullValue while the column is not known.
			/// </summary>
			public Type GetValueType()
			{
				DataColumn Column = _Owner != null ? _Owner.GetColumn(_ColumnName) : null;
				if (Column != null)
					return Column.DataType;
				return _NullValue != null ? _NullValue.GetType() : typeof(object);
			}

			/// <summary>
			/// MaxLength of the column, -1 when not limited or not known.
			/// </summary>
			public int GetMaxLength()
			{
				DataColumn Column = _Owner != null ? _Owner.GetColumn(_ColumnName) : null;
				return Column != null ? Column.MaxLength : -1;
			}
		}
	}
}
