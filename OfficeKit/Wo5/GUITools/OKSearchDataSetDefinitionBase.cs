/*
 * Defines a designer component that lazily creates a search session for a data set. Subclasses
 * supply the search URI and build the session. On first access outside design mode, SearchSession
 * calls GetSearchURI, then GetSorting, then GetSearchSession, and caches the result. GetSorting
 * turns the Sorting strings, each a field with an optional comma-separated direction, into a SORT
 * of ascending and descending field objects. DisplayName, Mode and RowCount are only stored here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;

namespace IxvoTia.Wo5.GUITools
{
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(OKSearchDataSetDefinitionBase),"ToolboxBitmaps.Search.bmp")]
	public abstract class OKSearchDataSetDefinitionBase : Component
	{
		public enum SearchSessionMode
		{
			Normal = 0,
			Top = 1,
			Paged = 2
		}

		private ISession _SearchSession;

        private String[] _Sorting;
		private String _DisplayName;
		private SearchSessionMode _Mode;
		/// <summary>
		/// Starts at 1 to match the DefaultValue attribute on RowCount, so the designer treats 1 as
		/// unchanged.
		/// </summary>
		private int _RowCount=1;

		#region constructor(s)

		public OKSearchDataSetDefinitionBase()
		{

			InitializeComponent();

		}

		/// <summary>
		/// Adding itself to the container lets the container dispose this component together with
		/// the others it holds.
		/// </summary>
		public OKSearchDataSetDefinitionBase(IContainer container)
		{
			container.Add(this);

			InitializeComponent();
		}

		/// <summary>
		/// Disposes the container created in InitializeComponent before the base component is
		/// disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region methods

		#region InitializeComponent

		private System.ComponentModel.IContainer components;
		void InitializeComponent()
		{

			components = new System.ComponentModel.Container();
        }
        #endregion

		///<summary>
        /// Overwrite this Method in the implementing classes
		///</summary>

        protected abstract ISession GetSearchSession(string SearchURI, SORT Sorting);

		/// <summary>
		/// The returned URI is passed unchanged to GetSearchSession by the SearchSession getter.
		/// </summary>
		protected abstract string GetSearchURI();

		/// <summary>
		/// Returns null when Sorting is null, but an empty Sorting array yields a SORT with no
		/// entries.
		/// </summary>
		protected virtual SORT GetSorting()
		{
            // use the Sorting collection to set the sorting of the searchsession Normally you overwrite this to have 
            // fixed sorting - but for the sake of configurabilty, the Sorting can also be done via Sorting collection.

			if (Sorting == null)
			{
				return null;
			}
			List<SqlConditionObject<Sorting>> _sorting= new List<SqlConditionObject<Sorting>>();
			foreach (String sort in Sorting)
			{
				// Each entry splits on commas: the first part is the field, the second the
				// direction, and any further parts are ignored. For example, "Orders.[Date], desc"
				// gives the field "Orders.[Date]" and the order "desc".
				String[] sortinfos = sort.Split(new char[]{','});

				String order = (sortinfos.Length > 1) ? sortinfos[1].Trim().ToLower() : "asc"; 
				FULLYQUALIFIEDFIELD<String> fullySortingField = null;
				DBFIELD<String> SortingField = null;

				// it could be tablename.[columname] or [tablename.columnname] -> so parse for the dot ;-)
				String sortingfieldname = sortinfos[0].Trim();
				// A dotted name becomes a qualified field, an undotted one a plain DBFIELD. With
				// brackets, the name is split at the dots and the brackets stripped:
				// "Orders.[Date]" and "[Orders.Date]" both give table "Orders" and column "Date".
				// Only the first two parts are used.
				if (sortingfieldname.Contains("."))
				{
					if (sortingfieldname.Contains("[") && sortingfieldname.Contains("]"))
					{
						String[] split = sortingfieldname.Split(new char[] { '.' });
						fullySortingField = new FULLYQUALIFIEDFIELD<String>(split[0].Replace("[", string.Empty).Replace("]", string.Empty), split[1].Replace("]", string.Empty).Replace("[", string.Empty));
					}
					else
					{
						// Without brackets, the whole dotted text goes to the single-argument
						// constructor.
						fullySortingField = new FULLYQUALIFIEDFIELD<String>(sortingfieldname);
					}
				}
				else
				{
					SortingField = new DBFIELD<String>(sortingfieldname);
				}
				
				SqlConditionObject<Sorting> sortingObject = null;

				// The default label shares the ascending branch, so any unrecognised direction,
				// such as "descending", sorts ascending. Exactly one of the two field variables is
				// set, and each branch uses whichever it is.
				switch (order)
				{
					default:
					case "a":
					case "asc":
						if (SortingField!=null)
						{
							sortingObject = new ASC<String>(SortingField);
						}
						else
						{
							sortingObject = new ASC<String>(fullySortingField);
						}
						break;
					case "d":
					case "dsc":
					case "desc":
						if (SortingField != null)
						{
							sortingObject = new DESC<String>(SortingField);
						}
						else
						{
							sortingObject = new DESC<String>(fullySortingField);
						}
						break;
				}

				if (sortingObject!=null)
				{
					_sorting.Add(sortingObject);
				}
			}

			return new SORT(new SqlConditionObjectArray<Sorting>(_sorting.ToArray()));
		}
        #endregion
		#region properties
	    #region SearchSession

		/// <summary>
		/// Built once and cached, so later changes to Sorting or to the search URI do not affect a
		/// session that already exists. In design mode no session is built. If GetSearchSession
		/// returns null, the next access tries again.
		/// </summary>
		[Browsable(false)]
		public ISession SearchSession
		{
			get
			{
				if (this._SearchSession==null && !DesignMode)
				{
					String searchURI = this.GetSearchURI();
					SORT sorting = GetSorting();
					this._SearchSession = this.GetSearchSession(searchURI, sorting);
				}
				return this._SearchSession;
			}
		}

	    #endregion

		#region Sorting

		/// <summary>
		/// Each entry is parsed by GetSorting, which separates the field from the direction at a
		/// comma.
		/// </summary>
		[Description("Add one ColumnName per Row ([Table].[DbField]), seperated by semi colon from 'DESC' or 'ASC'. 'ASC' is used as standard.")]
		[Category("KIT.Data")]
        public String[] Sorting
        {
            get { return this._Sorting; }
            set { this._Sorting = value; }
        }

	    #endregion
		#region DisplayName

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The name of the display.</value>
		[Category("KIT.Design")]
		[Description("Can hold a string to be used context related. This will be used as DisplayText for the Selection of the FastSearch DataSet. If this Text is identical to the SearchFields, it can be copied into the InitialSearchColumns of the Trigger in Trigger.BeforeSearchCall-Event")]
		public String DisplayName 
		{
			get { return this._DisplayName; }
			set { this._DisplayName = value; }
		}

	    #endregion
		#region Mode

		[DefaultValue(SearchSessionMode.Normal)]
		[Browsable(true)]
		public SearchSessionMode Mode
		{
			get { return _Mode; }
			set { _Mode = value; }
		}

	    #endregion
		#region RowCount

		[DefaultValue(1)]
		[Browsable(true)]
		public int RowCount
		{
			get { return _RowCount; }
			set { _RowCount = value; }
		}

	    #endregion
    #endregion
}
}
