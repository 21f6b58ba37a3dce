/*
 * Nested types of the filtered master-detail form that link binding sources to grids and save and
 * restore the view state. BindingSourceToDataGridMapping binds a source to a DataSet member, and
 * recurses through its parent mapping so that a detail source binds on top of its parent's binding
 * source. Its ordering puts root mappings before detail mappings. MasterDetailMemento and
 * PageMemento each write a bit-flag header that marks which collections are non-empty, then only
 * those sections, in a fixed order that the matching read must follow. PageMemento keeps table
 * states and page-part mementos in two-level dictionaries. PagePartConfigInfo wraps those entries
 * for property-grid editing, and Merge carries page-part keys over from an older memento.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit.Memento;


using SimmoTech.Utils.Serialization;
using System.Collections.Specialized;

#endregion

namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
	public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner {
		protected partial class BindingSourceToDataGridMapping : IComparable {
			/// <summary>
			/// Applied only to mappings that have a parent (see BindToData); a root mapping never
			/// uses it.
			/// </summary>
			public string ExtraFilter {
				get;
				set;
			}

			/// <summary>
			/// A null ParentInRelation marks a root mapping, which binds directly to the DataSet;
			/// otherwise the mapping binds through the parent's binding source.
			/// </summary>
			public BindingSourceToDataGridMapping(string DataSetKey, DataGridView Grid, OKBindingSource Source, string Name, BindingSourceToDataGridMapping ParentInRelation) {
				this.DataSetKey = DataSetKey;
				this.Grid = Grid;
				this.Source = Source;
				this.Name = Name;
				this.ParentInRelation = ParentInRelation;
			}

			/// <summary>
			/// Binds only while Source has no DataSource; if it is already bound, the call just
			/// returns Source, so repeated calls are cheap. DataMember is set to Name first. A root
			/// then takes the DataSet itself, while a child takes whatever its parent returns,
			/// which binds the whole ancestor chain top-down before this source.
			/// </summary>
			public OKBindingSource BindToData(DataSet Data) {
				if(NeedsBinding) {
					Source.DataMember = Name;

					if(ParentInRelation == null) {
						Source.DataSource = Data;
					} else {
						Source.DataSource = ParentInRelation.BindToData(Data);

						// The extra filter is set after DataSource, so it is evaluated against the
						// list that the parent source supplies.
						if(ExtraFilter != null) {
							Source.Filter = ExtraFilter;
						}
					}
				}
				return Source;
			}

			/// <summary>
			/// Acts only when Source is bound, which is the opposite guard to BindToData. Sort and
			/// filter are cleared before the data source is detached. RemoveFilter runs with
			/// list-changed events suspended, and the finally block makes sure events resume even
			/// if RemoveFilter throws.
			/// </summary>
			public void UnbindFromData() {
				if(NeedsBinding == false) {
					if(string.IsNullOrEmpty(Source.Sort) == false) {
						Source.Sort = null;
					}

					if(string.IsNullOrEmpty(Source.Filter) == false) {
						Source.Filter = null;
					}

					Source.DataSource = null;

					Source.SuspendListChangedEvents();
					try {
						Source.RemoveFilter();
					} finally {
						Source.ResumeListChangedEvents();
					}
				}
			}

			/// <summary>
			/// Detaches only the grid; Source keeps its data binding, and IsAttachedToGUI turns
			/// false afterwards.
			/// </summary>
			public void UndindFromGUI() {
				Grid.DataSource = null;
			}

			/// <summary>
			/// True while Source has no DataSource; BindToData and UnbindFromData both key off this
			/// single check.
			/// </summary>
			private bool NeedsBinding {
				get {
					return Source.DataSource == null;
				}
			}

			/// <summary>
			/// Returns the grid of the first mapping whose grid shows this exact source, or whose
			/// Name equals the source's DataMember. The second test still matches a source whose
			/// grid is currently detached. A null source or no match gives null, and when several
			/// mappings share a Name, the earliest in the list wins.
			/// </summary>
			internal static DataGridView GetDataGridForBindingSource(List<BindingSourceToDataGridMapping> Values, OKBindingSource bindingSource) {
				if(bindingSource == null) {
					return null;
				}

				BindingSourceToDataGridMapping Found = Values.Find(delegate(BindingSourceToDataGridMapping Testee) {
					return (Testee.Grid.DataSource == bindingSource) || (Testee.Name == bindingSource.DataMember);
				});

				if(Found == null) {
					return null;
				} else {
					return Found.Grid;
				}
			}

			#region IComparable Members

			/// <summary>
			/// Roots sort before children, and two roots are ordered by Name. Two children are
			/// ordered by comparing their parents, so siblings compare equal. Example: roots A and
			/// B, C under B, D under A; the order is A, B, D, C, because D against C compares A
			/// against B. Any argument that is not a mapping throws ArgumentException.
			/// </summary>
			public int CompareTo(object obj) {
				if(obj is BindingSourceToDataGridMapping) {
					BindingSourceToDataGridMapping Other = (BindingSourceToDataGridMapping)obj;


					if(ParentInRelation == null) {
						if(Other.ParentInRelation != null) {
							return -1;
						} else {
							return String.Compare(Name, Other.Name);
						}
					} else {
						if(Other.ParentInRelation != null) {
							return ParentInRelation.CompareTo(Other.ParentInRelation);
						} else {
							return 1;
						}
					}

				} else {
					throw new ArgumentException("Vergleich mit gegebenem DatenTyp nicht möglich!");
				}
			}

			#endregion

			/// <summary>
			/// True only when the grid's DataSource is this very Source instance.
			/// </summary>
			public bool IsAttachedToGUI {
				get {
					return Grid.DataSource == Source;
				}
			}
		}

		protected class MasterDetailMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting {
			/// <summary>
			/// Flag bits 1, 2 and 4 in the header; each one says that the matching section follows
			/// in the stream.
			/// </summary>
			private const int HasPageInfos = 0x01;
			private const int HasDataSetInfos = HasPageInfos * 2;
			private const int HasPreselection = HasDataSetInfos * 2;


			/// <summary>
			/// Written only when greater than zero. The read leaves it untouched when the flag is
			/// absent, which is 0 for a fresh instance.
			/// </summary>
			public int PreSelectionID = 0;
			public Dictionary<string, PageMemento> PageInfos = new Dictionary<string, PageMemento>();
			public Dictionary<string, DataSetMemento> DataSetInfos = new Dictionary<string, DataSetMemento>();

			public MasterDetailMemento() {
			}

			public override Type MementoOwnerType {
				get { return typeof(Wo5MasterDetailFiltered); }
			}

			/// <summary>
			/// A flag is set only for a non-empty collection or a positive ID. Example: two pages,
			/// no data sets and PreSelectionID 7 set bits 0x01 and 0x04, giving a header value of
			/// 5.
			/// </summary>
			private BitVector32 GetSerializationContext() {
				BitVector32 Result = new BitVector32();
				Result[HasDataSetInfos] = DataSetInfos.Count > 0;
				Result[HasPageInfos] = PageInfos.Count > 0;
				Result[HasPreselection] = PreSelectionID > 0;

				return Result;
			}

			#region IOwnedDataSerializableAndRecreatable Members

			/// <summary>
			/// Writes the header, then the pages (count, then key and owned data for each), then
			/// the data sets, then the ID. Child mementos are written without type info, because
			/// the reader creates PageMemento and DataSetMemento directly.
			/// </summary>
			public void SerializeOwnedData(SerializationWriter writer, object context) {
				BitVector32 SerializationContext = GetSerializationContext();
				writer.WriteOptimized(SerializationContext);

				if(SerializationContext[HasPageInfos]) {
					writer.WriteOptimized(PageInfos.Count);
					foreach(KeyValuePair<string, PageMemento> PageEntry in PageInfos) {
						writer.WriteOptimized(PageEntry.Key);

						// übernimmt die Typ-Info vom Container
						PageEntry.Value.SerializeOwnedData(writer, null);
					}
				}

				if(SerializationContext[HasDataSetInfos]) {
					writer.WriteOptimized(DataSetInfos.Count);
					foreach(KeyValuePair<string, DataSetMemento> DataSetEntry in DataSetInfos) {
						writer.WriteOptimized(DataSetEntry.Key);

						// übernimmt die Typ-Info vom Container
						DataSetEntry.Value.SerializeOwnedData(writer, null);
					}
				}

				if(SerializationContext[HasPreselection]) {
					writer.WriteOptimized(PreSelectionID);
				}
			}

			/// <summary>
			/// Replaces both dictionaries, so earlier content is dropped, and an absent section
			/// comes back as an empty dictionary. A repeated key in the stream would throw from
			/// Add.
			/// </summary>
			public void DeserializeOwnedData(SerializationReader reader, object context) {
				BitVector32 SerializationContext = reader.ReadOptimizedBitVector32();

				PageInfos = new Dictionary<string, PageMemento>();
				DataSetInfos = new Dictionary<string, DataSetMemento>();

				if(SerializationContext[HasPageInfos]) {
					int PageCount = reader.ReadOptimizedInt32();
					for(int i = 0; i < PageCount; i++) {
						string PageKey = reader.ReadOptimizedString();
						PageMemento PageInfo = new PageMemento();
						PageInfo.DeserializeOwnedData(reader, null);
						PageInfos.Add(PageKey, PageInfo);
					}
				}

				if(SerializationContext[HasDataSetInfos]) {
					int DataSetCount = reader.ReadOptimizedInt32();
					for(int i = 0; i < DataSetCount; i++) {
						string DataSetKey = reader.ReadOptimizedString();
						DataSetMemento DataSetInfo = new DataSetMemento();
						DataSetInfo.DeserializeOwnedData(reader, null);
						DataSetInfos.Add(DataSetKey, DataSetInfo);
					}
				}

				if(SerializationContext[HasPreselection]) {
					PreSelectionID = reader.ReadOptimizedInt32();
				}
			}
			#endregion

			#region ISerializationDataNesting Members

			/// <summary>
			/// Yields one delegate for each non-null page memento, then for each non-null data-set
			/// memento.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<gnesteddel> GetNestedData() {
				if(PageInfos != null) {
					foreach(PageMemento item in PageInfos.Values) {
						if(item != null) {
							yield return new gnesteddel(() => item);
						}
					}
				}

				if(DataSetInfos != null) {
					foreach(DataSetMemento item in DataSetInfos.Values) {
						if(item != null) {
							yield return new gnesteddel(() => item);
						}
					}
				}
			}

			#endregion
		}

		protected partial class PageMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting {
			/// <summary>
			/// The base class holds the page-part type, the key and a reference to the live inner
			/// dictionary, so edits made through the generic subclass land directly in
			/// PagePartStates.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class PagePartConfigInfo {
				private Type _Typ;
				private string _Key;

				protected Dictionary<string, IMemento> MementoDictionary;

				/// <summary>
				/// For each non-null memento, builds PagePartConfigInfo&lt;T&gt; by reflection,
				/// where T is the memento's runtime type. Null entries, such as those Merge adds,
				/// are skipped. MakeGenericType throws if that runtime type does not derive from
				/// Memento.
				/// </summary>
				internal static PagePartConfigInfo[] GetInfos(Dictionary<Type, Dictionary<string, IMemento>> PagePartStates) {
					List<PagePartConfigInfo> Result = new List<PagePartConfigInfo>();
					foreach(KeyValuePair<Type, Dictionary<string, IMemento>> PartJob in PagePartStates) {
						foreach(KeyValuePair<string, IMemento> KeyMementoPair in PartJob.Value) {
							if(KeyMementoPair.Value != null) {
								// erzeuge Typ ConfigInfo<TypDesMementos>
								Type OwnerType = KeyMementoPair.Value.GetType();
								Type ConfigInfoType = typeof(PagePartConfigInfo<>).MakeGenericType(OwnerType);

								// erzeuge diesen einen typisierten Typ PagePartConfigInfo, der dann den Memento in sich hält.
								PagePartConfigInfo ConfigInfo = (PagePartConfigInfo)Activator.CreateInstance(ConfigInfoType, PartJob.Key, KeyMementoPair.Key, PartJob.Value);
								Result.Add(ConfigInfo);
							}
						}
					}
					return Result.ToArray();
				}

				public PagePartConfigInfo(Type Typ, string Key, Dictionary<string, IMemento> MementoDictionary) {
					this._Typ = Typ;
					this._Key = Key;
					this.MementoDictionary = MementoDictionary;
				}

				/// <summary>
				/// Hidden from the property grid, so only the Memento property is shown for
				/// editing.
				/// </summary>
				[Browsable(false)]
				public string Typ {
					// Returns the name of the page-part type, not the memento type.
					get { return _Typ.Name; }
				}

				[Browsable(false)]
				public string Key {
					get { return _Key; }
				}
			}

			[TypeConverter(typeof(ExpandableObjectConverter))]
			public sealed class PagePartConfigInfo<InfoType> : PagePartConfigInfo where InfoType : IxvoTia.OfficeKit.Memento.Memento {
				public PagePartConfigInfo(Type Typ, string Key, Dictionary<string, IMemento> MementoDictionary) : base(Typ, Key, MementoDictionary) { }

				/// <summary>
				/// Reads the live dictionary by Key. The indexer throws if the key has been
				/// removed, and `as` yields null for an entry of another type. The setter replaces
				/// the entry in place.
				/// </summary>
				[Browsable(true), Category("Config.Values")]
				public InfoType Memento {
					get {
						if(MementoDictionary != null) {
							return MementoDictionary[this.Key] as InfoType;
						} else {
							return null;
						}
					}
					set {
						if(MementoDictionary != null) {
							MementoDictionary[this.Key] = value;
						}
					}
				}

				/// <summary>
				/// Example: InfoType FooMemento and Key "a/b/c" give "FooMemento(c)"; a key without
				/// a slash is used whole.
				/// </summary>
				public override string ToString() {
					string[] KeySplit = Key.Split('/');
					return string.Format("{0}({1})", typeof(InfoType).Name, KeySplit[KeySplit.Length - 1]);
				}
			}

			/// <summary>
			/// Header bits 1 and 2, marking the table section and the page-part section.
			/// </summary>
			private const int HasTableInfos = 0x01;
			private const int HasPagePartStates = HasTableInfos * 2;

			/// <summary>
			/// Two-level map from an outer key, then an inner key, to a filtered-table state.
			/// </summary>
			public Dictionary<string, Dictionary<string, FilteredTableOnPageMemento>> TableInfos = new Dictionary<string, Dictionary<string, FilteredTableOnPageMemento>>();
			/// <summary>
			/// Page-part type, then instance key, to memento; Merge can leave null values here.
			/// </summary>
			public Dictionary<Type, Dictionary<string, IMemento>> PagePartStates = new Dictionary<Type, Dictionary<string, IMemento>>();

			public PageMemento() {
			}

			[Browsable(false)]
			public override Type MementoOwnerType {
				get { return typeof(Wo5MasterDetailFiltered); }
			}

			/// <summary>
			/// Builds a new array on each read, but the wrappers still write into the live
			/// dictionaries.
			/// </summary>
			public PagePartConfigInfo[] PageParts {
				get { return PagePartConfigInfo.GetInfos(PagePartStates); }
			}

			private BitVector32 GetSerializationContext() {
				BitVector32 Result = new BitVector32();
				Result[HasTableInfos] = TableInfos.Count > 0;
				Result[HasPagePartStates] = PagePartStates.Count > 0;

				return Result;
			}

			#region IOwnedDataSerializableAndRecreatable Members

			/// <summary>
			/// Table states are written as owned data only, because the reader always creates
			/// FilteredTableOnPageMemento. Page-part mementos go through WriteObject, because their
			/// concrete types vary and must be recorded in the stream.
			/// </summary>
			public void SerializeOwnedData(SerializationWriter writer, object context) {
				BitVector32 SerializationContext = GetSerializationContext();
				writer.WriteOptimized(SerializationContext);

				if(SerializationContext[HasTableInfos]) {
					writer.WriteOptimized(TableInfos.Count);
					foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> TableEntry in TableInfos) {
						writer.WriteOptimized(TableEntry.Key);
						writer.WriteOptimized(TableEntry.Value.Count);

						foreach(KeyValuePair<string, FilteredTableOnPageMemento> TableEntry2 in TableEntry.Value) {
							writer.WriteOptimized(TableEntry2.Key);
							// übernimmt die Typ-Info vom Container
							TableEntry2.Value.SerializeOwnedData(writer, null);
						}
					}
				}

				if(SerializationContext[HasPagePartStates]) {
					writer.WriteOptimized(PagePartStates.Count);
					foreach(KeyValuePair<Type, Dictionary<string, IMemento>> PagePartStateEntry in PagePartStates) {
						writer.WriteOptimized(PagePartStateEntry.Key);
						writer.WriteOptimized(PagePartStateEntry.Value.Count);

						foreach(KeyValuePair<string, IMemento> PagePartStateEntry2 in PagePartStateEntry.Value) {
							writer.WriteOptimized(PagePartStateEntry2.Key);
							writer.WriteObject(PagePartStateEntry2.Value);
						}
					}
				}
			}

			/// <summary>
			/// Mirrors SerializeOwnedData section by section. Each inner dictionary is added to its
			/// outer map before it is filled.
			/// </summary>
			public void DeserializeOwnedData(SerializationReader reader, object context) {
				BitVector32 SerializationContext = reader.ReadOptimizedBitVector32();

				PagePartStates = new Dictionary<Type, Dictionary<string, IMemento>>();
				TableInfos = new Dictionary<string, Dictionary<string, FilteredTableOnPageMemento>>();

				if(SerializationContext[HasTableInfos]) {
					int TableCount = reader.ReadOptimizedInt32();

					for(int i = 0; i < TableCount; i++) {
						string TableKey = reader.ReadOptimizedString();
						int FilteredTableCount = reader.ReadOptimizedInt32();

						Dictionary<string, FilteredTableOnPageMemento> TableStates = new Dictionary<string, FilteredTableOnPageMemento>();
						TableInfos.Add(TableKey, TableStates);

						for(int j = 0; j < FilteredTableCount; j++) {
							string FilteredTableKey = reader.ReadOptimizedString();

							FilteredTableOnPageMemento FilteredTableState = new FilteredTableOnPageMemento();
							FilteredTableState.DeserializeOwnedData(reader, null);

							TableStates.Add(FilteredTableKey, FilteredTableState);
						}
					}
				}

				if(SerializationContext[HasPagePartStates]) {
					int TypeCount = reader.ReadOptimizedInt32();
					for(int i = 0; i < TypeCount; i++) {
						Type Typ = reader.ReadOptimizedType();

						Dictionary<string, IMemento> InstanceStates = new Dictionary<string,IMemento>();
						PagePartStates.Add(Typ, InstanceStates);

						int InstanceCount = reader.ReadOptimizedInt32();
						for(int j = 0; j < InstanceCount; j++) {
							string Instance = reader.ReadOptimizedString();
							IMemento KeyInfo = (IMemento)reader.ReadObject();
							InstanceStates.Add(Instance, KeyInfo);
						}
					}
				}
			}
			#endregion

			/// <summary>
			/// Überträgt die Seitenteil-Schlüssel des alten Mementos in das neue. Die Einträge des neuen haben immer vorrang,
			/// schon vorhandene werden also nicht überschrieben, nur noch nicht vorhandene Schlüssel werden ohne Zustand nachgetragen.
			/// </summary>
			internal static PageMemento Merge(PageMemento oldMemento, PageMemento newMemento) {
				Dictionary<string, IMemento> ToFill;
				// Example: the old memento has {T: {a, b}} and the new one has {T: {a}}; the
				// result is {T: {a, b = null}}. A type found only in the old memento is added with
				// all of its keys set to null. The new memento is changed in place and returned,
				// and TableInfos are not merged.
				foreach(KeyValuePair<Type, Dictionary<string, IMemento>> CurrentPageParts in oldMemento.PagePartStates) {
					if(newMemento.PagePartStates.TryGetValue(CurrentPageParts.Key, out ToFill) == false) {
						ToFill = new Dictionary<string, IMemento>();
						newMemento.PagePartStates.Add(CurrentPageParts.Key, ToFill);
					}

					foreach(KeyValuePair<string, IMemento> CurrentPagePart in CurrentPageParts.Value) {
						if(!ToFill.ContainsKey(CurrentPagePart.Key)) {
							ToFill.Add(CurrentPagePart.Key, null);
						}							
					}
				}

				return newMemento;
			}
			#region ISerializationDataNesting Members

			/// <summary>
			/// Yields every inner table state, then every page-part memento, as delegates in
			/// dictionary order.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<gnesteddel> GetNestedData() {
				if(TableInfos != null) {
					foreach(Dictionary<string, FilteredTableOnPageMemento> item in TableInfos.Values) {
						if(item != null) {
							foreach(FilteredTableOnPageMemento item2 in item.Values) {
								yield return new gnesteddel(() => item2);
							}
						}
					}
				}

				if(PagePartStates != null) {
					foreach(Dictionary<string, IMemento> item in PagePartStates.Values) {
						if(item != null) {
							foreach(IMemento item2 in item.Values) {
								yield return new gnesteddel(() => item2);
							}
						}
					}
				}
			}

			#endregion
		}
	}
}
