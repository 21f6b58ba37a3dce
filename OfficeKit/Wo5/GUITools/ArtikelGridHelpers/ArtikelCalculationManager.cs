/*
 * Computes the invoice sums of a detail table that mixes item, surcharge/deduction, reference and
 * subtotal rows. Visible rows are grouped by calculation group, VAT rate and calculation type.
 * Each such key owns one CalculationGroup, whose Tag holds named result sets: total,
 * percentage-reduced, cash-discount and per-subtotal. Table change events mark the state dirty and
 * queue a recalculation on the owner form through BeginInvoke; tickets ensure that only the latest
 * request runs. CalculateResult then sums every result key across all groups, writes subtotals
 * back into the subtotal rows, builds a flat print dictionary and raises ResultsAvailable. Static
 * helpers run a temporary manager per stored document to refresh NettoErloes and the per-group
 * sums table page by page, then write the changes through a refresh service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using DataTableTyping = IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.OfficeKit.Remoting.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.Calculations;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using System.Diagnostics;
using System.Linq;



namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
	/// <summary>
	/// Zum Berechnen von Summen in einem DataSet / DataGridView mit Details und
	/// Zu-Abschlagszeilen.
	/// </summary>
	public class ArtikelCalculationManager
		: Component
	{
		#region Nested Classes

		/// <summary>
		/// Signature of ResultsAvailable; GetCalcResults uses it to capture the event arguments of
		/// a synchronous calculation.
		/// </summary>
		public delegate void CalculationResultsAvailableHandler(object sender, CalculationResultsAvailableEventArgs e);

		/// <summary>
		/// One subtotal row, identified only by its sort position string. Equals, GetHashCode and
		/// CompareTo all use SortPosition, so two rows at the same position count as one subtotal.
		/// Array.BinarySearch in DetailTable_ColumnChanged goes through CompareTo. Previous links a
		/// group-related subtotal to the group-related subtotal before it, and that link bounds the
		/// rows it sums.
		/// </summary>
		private sealed class SubTotalInfo
			: IComparable<SubTotalInfo>
		{
			public SubTotalInfo(string SortPosition)
			{
				this.SortPosition = SortPosition;
			}
			public bool IsGrouped
			{ get; set; }
			public string SortPosition
			{ get; private set; }
			public SubTotalInfo Previous
			{ get; set; }
			public override bool Equals(object obj)
			{
				// Two entries with null sort positions compare equal through string.Equals;
				// GetSubtotals never stores such entries in its result.
				return obj is SubTotalInfo && string.Equals(SortPosition, ((SubTotalInfo)obj).SortPosition);
			}
			public override int GetHashCode()
			{
				return SortPosition.GetHashCode();
			}
			#region IComparable<SubTotalInfo> Members

			public int CompareTo(SubTotalInfo other)
			{
				// A null entry sorts before every instance; otherwise ordinal string order
				// decides, so "B" sorts before "a".
				if(other == null) return 1;
				return string.CompareOrdinal(SortPosition, other.SortPosition);
			}

			#endregion
		}
		/// <summary>
		/// Berechenbare Summen
		/// </summary>
		public enum CalculationType
		{
			/// <summary>
			/// In GetGroupFilters, ReferenzAufAbschlagszahlung selects reference rows through
			/// RefRowFilter and ZuschlagAbzugVorRB selects surcharge/deduction rows through
			/// ZuAbRowFilter; any other value selects item rows through ConstantRowFilter. The int
			/// values are also stored in the CalculationType column of the sums table and serve as
			/// the first SortableArrayKey component.
			/// </summary>
			AktuellerPosten = 1,
			ReferenzAufAbschlagszahlung = 2,
			ZuschlagAbzugVorRB = 3,
		}
		/// <summary>
		/// Wird bei Initiallisierung genau einmal angelegt und jedes Mal übergeben. Darf
		/// allerdings nicht verändert werden.
		/// </summary>
		public sealed class CalcGroupProperties
		{
			/// <summary>
			/// A value key: the same three values identify one CalculationGroup in CalcGroups, one
			/// source slot in the print dictionary and one row in the sums table. The properties
			/// are only set here, so instances never change after construction.
			/// </summary>
			public CalcGroupProperties(DataTableTyping.TBerechnungsGruppe_FixedChoice.ID Gruppe, decimal MWSt, CalculationType CalcType)
			{
				this.Gruppe = Gruppe;
				this.MWSt = MWSt;
				this.CalcType = CalcType;
			}
			public DataTableTyping.TBerechnungsGruppe_FixedChoice.ID Gruppe { get; private set; }
			public decimal MWSt { get; private set; }
			public CalculationType CalcType { get; private set; }
			/// <summary>
			/// Value equality over all three parts; list.Contains in GetGroups and
			/// RefreshCalculationGroupList, and the dictionary lookups, depend on it. Decimal
			/// equality ignores trailing zeros, so a VAT rate of 19 and one of 19.00 produce the
			/// same key.
			/// </summary>
			public override bool Equals(object obj)
			{
				CalcGroupProperties casted = obj as CalcGroupProperties;
				if (casted == null) return false;
				if (Gruppe.Equals(casted.Gruppe))
				{
					if (MWSt.Equals(casted.MWSt))
					{
						if (CalcType.Equals(casted.CalcType))
						{
							return true;
						}
					}
				}
				return false;
			}
			public override int GetHashCode()
			{
				// Equal keys give equal hashes because each part hashes by value. CalcType is
				// shifted by 8 bits so that a small enum value does not cancel out bits of the
				// group id.
				return Gruppe.GetHashCode() ^ MWSt.GetHashCode() ^ ((int)CalcType << 8).GetHashCode();
			}

			internal string CreateName()
			{
				// Neutral groups omit the group part. For example, Neutral at 19 gives "19", and a
				// reference key gives "SD 19". A non-neutral group appends the enum's ToString
				// after the rate.
				return string.Format(Gruppe == DataTableTyping.TBerechnungsGruppe_FixedChoice.ID.Neutral ? "{2}{0}" : "{2}{0}{1}"
					, MWSt, Gruppe, CalcType == CalculationType.ReferenzAufAbschlagszahlung ? GroupNamePrefix_Abschlag : string.Empty);
			}
			public override string ToString()
			{
				return string.Format("CalcGroupProperties({0}, {1}, {2})",Gruppe,MWSt,CalcType);
			}
		}
		/// <summary>
		/// Maps each group key to the live CalculationGroup. The manager owns these groups and
		/// closes them when they are removed in RefreshCalculationGroupList or in Dispose.
		/// </summary>
		internal sealed class CalcGroupDictionary
			: Dictionary<CalcGroupProperties, CalculationGroup>
		{ }
		/// <summary>
		/// Key says which Input type for Summing was used as source. In Results, each source that contributed
		/// to the Total sum is represented seperately
		/// </summary>
		internal sealed class GroupResultsDictionary
			: Dictionary<string, VorgangGroupResults>
		{ }
		/// <summary>
		/// Result key (for example ArtikelTotal or a SUBTOTAL(...) key) mapped to the sum over all
		/// groups' contributions for that key.
		/// </summary>
		internal sealed class TotalSumsDictionary
			: Dictionary<string, VorgangGroupResults>
		{ }
		/// <summary>
		/// Per result key, the contributing group results in the order CalculateResult visited
		/// them. Entry i always belongs to entry i of the list in TotalSumsPropsOfSourceDictionary
		/// under the same key.
		/// </summary>
		internal sealed class TotalSumsSourceDictionary
			: Dictionary<string, List<VorgangGroupResults>>
		{ }
		/// <summary>
		/// Group keys that run parallel by index to the source lists; EnumerateSourceAndProps and
		/// CreateResultDictionary pair the two by position.
		/// </summary>
		internal sealed class TotalSumsPropsOfSourceDictionary
			: Dictionary<string, List<CalcGroupProperties>>
		{ }
		/// <summary>
		/// Enthält die Gesamtsummen und ihre Quellen nach einer Berechnung.
		/// </summary>
		public sealed class CalculationResultsAvailableEventArgs
			: EventArgs
		{
			/// <summary>
			/// These hold the dictionaries built by CalculateResult itself, so readers see exactly
			/// the sums of that calculation run.
			/// </summary>
			TotalSumsDictionary TotalSums;
			TotalSumsSourceDictionary TotalSumsSources;
			TotalSumsPropsOfSourceDictionary TotalSumsProps;

			internal CalculationResultsAvailableEventArgs(
				TotalSumsDictionary TotalSums
				, TotalSumsSourceDictionary TotalSumsSources
				, TotalSumsPropsOfSourceDictionary TotalSumsProps
				, string Error)
			{
				this.TotalSums = TotalSums;
				this.TotalSumsSources = TotalSumsSources;
				this.TotalSumsProps = TotalSumsProps;
				this._Error = Error;
			}
			public VorgangGroupResults this[string Key]
			{
				get
				{
					VorgangGroupResults casted;
					// An unknown key yields null rather than an exception; InterpreteResults uses
					// that null to tell that a total is absent.
					if (!this.TotalSums.TryGetValue(Key, out casted)) return null;
					return casted;
				}
			}
			public VorgangGroupResults this[string Key, int Index]
			{
				get
				{
					List<VorgangGroupResults> ListCasted;
					if (!this.TotalSumsSources.TryGetValue(Key, out ListCasted)) return null;
					// An unknown key gives null, but an index outside the source list throws, so
					// check GetSourceCount first.
					return ListCasted[Index];
				}
			}
			public int GetSourceCount(string Key)
			{
				List<VorgangGroupResults> ListCasted;
				if (!this.TotalSumsSources.TryGetValue(Key, out ListCasted)) return 0;
				return ListCasted.Count;
			}
			public ReadOnlyCollection<VorgangGroupResults> GetSource(string Key)
			{
				List<VorgangGroupResults> ListCasted;
				if (!this.TotalSumsSources.TryGetValue(Key, out ListCasted)) return null;
				// The ReadOnlyCollection wraps the list without copying it, so callers cannot add
				// or remove sources through it.
				return new ReadOnlyCollection<VorgangGroupResults>(ListCasted);
			}
			public ReadOnlyCollection<CalcGroupProperties> GetSourceProps(string Key)
			{
				List<CalcGroupProperties> ListCasted;
				if (!this.TotalSumsProps.TryGetValue(Key, out ListCasted)) return null;
				return new ReadOnlyCollection<CalcGroupProperties>(ListCasted);
			}
			/// <summary>
			/// Yields one entry per contributing group and pairs its properties and its result with
			/// the key's total. For an unknown key or a key without sources, nothing is yielded.
			/// Relies on CalculateResult adding to both parallel lists together.
			/// </summary>
			public IEnumerable<PropsTotalSource> EnumerateSourceAndProps(string Key)
			{
				int Count = GetSourceCount(Key);
				if(Count != 0)
				{
					ReadOnlyCollection<ArtikelCalculationManager.VorgangGroupResults> results = GetSource(Key);
					ReadOnlyCollection<ArtikelCalculationManager.CalcGroupProperties> properties = GetSourceProps(Key);
					ArtikelCalculationManager.VorgangGroupResults total = this[Key];
					for(int i = 0;i <Count;i++)
					{
						yield return new PropsTotalSource(total, properties[i], results[i]);
					}
				}
			}
			public sealed class PropsTotalSource
			{
				public PropsTotalSource(VorgangGroupResults Total, CalcGroupProperties Properties, VorgangGroupResults ResultSource)
				{
					this.Properties = Properties;
					this.Total = Total;
					this.ResultSource = ResultSource;
				}
				public CalcGroupProperties Properties  { get; private set;}
				public VorgangGroupResults Total { get; private set; }
				public VorgangGroupResults ResultSource { get; private set; }
				/// <summary>
				/// Each share divides by the total and throws DivideByZeroException when the total
				/// is 0; RefreshVorgangSummenSession checks Total.BruttoSum first. For example, a
				/// source with 30 netto against a total of 120 gives 0.25.
				/// </summary>
				public decimal PercentOfNetto { get { return ResultSource.NettoSum / Total.NettoSum; } }
				public decimal PercentOfBrutto { get { return ResultSource.BruttoSum / Total.BruttoSum; } }
				public decimal PercentOfMWSt { get { return ResultSource.MWStSum / Total.MWStSum; } }
			}

			public IEnumerable<string> EnumerateKeys()
			{
				foreach(string Key in TotalSums.Keys) yield return Key;
			}
			/// <summary>
			/// Set from CreateResultDictionary; it is non-null only when a key has more sources
			/// than the print layout allows.
			/// </summary>
			string _Error;
			public string Error { get { return _Error; } }
		}
		/// <summary>
		/// Kennzeichnet die Eigenschaften, die beim Zusammenfassen der Gruppenergebnisse summiert werden.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
		private sealed class SummingAttribute
			: Attribute
		{
			/// <summary>
			/// Marker used as the filter for TypeDescriptor.GetProperties in
			/// CalculateResult(IEnumerator), so only BruttoSum, NettoSum and MWStSum are aggregated
			/// into totals. A single instance is created lazily and reused.
			/// </summary>
			static SummingAttribute _Instance;
			public static SummingAttribute Instance
			{
				get
				{
					if (_Instance == null) _Instance = new SummingAttribute();
					return _Instance;
				}
			}
			internal SummingAttribute()
			{ }
		}
		/// <summary>
		/// Berechnet die Summe für VorgangDetails. Die Summen der Details sind von dem Calculator-Wert der
		/// Gruppenzeile abhängig. 
		/// </summary>
		public sealed class VorgangGroupResults
			: StringFilteredGroupResults
		{
			/// <summary>
			/// Index into Values and ValueSourceColumns, and bit number inside UseRoundingFlags.
			/// </summary>
			private enum ValueAccess
				: int
			{
				BruttoSum = 0,
				NettoSum = 1,
				MWStSum = 2,
			}
			IxvoTia.OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer _Settings;
			/// <summary>
			/// One bit per value index, at mask 1 &lt;&lt; index. The public constructors set the
			/// value 3, which enables rounding for BruttoSum (bit 1) and NettoSum (bit 2) but not
			/// for MWStSum (bit 4). The internal constructor leaves every bit off.
			/// </summary>
			BitVector32 UseRoundingFlags;
			/// <summary>
			/// Once MWStSum is assigned, the getter returns the stored value instead of deriving
			/// brutto minus netto. The totals built in CalculateResult(IEnumerator) therefore keep
			/// the summed MWSt.
			/// </summary>
			bool IsSetMWStSum;
			TranslationBase<decimal> ValueTranslation;
			DataColumn ConditionColumn;
			TranslationBase<string, bool> ConditionTranslation;

			/// <summary>
			/// One slot per ValueAccess entry. This constructor is used only for totals, which get
			/// their values assigned rather than calculated from columns.
			/// </summary>
			internal VorgangGroupResults()
			{
				Values = new decimal[3];
				ValueSourceColumns = new DataColumn[3];
			}
			public VorgangGroupResults(DataColumn BruttoSumSource, DataColumn NettoSumSource, DataColumn MWStSumSource)
				: this()
			{
				ValueSourceColumns[(int)ValueAccess.BruttoSum] = BruttoSumSource;
				ValueSourceColumns[(int)ValueAccess.NettoSum] = NettoSumSource;
				ValueSourceColumns[(int)ValueAccess.MWStSum] = MWStSumSource;
				// Every call in this class passes null as MWStSumSource, so the MWSt of a group
				// result is derived in the MWStSum getter.
				UseRoundingFlags = new BitVector32(3);
			}
			/// <summary>
			/// 
			/// </summary>
			/// <param name="BruttoSumSource">Must be Calculatorvalue-Column of bound DataTable rows</param>
			/// <param name="NettoSumSource">Must be Calculatorvalue-Column of bound DataTable rows</param>
			/// <param name="MWStSumSource">Must be Calculatorvalue-Column of bound DataTable rows</param>
			/// <param name="ReducingPercentage"></param>
			public VorgangGroupResults(DataColumn BruttoSumSource, DataColumn NettoSumSource, DataColumn MWStSumSource, decimal ReducingPercentage)
				:this(BruttoSumSource, NettoSumSource, MWStSumSource)
			{
				// The percentage is wrapped in a ReducedByPercentageTranslation that
				// GetValueTranslation hands to the base class for every value index. Callers pass
				// TotalReducingPercentage, Skonto or a combined factor.
				ValueTranslation = new ReducedByPercentageTranslation(ReducingPercentage);
			}

			/// <summary>
			/// Restricts summing to rows whose sort string satisfies
			/// SortedBeforeSortStringCondition against this position.
			/// SetGroupResultDictionaryOnGroups uses it for cumulative subtotals and for the first
			/// group-related subtotal.
			/// </summary>
			public VorgangGroupResults(DataColumn BruttoSumSource, DataColumn NettoSumSource, DataColumn MWStSumSource, DataColumn SortColumn, string SortPosition)
				: this(BruttoSumSource, NettoSumSource, MWStSumSource)
			{
				ConditionColumn = SortColumn;
				ConditionTranslation = new SortedBeforeSortStringCondition(SortPosition);
			}
			/// <summary>
			/// Restricts summing to rows between two sort positions; group-related subtotals use
			/// the previous group-related subtotal's position as the lower bound.
			/// </summary>
			public VorgangGroupResults(DataColumn BruttoSumSource, DataColumn NettoSumSource, DataColumn MWStSumSource, DataColumn SortColumn, string SortFirstPos, string SortLastPos)
				: this(BruttoSumSource, NettoSumSource, MWStSumSource)
			{
				ConditionColumn = SortColumn;
				ConditionTranslation = new SortedBetweenSortStringConditions(SortFirstPos, SortLastPos);
			}

			public IxvoTia.OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings
			{
				get { return _Settings; }
				set { _Settings = value; }
			}

			/// <summary>
			/// Maps the value index to its bit: 0 to 1, 1 to 2, 2 to 4.
			/// </summary>
			private bool UseRounding(int ValueIndex)
			{
				return UseRoundingFlags[1 << ValueIndex];
			}
			internal void UseRounding(int ValueIndex, bool value)
			{
				UseRoundingFlags[1 << ValueIndex] = value;
			}
			/// <summary>
			/// Sum rounding applies only when the value's bit is set, Settings has been assigned
			/// (CalcGroupRefreshImpl does this before every calculation) and Summen_Rundung is 0 or
			/// greater. A setting of -1 or less falls through to the base rounding.
			/// </summary>
			protected override decimal ApplySumRounding(decimal Input, int ValueIndex)
			{
				if (UseRounding(ValueIndex))
					if (_Settings != null)
					{
						int round = (int)_Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Summen_Rundung];
						if (round > -1)
							return IxvoTia.OfficeKit.Shared.Calculations.Round(Input, round);
					}

				return base.ApplySumRounding(Input, ValueIndex);
			}
			[Summing()]
			public decimal BruttoSum
			{
				get { return Values[(int)ValueAccess.BruttoSum]; }
				set { Values[(int)ValueAccess.BruttoSum] = value; }
			}
			[Summing()]
			public decimal NettoSum
			{
				get { return Values[(int)ValueAccess.NettoSum]; }
				set { Values[(int)ValueAccess.NettoSum] = value; }
			}
			[Summing()]
			public decimal MWStSum
			{
				// Without an assigned value, MWSt is brutto minus netto. For example, 119 and 100
				// give 19, passed through ApplySumRounding with index 2, whose bit is off for
				// group results.
				get { return IsSetMWStSum ? Values[(int)ValueAccess.MWStSum] : ApplySumRounding(BruttoSum - NettoSum, (int)ValueAccess.MWStSum); }
				set { Values[(int)ValueAccess.MWStSum] = value;
				IsSetMWStSum = true;
				}
			}

			/// <summary>
			/// The same translation and condition are returned for every index, so brutto and netto
			/// are reduced and filtered identically.
			/// </summary>
			protected override TranslationBase<decimal> GetValueTranslation(int index)
			{
				return ValueTranslation;
			}

			protected override DataColumn GetConditionSourceColumn(int index)
			{
				return ConditionColumn;
			}

			protected override TranslationBase<string, bool> GetConditionTranslations(int index)
			{
 				return ConditionTranslation;
			}

			internal void Test()
			{
				
			}
			public override string ToString()
			{
				return string.Format("VorgangGroupResults({0}, {1}, {2})", BruttoSum, NettoSum, MWStSum);
			}
		}
		#endregion

		/// <summary>
		/// Public result keys; InterpreteResults and CreateResultDictionary read the totals under
		/// these names.
		/// </summary>
		public const string ArtikelTotal = "ARTIKELTOTAL";
		public const string ArtikelRedProz = "ARTIKELPROZ";
		public const string ArtikelSkonto = "ARTIKELSKONTO";
		public const string ZuAbTotal = "ZUSCHLABABSOLUT";

		/// <summary>
		/// Prefix for reference group names and their subtotal keys. For example, sort position "B"
		/// yields the key SUBTOTAL(SD B), which PublishSubTotals never looks up.
		/// </summary>
		private const string GroupNamePrefix_Abschlag = "SD ";
		private const string AbschlagTotal = "ABSCHLAG";
		private const string AbschlagRedProz = "ABSCHLAGPROZ";
		private const string AbschlagSkonto = "ABSCHLAGSKONTO";



		/// <summary>
		/// CreateResultDictionary writes every one of these keys into the print dictionary, filling
		/// in zeros when a key has no total, so consumers always find all of them.
		/// </summary>
		private static string[] TotalsForPrint = new string[] { ArtikelTotal, ArtikelRedProz, ArtikelSkonto, ZuAbTotal, AbschlagTotal };

		/// <summary>
		/// Number of source slots each print key gets; CreateResultDictionary pads every key up to
		/// nine slots.
		/// </summary>
		private const int MAXSOURCES = 9;
		private const string cNoResultsMessage = "";


		#region Designer Nützliches
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Closing the groups on dispose matters for the temporary manager in the static Calculate,
		/// which is disposed by its using block after each document.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				foreach (CalculationGroup group in CalcGroups.Values) group.Close();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		}

		#endregion

		private const string DataSetUriNettoErloesUndVorgangSummenNeuBerechnen = "grid://localhost/Plugins/KIT_Buchhaltung/KIT.Umsatzlisten.Recalculate";
		//Invoke für's Berechnen auf Hintergrund-Thread lassen!
		//Während des Formload funktioniert 'nen Invoke nicht...
		private bool _invokeNotAllowed = false;
		/// <summary>
		/// True without an owner, before the owner's handle exists, or when forced by the static
		/// Calculate. CalcGroup_GroupChanged then refreshes directly, and InvokeCalculateResult
		/// throws unless the control is already disposed.
		/// </summary>
		public bool InvokeNotAllowed
		{
			get { return Owner == null || !Owner.IsHandleCreated || _invokeNotAllowed; }
			private set { _invokeNotAllowed = value; }
		}

		/// <summary>
		/// Enthält DetailZeilen und GruppenZeilen in gemischter Form.
		/// </summary>
		DataTable DetailTable;
		/// <summary>
		/// Enthält die ausgefilterten Zeilen.
		/// Die zu aktualisierenden Felder sind Bruttofeld, Nettofeld und MWStFeld
		/// </summary>
		DataView Data;
		/// <summary>
		/// Created in Init through Activator from the generic type argument and passed to every
		/// CalculationGroup created in RefreshCalculationGroupList.
		/// </summary>
		RowCalculatorBase Calculator = null;
		Form Owner;
		bool ColumnsInitialized = false;
		/// <summary>
		/// Backing field of ColumnsAddedNotify; ColumnInit invokes it after it adds the Brutto or
		/// Netto result column.
		/// </summary>
		EventHandler ee;
		/// <summary>
		/// Wird ausgelöst, wenn Ergebnisspalten zur Detailtabelle hinzugefügt wurden
		/// </summary>
		public event EventHandler ColumnsAddedNotify
		{
			add
			{
				EventHandler OldValue, NewValue;
				do
				{
					// The loop repeats until the field still holds the delegate read at the start,
					// so a concurrent add or remove is not overwritten.
					OldValue = ee;
					NewValue = (EventHandler)Delegate.Combine(OldValue, value);
				}
				while (Interlocked.CompareExchange(ref ee, NewValue, OldValue) != OldValue);
			}
			remove
			{
				EventHandler OldValue, NewValue;
				do
				{
					OldValue = ee;
					NewValue = (EventHandler)Delegate.Remove(OldValue, value);
				}
				while (Interlocked.CompareExchange(ref ee, NewValue, OldValue) != OldValue);
			}
		}
		public ArtikelCalculationManager()
		{
			InitializeComponent();
		}

		public ArtikelCalculationManager(IContainer container)
		{
			///
			/// Erforderliche Unterstützung für den Windows.Forms-Komponenten-Designer.
			///
			container.Add(this);
			InitializeComponent();
		}

		#region Interne Daten zur Berechnung

		DataColumn SortColumn;
		DataColumn DetailTyp;
		DataColumn CalculationGroup;
		DataColumn Visible;
		public DataColumn BruttoResult;
		public DataColumn NettoResult;
		public DataColumn PriceForOne;
		public DataColumn PriceForOneNetto;
		public DataColumn PriceForOneBrutto;
		public DataColumn Amount;
		public DataColumn MWSt;
		public DataColumn ReducingPercentage;

		/// <summary>
		/// Identity of the most recent queued calculation. CalculateResult(object) runs only when
		/// its ticket is still this one, so earlier queued invocations do nothing;
		/// CalculateResult() clears the field.
		/// </summary>
		object LastTicket = null;
		/// <summary>
		/// Set by group changes, rebuilt result sets and parameter changes, and cleared only at the
		/// end of a completed CalculateResult. ResultDictionary and KassenbuchResultSources
		/// recalculate on read while it is set.
		/// </summary>
		volatile bool IsDirty = true;
		/// <summary>
		/// Guards against re-entry: CalcGroup_PerformRefresh is called from inside CalculateResult
		/// and must not queue another calculation from there.
		/// </summary>
		bool IsInsideCalculateResult = false;

		internal string Error;

		CalcGroupDictionary CalcGroups = new CalcGroupDictionary();
		/// <summary>
		/// Latest ticket per CalculationGroup; a queued refresh whose ticket has been replaced is
		/// skipped.
		/// </summary>
		Dictionary<object, object> PendingCalcgroupRefreshes = new Dictionary<object, object>();

		#endregion

		#region Initialisieren
		decimal _TotalReducingPercentage;
		public decimal TotalReducingPercentage
		{
			get { return _TotalReducingPercentage; }
			set
			{
				// Set this only after Init, because rebuilding the result sets reads
				// SubtotalNames, which needs the columns resolved there. Assigning the current
				// value does nothing.
				if (_TotalReducingPercentage != value)
				{
					_TotalReducingPercentage = value;
					// The reduced and cash-discount entries embed the percentage when they are
					// built, so every group's result set has to be rebuilt; this also sets
					// IsDirty.
					SetGroupResultDictionaryOnGroups(SubtotalNames);
				}
			}
		}
		decimal _Skonto;
		/// <summary>
		/// Any non-zero Skonto adds the cash-discount result entries in
		/// SetGroupResultDictionaryOnGroups.
		/// </summary>
		public bool HasSkonto
		{
			get { return _Skonto != 0; }
		}
		/// <summary>
		/// Like TotalReducingPercentage, a change rebuilds every result set, because the discount
		/// factor is fixed inside each VorgangGroupResults.
		/// </summary>
		public decimal Skonto
		{
			get { return _Skonto; }
			set
			{
				if (_Skonto != value)
				{
					_Skonto = value;
					SetGroupResultDictionaryOnGroups(SubtotalNames);
				}
			}
		}
		/// <summary>
		/// Resolves the detail columns by their mapped names. Preis, Netto Preis and Brutto Preis
		/// are optional and stay null when absent; the others are read with the indexer. If the
		/// Brutto or Netto result column is missing, a read-only decimal column is added for it.
		/// </summary>
		private void ColumnInit()
		{
			//erforderliche Spalten zuweisen
			DataColumnParser.ColumnMappingDictionary map = DataColumnParser.GetMappingDictionary(DetailTable, true);

			//Analyse
			Amount = map["Anzahl"];
			map.TryGetValue("Preis", out PriceForOne);
			map.TryGetValue("Netto Preis", out PriceForOneNetto);
			map.TryGetValue("Brutto Preis", out PriceForOneBrutto);
			MWSt = map["MWSt"];
			ReducingPercentage = map["Abzug"];
			DetailTyp = map["Typ"];
			CalculationGroup = map["Gruppe"];
			Visible = map["Sichtbar"];
			SortColumn = map["Sorting"];

			//erforderlich falls nicht vorhanden
			bool NewColumnsAdded = false;
			if (!map.TryGetValue("Brutto", out BruttoResult))
			{
				DataColumnParser.DataColumnParseResult parse = new DataColumnParser.DataColumnParseResult("Brutto");
				parse.HasPrefix = true;
				parse.IsGridVisible = true;
				parse.IsGridEditable = true;
				parse.IsReadOnly = true;
				parse.GridColumnType = DataColumnParser.ColumnTypes.Float;
				// The added column receives the parse result's name and grid flags, so grids built
				// from the same mapping show it as a read-only float column.
				BruttoResult = DetailTable.Columns.Add(parse.DataColumn, typeof(decimal));
				NewColumnsAdded = true;
			}
			if (!map.TryGetValue("Netto", out NettoResult))
			{
				DataColumnParser.DataColumnParseResult parse = new DataColumnParser.DataColumnParseResult("Netto");
				parse.HasPrefix = true;
				parse.IsGridVisible = true;
				parse.IsGridEditable = true;
				parse.IsReadOnly = true;
				parse.GridColumnType = DataColumnParser.ColumnTypes.Float;
				NettoResult = DetailTable.Columns.Add(parse.DataColumn, typeof(decimal));
				NewColumnsAdded = true;
			}

			// Subscribers are told about new columns before ColumnsInitialized is set, so they can
			// add grid columns for them.
			if (NewColumnsAdded)
			{
				if (ee != null) ee.Invoke(this, EventArgs.Empty);
				//Daten aus dem Dictionary erneut holen
				map = DataColumnParser.GetMappingDictionary(DetailTable, true);
			}

			ColumnsInitialized = true;
		}

		public void Init<CalculatorType>(Form Owner, DataSet WorkingDataSet, string TableName, SettingsDictionaryContainer Settings)
			where CalculatorType : RowCalculatorBase
		{
			Init<CalculatorType>(Owner, WorkingDataSet.Tables[TableName].DefaultView, Settings);
		}
		private SettingsDictionaryContainer Settings;
		/// <summary>
		/// Returns early when it is already initialized with the same owner and table. Otherwise it
		/// resolves the columns and creates the calculator. CalculatorType must have a constructor
		/// taking the six columns in the order below, or Activator throws. Init builds no groups
		/// and connects no events; call ConnectTriggerEvents or RefreshCalculationGroupList
		/// afterwards.
		/// </summary>
		public void Init<CalculatorType>(Form Owner, DataView DetailData, SettingsDictionaryContainer Settings)
			where CalculatorType : RowCalculatorBase
		{
			//wenn bereits mit derselben Tabelle initialisiert, nichts tun
			if (ColumnsInitialized)
			{
				if (this.Owner == Owner)
				{
					if (this.DetailTable == DetailData.Table)
					{
						return;
					}
				}
			}
			
			this.Owner = Owner;
			DetailTable = DetailData.Table;
			Data = DetailData;
			this.Settings = Settings;
			ColumnInit();
			// The price column is Preis when present, otherwise Netto Preis, which may also be
			// null.
			Calculator = (RowCalculatorBase)Activator.CreateInstance(typeof(CalculatorType),
				Amount,
				PriceForOne == null ? PriceForOneNetto : PriceForOne,
				MWSt,
				ReducingPercentage,
				BruttoResult,
				NettoResult);
			isInitialized = true;
		}
		bool isInitialized = false;
		public bool IsInitiallized { get { return this.isInitialized; } }
		internal void ConnectTriggerEvents()
		{
			ConnectTriggerEvents(false);
		}
		/// <summary>
		/// Subscribes the table handlers and builds or reconciles the groups. The flag becomes
		/// dirty when the group set changed or SetDirty is true, and a pending dirty flag is kept.
		/// C# events accept duplicates, so pair each call with DisconnectTriggerEvents.
		/// </summary>
		internal void ConnectTriggerEvents(bool SetDirty)
		{
			if (DetailTable == null) return;
			DetailTable.ColumnChanged += new DataColumnChangeEventHandler(DetailTable_ColumnChanged);
			DetailTable.RowDeleting += new DataRowChangeEventHandler(DetailTable_RowDeleting);
			DetailTable.RowChanged += new DataRowChangeEventHandler(DetailTable_RowChanged);
			this.IsDirty |= RefreshCalculationGroupList() || SetDirty;
		}
		internal void DisconnectTriggerEvents()
		{
			if (DetailTable == null) return;
			// Removing with a new delegate instance works because delegates compare equal by
			// target and method.
			DetailTable.ColumnChanged -= new DataColumnChangeEventHandler(DetailTable_ColumnChanged);
			DetailTable.RowDeleting -= new DataRowChangeEventHandler(DetailTable_RowDeleting);
			DetailTable.RowChanged -= new DataRowChangeEventHandler(DetailTable_RowChanged);
		}

		private void DetailTable_RowChanging(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Commit) Debugger.Break();
		}
		private void DetailTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			switch (e.Action)
			{
				// Only added rows matter here; changes to existing rows arrive through
				// DetailTable_ColumnChanged.
				case DataRowAction.Add:
					object value = e.Row[DetailTyp];
					if (value is int)
					{
						switch ((DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value)
						{
							case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_kummulierend:
							case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen:
								// A new subtotal row changes the subtotal list. Clearing the cache
								// makes the next read of SubtotalNames rebuild both the list and
								// every result set. The calculation is queued through BeginInvoke,
								// so it runs after the group refresh below.
								_SubtotalNames = null;
								InvokeCalculateResult(Owner);
								break;
						}
					}
					// Every added row may introduce a new group/VAT/type key.
					RefreshGroupsMakesWithDirtyCheck();
					break;
				default:
					break;
			}
		}

		private void DetailTable_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			// Deleting a subtotal row only clears the cache; the next read of SubtotalNames
			// rebuilds the list and the result sets.
			object value = e.Row[DetailTyp];
			if (value is int)
			{
				switch ((DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value)
				{
					case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen:
					case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_kummulierend:
					_SubtotalNames = null;
						break;
				}
			}
		}

		private void DetailTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			// Detached and deleted rows take no part in any filter, so their changes are ignored.
			if (e.Row.RowState == DataRowState.Detached || e.Row.RowState == DataRowState.Deleted) return;
			// While the table is still being initialized, this handler unsubscribes itself and
			// resubscribes once Initialized fires. Loading data therefore does not trigger a
			// calculation for every cell.
			if (!e.Row.Table.IsInitialized)
			{
				EventHandler ReregisterEvent = null;
				// The closure removes itself from Initialized so that it resubscribes only once.
				ReregisterEvent = delegate(object s, EventArgs args)
				{
					e.Row.Table.Initialized -= ReregisterEvent;
					e.Row.Table.ColumnChanged += new DataColumnChangeEventHandler(DetailTable_ColumnChanged);
				};
				e.Row.Table.ColumnChanged -= new DataColumnChangeEventHandler(DetailTable_ColumnChanged);
				e.Row.Table.Initialized += ReregisterEvent;
				return;
			}
			if (e.Column.Equals(DetailTyp))
			{
				// Ends the edit so that DataTable.Select in GetSubtotals and GetGroups sees the
				// new type; Select reads current values, not proposed ones.
				if (e.Row.HasVersion(DataRowVersion.Proposed))
				{
					e.Row.EndEdit();
				}
				object value = e.Row[DetailTyp];
				bool IsSubtotalType = value is int
					&& ((DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value == DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen
						|| (DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value == DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_kummulierend);
				if (IsSubtotalType)
				{
					// The row became a subtotal row, so the subtotal list is out of date.
					_SubtotalNames = null;
				}
				else
				{
					if(_SubtotalNames != null)
					{
						// A row that stopped being a subtotal may still sit in the cached list
						// under its sort position; finding it there invalidates the cache.
						object OldValue = e.Row[SortColumn];
						if (OldValue is string)
						{
							//wahrscheinlich muss auch der alte Wert überprüft werden, da die Zeile ja ein/ausgeklinkt werden kann
							if (Array.BinarySearch<SubTotalInfo>(_SubtotalNames, new SubTotalInfo((string)OldValue)) > -1) _SubtotalNames = null;
						}
					}
					//Rows der Berechnungsgruppen haben sich geändert
					if (value is int)
						switch ((DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value)
						{
							// Only a switch to an item type can add rows to a group key.
							case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.FreierArtikel:
							case DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Artikel:
								RefreshGroupsMakesWithDirtyCheck();
								break;
						}
				}
			}
			else if (e.Column.Equals(SortColumn))
			{
				// A subtotal row that moves to another sort position changes both its key and the
				// range it covers.
				if (_SubtotalNames != null)
				{
					object value = e.Row[DetailTyp];
					if (value is int
						&& ((DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value == DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_kummulierend
							|| (DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)(int)value == DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen))
						_SubtotalNames = null;
				}
			}
			else if (e.Column.Equals(MWSt)
				|| e.Column.Equals(CalculationGroup)
			)
			{
				// VAT rate and group column are parts of the group key, so a change can create or
				// remove groups.
				RefreshGroupsMakesWithDirtyCheck();
			}
			//oder was ganz anderes ändert sich
			else if (CalcGroups == null || CalcGroups.Count == 0)
			{
				// With no groups yet, any edit retries building them, for example once the first
				// row receives a VAT rate.
				RefreshGroupsMakesWithDirtyCheck();
			}

			// Every branch that cleared the cache ends here. Reading SubtotalNames during the
			// refresh rebuilds the result sets, and the calculation is queued afterwards.
			if (_SubtotalNames == null)
			{
				RefreshGroupsMakesWithDirtyCheck();
				InvokeCalculateResult(Owner);
			}
		}
		/// <summary>
		/// Uses OR so that a dirty flag set earlier is not cleared when the group set stays the
		/// same.
		/// </summary>
		void RefreshGroupsMakesWithDirtyCheck()
		{
			this.IsDirty |= RefreshCalculationGroupList();
		}
		/// <summary>
		/// Ob innerhalb der aktuellen Einstellungen eine Berechnung notwendig wäre.
		/// Wegen der lazy Initialisierung, gibt es auch die Methode CalculationPending.
		/// </summary>
		public bool NeedsCalculation
		{
			get { return IsDirty; }
		}
		internal bool IsReducedByPercent
		{
			get { return TotalReducingPercentage != 0; }
		}
		SubTotalInfo[] _SubtotalNames;
		/// <summary>
		/// Lazy cache of the subtotal rows. Computing it also rebuilds every group's result set,
		/// because subtotal entries depend on the list. Setting _SubtotalNames to null is the
		/// invalidation signal used throughout the class.
		/// </summary>
		SubTotalInfo[] SubtotalNames
		{
			get
			{
				if (_SubtotalNames == null)
				{
					_SubtotalNames = GetSubtotals();
					SetGroupResultDictionaryOnGroups(_SubtotalNames);
				}
				return _SubtotalNames;
			}
		}

		/// <summary>
		/// Selects the visible cumulative and group-related subtotal rows, ordered by the sort
		/// column, within the view's row filter. For example, sorted rows "A" cumulative, "B"
		/// grouped and "C" grouped give A and B with Previous null and C with Previous B. Rows
		/// without a sort position are skipped, and a repeat of the position just added is dropped.
		/// </summary>
		private SubTotalInfo[] GetSubtotals()
		{
			StringBuilder HelperString = new StringBuilder();
			// The Visible column is used directly as a boolean condition in the filter expression.
			string Filter = HelperString.Append('[').Append(Visible.ColumnName).Append("] AND [").Append(DetailTyp.ColumnName).Append("] IN(")
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_kummulierend)
				.Append(',')
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen)
				.Append(')').ToString();
			// The view's row filter is combined with this filter, so rows hidden by the view do
			// not count as subtotals.
			if (!string.IsNullOrEmpty(Data.RowFilter))
			{
				Filter = string.Format("({0}) AND ({1})", Data.RowFilter, Filter);
			}
			DataRow[] SubtotalRows = DetailTable.Select(Filter, SortColumn.ColumnName);

			List<SubTotalInfo> result = new List<SubTotalInfo>(SubtotalRows.Length);
			SubTotalInfo LastGrouped = null;
			foreach (DataRow row in SubtotalRows)
			{
				string SortPosition = row[SortColumn] as string;
				bool IsGrouped = (DataTableTyping.TVorgangDetailTyp_FixedChoice.ID)row[DetailTyp] == DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Zwischensumme_gruppenbezogen;
				// Only group-related subtotals link backwards; cumulative ones sum everything
				// before their own position.
				SubTotalInfo info = new SubTotalInfo(SortPosition) { IsGrouped = IsGrouped, Previous = IsGrouped ? LastGrouped : null };
				if (IsGrouped) LastGrouped = info;
				if (!string.IsNullOrEmpty(SortPosition))
				{
					if (result.Count == 0 || !result[result.Count - 1].Equals(info))
					{
						result.Add(info);
					}
				}
			}
			return result.ToArray();
		}

		private void SetGroupResultDictionaryOnGroups(SubTotalInfo[] Subtotals)
		{
			foreach (KeyValuePair<CalcGroupProperties, CalculationGroup> pair in CalcGroups)
			{
				SetGroupResultDictionaryOnGroups(pair.Value, Subtotals, pair.Key);
			}
			// Rebuilt result sets are empty until they are calculated again, so the manager
			// becomes dirty.
			IsDirty = true;
		}

		private void SetGroupResultDictionaryOnGroups(CalculationGroup Group, SubTotalInfo[] Subtotals, CalcGroupProperties Props)
		{
			// Tag must already hold a GroupResultsDictionary; RefreshCalculationGroupList sets it
			// before calling this.
			GroupResultsDictionary resultDictionary = (GroupResultsDictionary)Group.Tag;
			resultDictionary.Clear();
			switch (Props.CalcType)
			{
				// Item groups get the plain total, a total reduced by TotalReducingPercentage, an
				// optional discount entry, and one entry per subtotal.
				case CalculationType.AktuellerPosten:
					resultDictionary.Add(ArtikelTotal, new VorgangGroupResults(BruttoResult, NettoResult, null));
					resultDictionary.Add(ArtikelRedProz, new VorgangGroupResults(BruttoResult, NettoResult, null, TotalReducingPercentage));
					if (HasSkonto)
					{
						// The discount compounds with the reduction: 1 − (1 − r)(1 − s). For
						// example, r = 0.1 and s = 0.02 give 1 − 0.9 × 0.98 = 0.118.
						resultDictionary.Add(ArtikelSkonto, new VorgangGroupResults(BruttoResult, NettoResult, null, 1 - (1 - TotalReducingPercentage) * (1 - Skonto)));
					}
					foreach (SubTotalInfo subtotal in Subtotals)
					{
						// A group-related subtotal with a predecessor sums the range between the
						// two positions; every other subtotal sums up to its own position.
						resultDictionary.Add(GetSubtotalKey(subtotal.SortPosition), subtotal.IsGrouped && subtotal.Previous != null
							? new VorgangGroupResults(BruttoResult, NettoResult, null, SortColumn, subtotal.Previous.SortPosition, subtotal.SortPosition)
							: new VorgangGroupResults(BruttoResult, NettoResult, null, SortColumn, subtotal.SortPosition));
					}
					break;
				// Surcharge groups add to ZuAbTotal and contribute unreduced to ArtikelRedProz, so
				// the percentage reduction applies only to items. The discount uses Skonto alone,
				// and these groups get no subtotal entries.
				case CalculationType.ZuschlagAbzugVorRB:
					resultDictionary.Add(ZuAbTotal, new VorgangGroupResults(BruttoResult, NettoResult, null));
					resultDictionary.Add(ArtikelRedProz, new VorgangGroupResults(BruttoResult, NettoResult, null));
					if (HasSkonto)
					{
						resultDictionary.Add(ArtikelSkonto, new VorgangGroupResults(BruttoResult, NettoResult, null, Skonto));
					}
					break;
				// Reference groups sum under AbschlagTotal. The reduced entry exists only for a
				// non-zero reduction, and subtotal keys carry the SD prefix.
				case CalculationType.ReferenzAufAbschlagszahlung:
					resultDictionary.Add(AbschlagTotal, new VorgangGroupResults(BruttoResult, NettoResult, null));
					if (IsReducedByPercent)
					{
						resultDictionary.Add(AbschlagRedProz, new VorgangGroupResults(BruttoResult, NettoResult, null, TotalReducingPercentage));
					}
					if (HasSkonto)
					{
						resultDictionary.Add(AbschlagSkonto, new VorgangGroupResults(BruttoResult, NettoResult, null, 1 - (1 - TotalReducingPercentage) * (1 - Skonto)));
					}
					foreach (SubTotalInfo subtotal in Subtotals)
					{
						resultDictionary.Add(GetSubtotalKey(GroupNamePrefix_Abschlag + subtotal.SortPosition), subtotal.IsGrouped && subtotal.Previous != null
							? new VorgangGroupResults(BruttoResult, NettoResult, null, SortColumn, subtotal.Previous.SortPosition, subtotal.SortPosition)
							: new VorgangGroupResults(BruttoResult, NettoResult, null, SortColumn, subtotal.SortPosition));
					}
					break;
			}
			// Tells CalculateResult to refresh this group before reading its sums, because the
			// freshly built results hold no values yet.
			Group.NeedsNewSumCalculations = true;
		}

		/// <summary>
		/// Built once from the Visible and DetailTyp column names and never reset afterwards.
		/// </summary>
		string _ConstantRowFilter, _ZuAbRowFilter, _RefRowFilter;
		/// <summary>
		/// Rows counted as items: Artikel, FreierArtikel and Schlussrechnung_Detail. The default
		/// case in GetGroupFilters uses this filter.
		/// </summary>
		public string ConstantRowFilter
		{
			get
			{
				if (_ConstantRowFilter == null)
					_ConstantRowFilter = new StringBuilder().Append('[').Append(Visible.ColumnName).Append("] AND [").Append(DetailTyp.ColumnName)
						.AppendFormat("] IN({0},{1},{2})", (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Artikel, (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.FreierArtikel, (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Detail).ToString();
				return _ConstantRowFilter;
			}
		}
		/// <summary>
		/// Surcharge/deduction rows, free or item-bound.
		/// </summary>
		public string ZuAbRowFilter
		{
			get
			{
				if (_ZuAbRowFilter == null)
					_ZuAbRowFilter = new StringBuilder().Append('[').Append(Visible.ColumnName).Append("] AND [").Append(DetailTyp.ColumnName)
						.AppendFormat("] IN({0},{1})", (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.ZuschlagAbzug_Frei, (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.ZuschlagAbzug_Artikel).ToString();
				return _ZuAbRowFilter;
			}
		}
		/// <summary>
		/// Reference rows only.
		/// </summary>
		public string RefRowFilter
		{
			get
			{
				if (_RefRowFilter == null)
					_RefRowFilter = new StringBuilder().Append('[').Append(Visible.ColumnName).Append("] AND [").Append(DetailTyp.ColumnName)
						.AppendFormat("]={0}", (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Detail).ToString();
				return _RefRowFilter;
			}
		}

		/// <summary>
		/// Produces one filter per key, in the same order as the input array, so
		/// RefreshCalculationGroupList can pair the created groups with their keys by index.
		/// </summary>
		private string[] GetGroupFilters(CalcGroupProperties[] GroupProperties)
		{
			string[] result = new string[GroupProperties.Length];
			StringBuilder HelperString = new StringBuilder();

			HelperString.Length = 0;
			// The group id is appended as an int and the VAT rate with the invariant culture. For
			// example, a rate of 19.5 is written as 19.5 even on systems that use a decimal comma.
			string PropsTextFormat = HelperString.Append('[').Append(CalculationGroup.ColumnName).Append("]=").ToString();
			HelperString.Length = 0;
			string PropsTextFormatMWSt = HelperString.Append(" AND [").Append(MWSt.ColumnName).Append("]=").ToString();

			HelperString.Length = 0;
			// Records where the constant item prefix ends, so the default case can truncate
			// HelperString back to it and reuse it for each key.
			int ConstantTextIndex = HelperString.Append(ConstantRowFilter).Append(" AND ").ToString().Length;

			for (int i = 0; i < GroupProperties.Length; i++)
			{
				CalcGroupProperties ThisProperty = GroupProperties[i];
				switch (ThisProperty.CalcType)
				{
					case CalculationType.ReferenzAufAbschlagszahlung:
						result[i] = new StringBuilder().Append(RefRowFilter).Append(" AND ")
							.Append(PropsTextFormat)
							.Append((int)ThisProperty.Gruppe)
							.Append(PropsTextFormatMWSt)
							.Append(ThisProperty.MWSt.ToString(CultureInfo.InvariantCulture)).ToString();
						break;
					case CalculationType.ZuschlagAbzugVorRB:
						result[i] = new StringBuilder().Append(ZuAbRowFilter).Append(" AND ")
							.Append(PropsTextFormat)
							.Append((int)ThisProperty.Gruppe)
							.Append(PropsTextFormatMWSt)
							.Append(ThisProperty.MWSt.ToString(CultureInfo.InvariantCulture)).ToString();
						break;
					default:
						HelperString.Length = ConstantTextIndex;
						result[i] = HelperString.Append(PropsTextFormat)
							.Append((int)ThisProperty.Gruppe)
							.Append(PropsTextFormatMWSt)
							.Append(ThisProperty.MWSt.ToString(CultureInfo.InvariantCulture)).ToString();
						break;
				}
			}

			return result;
		}
		/// <summary>
		/// Builds one distinct filter per group/VAT combination found among the item rows, with the
		/// group condition first and the item filter appended.
		/// </summary>
		private List<string> GetGroupFilters()
		{
			StringBuilder HelperString = new StringBuilder();
			string ConstantText = ConstantRowFilter;
			DataRow[] ConstantRows = DetailTable.Select(ConstantText);

			HelperString.Length = 0;
			string PropsTextFormat = HelperString.Append('[').Append(CalculationGroup.ColumnName).Append("]=").ToString();
			HelperString.Length = 0;
			string PropsTextFormatMWSt = HelperString.Append(" AND [").Append(MWSt.ColumnName).Append("]=").ToString();

			List<string> result = new List<string>();
			foreach (DataRow row in ConstantRows)
			{
				//jeder MW ergibt eine Gruppenzeile = anonyme Gruppenzeile
				object value = row[MWSt];
				if (value != null && !(value is DBNull))
				{
					// The VAT column must hold decimal or double; any other type throws
					// InvalidCastException at this cast.
					decimal MWStValue = value is decimal ? (decimal)value : (decimal)(double)value;
					HelperString.Length = 0;
					string thisFilter = HelperString.Append(PropsTextFormat)
						.Append(row[CalculationGroup])
						.Append(PropsTextFormatMWSt)
						.Append(MWStValue.ToString(CultureInfo.InvariantCulture))
						.Append(" AND ")
						.Append(ConstantText)
						.ToString();
					// Rows with the same group and rate produce identical text, and Contains keeps
					// only the first.
					if (!result.Contains(thisFilter))
					{
						result.Add(thisFilter);
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Reconciles CalcGroups with the keys currently found in the data. Existing groups whose
		/// key is still present are kept; groups without a key are unsubscribed, closed and
		/// removed; new groups are created for the remaining keys. Returns true when anything was
		/// removed or added.
		/// </summary>
		private bool RefreshCalculationGroupList()
		{
			bool hasChanged = false;
			List<CalcGroupProperties> propertyList = GetGroups();

			//stack where all removable groups are stored
			Stack<KeyValuePair<CalcGroupProperties, CalculationGroup>> unionize = new Stack<KeyValuePair<CalcGroupProperties, CalculationGroup>>();

			//enumerate calc group list, store removable groups

			foreach (KeyValuePair<CalcGroupProperties, CalculationGroup> pair in CalcGroups)
			{
				// A kept key is taken out of propertyList, so the list ends up holding only the
				// keys that need new groups.
				if (propertyList.Contains(pair.Key))
				{
					propertyList.Remove(pair.Key);
					continue;
				}
				unionize.Push(pair);
			}
			// Groups are collected on a stack first, because removing entries from the dictionary
			// while enumerating it would throw.
			hasChanged |= unionize.Count > 0 || propertyList.Count > 0;

			//remove the groups of this stack
			while (unionize.Count > 0)
			{
				KeyValuePair<CalcGroupProperties, CalculationGroup> thisPair = unionize.Pop();
				thisPair.Value.GroupChanged -= CalcGroup_GroupChanged;
				thisPair.Value.Close();
				CalcGroups.Remove(thisPair.Key);
			}

			// Read before the new groups are created: if the cache is empty, this rebuilds the
			// result sets of the groups that remain, and the new groups receive theirs in the loop
			// below.
			SubTotalInfo[] subtotals = this.SubtotalNames;

			//new groups are created for the remaining properties
			CalculationGroup[] newGroups = IxvoTia.OfficeKit.Shared.Calculations.CalculationGroup.CreateCalculationGroups(Data, GetGroupFilters(propertyList.ToArray()), Calculator);

			// Each new group is paired with propertyList at the same index, which is the order in
			// which GetGroupFilters produced the filters.
			for (int i = 0; i < newGroups.Length; i++)
			{
				CalculationGroup group = newGroups[i];
				//add to dict
				CalcGroups.Add(propertyList[i], group);
				//registerevent, too
				group.GroupChanged += CalcGroup_GroupChanged;
				//name, too
				group.Name = propertyList[i].CreateName();

				//calcresultset, too
				GroupResultsDictionary resultDictionary = new GroupResultsDictionary();
				// Tag is assigned before SetGroupResultDictionaryOnGroups, which casts it.
				group.Tag = resultDictionary;
				SetGroupResultDictionaryOnGroups(group, subtotals, propertyList[i]);
			}
			return hasChanged;
		}

		/// <summary>
		/// Runs when a group reports changed rows. Each report gets a fresh ticket that replaces
		/// the group's previous one, so only the last of several queued refreshes does any work.
		/// Reports are ignored while the owner is missing or being disposed.
		/// </summary>
		private void CalcGroup_GroupChanged(object sender, EventArgs e)
		{
			if (Owner == null || Owner.Disposing || Owner.IsDisposed) return;
			InvokeTicket ticket = new InvokeTicket();
			//nur die letzte GroupChanged-Nachricht wird berechnet
			if (!PendingCalcgroupRefreshes.ContainsKey(sender))
			{
				PendingCalcgroupRefreshes.Add(sender, ticket);
			}
			else PendingCalcgroupRefreshes[sender] = ticket;
			if (InvokeNotAllowed)
			{
				CalcGroup_PerformRefresh(sender, e);
			}
			else
			{
				// BeginInvoke defers the refresh to the owner's message loop, so several changes
				// within one edit collapse into one refresh.
				Owner.BeginInvoke(
					new CalcGroup_PerformRefreshInvoker(CalcGroup_PerformRefresh),
					sender, ticket);
			}
		}
		private delegate void CalcGroup_PerformRefreshInvoker(object sender, object context);
		private delegate void Invoker();
		/// <summary>
		/// Skips the call when a newer ticket is pending for the group; otherwise it removes the
		/// entry and recalculates every result set of the group. Afterwards it marks the manager
		/// dirty and queues a full calculation, unless it is being called from inside
		/// CalculateResult.
		/// </summary>
		private void CalcGroup_PerformRefresh(object sender, object e)
		{
			object Ticket = null;
			if (PendingCalcgroupRefreshes.TryGetValue(sender, out Ticket))
			{
				//veraltete Anforderung ignorieren
				if(!object.ReferenceEquals(Ticket, e)) return;
				PendingCalcgroupRefreshes.Remove(sender);
			}

			CalculationGroup CalcGroup = sender as CalculationGroup;
			if (CalcGroup == null) return;

			//SubtotalNames berechnen nach Bedarf
			SubTotalInfo[] subtotals = this.SubtotalNames;
			// Reading SubtotalNames may rebuild this group's result sets first. Unsubscribing
			// keeps the group's own changes during the calculation from queuing another refresh;
			// finally subscribes again even after an exception.
			CalcGroup.GroupChanged -= CalcGroup_GroupChanged;

			try
			{
				bool HasChanged = false;
				foreach (VorgangGroupResults Results in ((GroupResultsDictionary)CalcGroup.Tag).Values)
				{
					HasChanged |= CalcGroupRefreshImpl(CalcGroup, Results);
					Results.Test();
				}
				// Cleared after all entries are recalculated, so CalculateResult does not refresh
				// this group again.
				CalcGroup.NeedsNewSumCalculations = false;
				// Inside CalculateResult the caller reads the new sums directly, so no further
				// calculation is queued from there.
				IsDirty |= HasChanged;

				//Feedback - neue Berechnung wenn nichts komisches passiert ist
				if (!IsInsideCalculateResult && IsDirty) InvokeCalculateResult(Owner);
			}
			finally
			{
				CalcGroup.GroupChanged += new EventHandler(CalcGroup_GroupChanged);
			}
		}

		/// <summary>
		/// Hands the manager's settings to the result so its sum rounding follows the current
		/// document. Reports a change when the sums changed, or when the group now has fewer rows
		/// than before the calculation, because a removed row can leave the sums unchanged.
		/// </summary>
		private bool CalcGroupRefreshImpl(CalculationGroup Group, VorgangGroupResults Results)
		{
			//Rundung wird auf Settings der aktuellen Vorgangszeile eingestellt.
			Results.Settings = this.Settings;
			int oldRowCount = Group.GetLastRowCount();
			return Results.Calculate(Group) || (Group.GetLastRowCount() < oldRowCount);
		}
		#endregion
		#region Berechnen
		private void CalculateResult(object Ticket)
		{
			// Target of InvokeCalculateResult's BeginInvoke; a ticket replaced by a later request
			// is dropped.
			if (object.ReferenceEquals(LastTicket, Ticket))
			{
				CalculateResult();
			}
		}
		/// <summary>
		/// Berechnet ein Ergebnis
		/// </summary>
		public void CalculateResult()
		{
			// A nested call returns at once, and the outer run finishes with the current data.
			if (IsInsideCalculateResult) return;
			IsInsideCalculateResult = true;

			// Clearing the ticket discards any calculation still queued, since this run covers it.
			lock (this)
			{
				LastTicket = null;
			}

			// Without result columns nothing is calculated; finally still resets the re-entry
			// flag.
			try
			{
				//Spalten zum Speichern des Ergebnisses sind nicht da - dann berechnen wir nicht!
				if (!this.ColumnsInitialized) return;

				TotalSumsDictionary TotalSums = new TotalSumsDictionary();
				TotalSumsSourceDictionary TotalSumsSources = new TotalSumsSourceDictionary();
				TotalSumsPropsOfSourceDictionary TotalSumsProps = new TotalSumsPropsOfSourceDictionary();

				// Ensures the subtotal list and result sets are current before the groups are
				// iterated.
				SubTotalInfo[] subtotals = this.SubtotalNames;

				foreach (var pair in CalcGroups)
				{
					CalcGroupProperties Property = pair.Key;
					CalculationGroup Group = pair.Value;

					// A different settings object, compared by reference, may change rounding, so
					// the group's rows are marked for recalculation.
					if (!object.ReferenceEquals(Group.Settings, this.Settings))
					{
						Group.SetRowsToDirty();
					}
					// Groups with rebuilt result sets are refreshed synchronously here;
					// IsInsideCalculateResult keeps the refresh from queuing another run.
					if (Group.NeedsNewSumCalculations)
					{
						Group.Settings = this.Settings;
						CalcGroup_PerformRefresh(Group, null);
					}

					foreach (var resultPair in (GroupResultsDictionary)Group.Tag)
					{
						List<VorgangGroupResults> Results;
						// The key is registered even when no group contributes, so TotalSums
						// receives a zero total for it and CreateResultDictionary reports it.
						if (!TotalSumsSources.TryGetValue(resultPair.Key, out Results))
						{
							Results = new List<VorgangGroupResults>();
							TotalSumsSources.Add(resultPair.Key, Results);
							List<CalcGroupProperties> Properties = new List<CalcGroupProperties>();
							TotalSumsProps.Add(resultPair.Key, Properties);
						}
						List<CalcGroupProperties> ResultProps = TotalSumsProps[resultPair.Key];
						// Zero contributions are skipped unless the group has data, which keeps
						// empty groups out of the source lists and the print slots.
						if (resultPair.Value.NettoSum != 0 || resultPair.Value.BruttoSum != 0 || Group.HasData)
						{
							Results.Add(resultPair.Value);
							ResultProps.Add(Property);
						}
					}
				}
			
				// Sums each key's sources property by property into a new total.
				foreach (var pair in TotalSumsSources)
				{
					TotalSums[pair.Key] = CalculateResult(pair.Value.GetEnumerator());
				}
				// Subtotal rows receive their values before the event, so handlers see updated
				// rows.
				PublishSubTotals(TotalSums);
				Error = CreateResultDictionary(TotalSums, TotalSumsSources, TotalSumsProps);
				// Cleared before the event, so handlers that read ResultDictionary get the new
				// dictionary without triggering another calculation.
				IsDirty = false;
				OnResultsAvailable(TotalSums, TotalSumsSources, TotalSumsProps, Error);
			}
			finally
			{
					IsInsideCalculateResult = false;
			}
		}
		CalculationResultsAvailableHandler ef;
		internal event CalculationResultsAvailableHandler ResultsAvailable
		{
			add
			{
				CalculationResultsAvailableHandler OldValue, NewValue;
				do
				{
					OldValue = ef;
					NewValue = (CalculationResultsAvailableHandler)Delegate.Combine(OldValue, value);
				}
				while (Interlocked.CompareExchange(ref ef, NewValue, OldValue) != OldValue);
			}
			remove
			{
				CalculationResultsAvailableHandler OldValue, NewValue;
				do
				{
					OldValue = ef;
					NewValue = (CalculationResultsAvailableHandler)Delegate.Remove(OldValue, value);
				}
				while (Interlocked.CompareExchange(ref ef, NewValue, OldValue) != OldValue);
			}
		}

		private void OnResultsAvailable(TotalSumsDictionary TotalSums, TotalSumsSourceDictionary TotalSumsSources, TotalSumsPropsOfSourceDictionary TotalSumsProps, string Error)
		{
			if (ef != null)
			{
				ef(this, new CalculationResultsAvailableEventArgs(TotalSums, TotalSumsSources, TotalSumsProps, Error));
			}
		}

		/// <summary>
		/// Sums each [Summing] property over all sources, rounds the sum when Summen_Rundung is 0
		/// or greater, and stores it on a new total. Because MWStSum is assigned, the total keeps
		/// the sum of the sources' MWSt. For example, (119/100) and (107/100) give 226 brutto, 200
		/// netto and 26 MWSt.
		/// </summary>
		internal VorgangGroupResults CalculateResult(IEnumerator<VorgangGroupResults> Groups)
		{
			VorgangGroupResults TotalResult = new VorgangGroupResults();
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(VorgangGroupResults), new Attribute[] { SummingAttribute.Instance });
			foreach (PropertyDescriptor pd in pdc)
			{
				// All properties share one enumerator, so it is rewound before each of them.
				Groups.Reset();
				IEnumerator<decimal> enumerator = new PDEnumerator<VorgangGroupResults, decimal>(pd, Groups, null);
				// Needs the Settings assigned in Init; the value is read again for every property.
				int Round = (int)Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Summen_Rundung];
				decimal value = Calculations.AddPositions(0M, enumerator);
				if (Round > -1) value = Calculations.Round(value, Round);
				pd.SetValue(TotalResult, value);
			}
			return TotalResult;
		}
		#endregion
		#region Ergebnis abrufen
		public void InvokeCalculateResult(Control control)
		{
			// Throws when no control is given, or when invoking is not possible while the control
			// still exists. A disposed control just drops the request.
			if (control == null || (InvokeNotAllowed && !(control.IsDisposed || control.Disposing)))
			{
				throw new InvalidOperationException(string.Format("Die Kalkulation der Artikel-Preise arbeitet unzuverlässig." +
					Environment.NewLine + "Es wurde eine Hintergrund-Neukalkulation in einem Kontext angefordert," +
					Environment.NewLine + "in dem keine Ergebnisse aus Hintergrundoperationen empfangen werden können!"));
			}
			if (control.IsDisposed || control.Disposing)
			{
				return;
			}
			// A new ticket supersedes every calculation still waiting in the message queue, so
			// several requests before the queue is processed lead to a single calculation.
			LastTicket = new InvokeTicket();
			control.BeginInvoke(new ParameterizedThreadStart(CalculateResult), LastTicket);
		}


		#endregion
		#region Hilfsmethoden zum Steuern & neu Berechnen
		/// <summary>
		/// Process-wide guard that keeps two bulk recalculations from running at the same time.
		/// </summary>
		static volatile bool IsRecalculatingNettoErloesUndVorgangSummenNeuBerechnen = false;
		/// <summary>
		/// Berechnet die Summen eines Vorgangs anhand seiner Detailzeilen.
		/// </summary>
		public static bool Calculate(Form Owner, DataRow MainRow, DataRelation DetailRelation
			, SettingsDictionaryContainer Settings, bool IsBrutto, decimal TotalReducingPercentage, decimal Skonto, out CalculationResultsAvailableEventArgs e)
		{
			Dictionary<string, object> ResultDictionary;
			return Calculate(Owner, MainRow, DetailRelation, Settings, IsBrutto, TotalReducingPercentage, Skonto, out e, out ResultDictionary);
		}

		/// <summary>
		/// Berechnet die Summen eines Vorgangs anhand seiner Detailzeilen.
		/// </summary>
		public static bool Calculate(Form Owner, DataRow MainRow, DataRelation DetailRelation
			, SettingsDictionaryContainer Settings, bool IsBrutto, decimal TotalReducingPercentage, decimal Skonto, out CalculationResultsAvailableEventArgs e, out Dictionary<string, object> ResultDictionary)
		{
			// Calculates one document synchronously with a temporary manager and returns the event
			// arguments and the print dictionary. With no exception, the return value is always
			// true.
			DataTable t = MainRow.Table;
			DataSet ds = t.DataSet;
			// Locking the data set serializes calculations that share it.
			lock (ds)
			{
				System.Data.DataView View = new DataView(DetailRelation.ChildTable);
				try
				{
					// Restricts the child table to the details of this document. The key is
					// written with its default ToString, so an int key 42 gives a filter of the
					// form [child key]=42.
					View.RowFilter = string.Format("[{0}]={1}", DetailRelation.ChildColumns[0].ColumnName, MainRow[DetailRelation.ParentColumns[0]]);
					using (ArtikelCalculationManager TotalsManager = new ArtikelCalculationManager())
					using (GetCalcResults CalcResults = new GetCalcResults(TotalsManager))
					{
						// Forcing this makes group change reports refresh directly instead of
						// through the owner's message loop.
						TotalsManager.InvokeNotAllowed = true;
						if (IsBrutto)
						{
							TotalsManager.Init<RowCalculatorBrutto>(Owner, View, Settings);
						}
						else
						{
							TotalsManager.Init<RowCalculatorNetto>(Owner, View, Settings);
						}
						// Both values are set after Init, which their setters require.
						TotalsManager.TotalReducingPercentage = TotalReducingPercentage;
						TotalsManager.Skonto = Skonto;
						// Builds the groups now, since no table events are connected on this
						// temporary manager.
						TotalsManager.IsDirty |= TotalsManager.RefreshCalculationGroupList();
						TotalsManager.CalculateResult();

						// Read after the calculation, so it holds this document's dictionary.
						ResultDictionary = TotalsManager.ResultDictionary;

						e = CalcResults.e;
					}
					return true;
				}
				finally
				{
					// Runs even when the calculation throws, so the temporary view is always
					// cleaned up.
					DataSetHelpers.CleanDV(View);
				}
			}
		}
		/// <summary>
		/// Captures the ResultsAvailable arguments of a synchronous run. The inner using block
		/// disposes it before the manager, which removes the handler before the manager closes its
		/// groups.
		/// </summary>
		private sealed class GetCalcResults
			: IDisposable
		{
			ArtikelCalculationManager ACM;
			public CalculationResultsAvailableEventArgs e;
			public GetCalcResults(ArtikelCalculationManager ACM)
			{
				this.ACM = ACM;
				ACM.ResultsAvailable += new CalculationResultsAvailableHandler(ACM_ResultsAvailable);
			}
			private void ACM_ResultsAvailable(object sender, CalculationResultsAvailableEventArgs e)
			{
				this.e = e;
			}
			public void Dispose()
			{
				ACM.ResultsAvailable -= new CalculationResultsAvailableHandler(ACM_ResultsAvailable);
				ACM = null;
			}
		}
		/// <summary>
		/// Callback CalculatePage invokes after updating NettoErloes, with the interpreted figures;
		/// it returns whether it changed the row.
		/// </summary>
		private delegate bool DoExtraWorkHandler(DataRow Row, bool IsBrutto, decimal Gesamt, decimal GesamtProzAbzug, decimal GesamtBetragAbzug, decimal RechnungBetragNetto, decimal RechnungBetragBrutto, decimal GesamtMWSt, decimal? AbschlagBezahltBrutto);
		/// <summary>
		/// Turns the totals into invoice figures. In a netto document, an ArtikelRedProz netto of
		/// 100 with an ArtikelTotal of 100 and a ZuAbTotal of 10 gives a percentage amount of 100 −
		/// (100 + 10) = −10. Netto documents add MWSt to get brutto, while brutto documents
		/// subtract it. The discount figures are filled only when an ArtikelSkonto total exists.
		/// </summary>
		public static string InterpreteResults(bool IsBrutto, CalculationResultsAvailableEventArgs e, out decimal Gesamtartikelpreis, out decimal SummeAbzugZuschlagProzent, out decimal SummeAbzugZuschlagBetrag, out decimal RechnungsbetragNetto, out decimal RechnungsbetragBrutto, out decimal GesamtMWSt, out decimal? RechnungsbetragSkontoNetto, out decimal? RechnungsbetragSkontoBrutto, out decimal? GesamtMWStSkonto, out decimal? AbschlagBezahltBrutto)
		{
			RechnungsbetragSkontoBrutto = RechnungsbetragSkontoNetto = GesamtMWStSkonto = AbschlagBezahltBrutto = null;
			{
				// The paid brutto amount is taken from the reference total when one exists.
				var totaltotal = e[AbschlagTotal];
				if (totaltotal != null) AbschlagBezahltBrutto = totaltotal.BruttoSum;
			}
			{
				var totaltotal = e[ArtikelTotal];
				var ZuAbcounts = e[ZuAbTotal];
				var Redtotal = e[ArtikelRedProz];

				// Without an item total, the item price and percentage amount are zero. When
				// either the surcharge total or the reduced total is also missing, every figure is
				// zero and the error, or the no-results message, is returned. Otherwise a missing
				// reduced total falls back to the item total, which is then present.
				if (totaltotal == null)
				{
					Gesamtartikelpreis = SummeAbzugZuschlagProzent = 0;

					if (ZuAbcounts == null || Redtotal == null)
					{
						SummeAbzugZuschlagBetrag = RechnungsbetragNetto = RechnungsbetragBrutto = GesamtMWSt = 0;
						if (!string.IsNullOrEmpty(e.Error)) return e.Error;
						return cNoResultsMessage;
					}
				}
				else if (IsBrutto) Gesamtartikelpreis = totaltotal.BruttoSum;
				else Gesamtartikelpreis = totaltotal.NettoSum;

				//ohne reduzierte Summe gilt die Gesamtsumme
				if (Redtotal == null) Redtotal = totaltotal;

				if (ZuAbcounts == null) SummeAbzugZuschlagBetrag = 0;
				else SummeAbzugZuschlagBetrag = IsBrutto ? ZuAbcounts.BruttoSum : ZuAbcounts.NettoSum;

				// Exists only when Skonto was non-zero during the calculation; CalculatePage
				// always passes 0.
				var skontotal = e[ArtikelSkonto];

				if (!IsBrutto)
				{
					// The percentage amount is what remains after subtracting items and absolute
					// surcharges from the reduced total.
					SummeAbzugZuschlagProzent = Redtotal.NettoSum - (Gesamtartikelpreis + SummeAbzugZuschlagBetrag);
					RechnungsbetragNetto = Redtotal.NettoSum;
					RechnungsbetragBrutto = Redtotal.NettoSum + Redtotal.MWStSum;
					GesamtMWSt = Redtotal.MWStSum;
					if (skontotal != null)
					{
						RechnungsbetragSkontoNetto = skontotal.NettoSum;
						RechnungsbetragSkontoBrutto = skontotal.NettoSum + skontotal.MWStSum;
						GesamtMWStSkonto = skontotal.MWStSum;
					}
				}
				else
				{
					SummeAbzugZuschlagProzent = Redtotal.BruttoSum - (Gesamtartikelpreis + SummeAbzugZuschlagBetrag);
					// In brutto documents the stored VAT is subtracted to get netto, for example
					// 119 − 19 = 100.
					RechnungsbetragNetto = Redtotal.BruttoSum - Redtotal.MWStSum;
					RechnungsbetragBrutto = Redtotal.BruttoSum;
					GesamtMWSt = Redtotal.MWStSum;
					if (skontotal != null)
					{
						RechnungsbetragSkontoNetto = skontotal.BruttoSum - skontotal.MWStSum;
						RechnungsbetragSkontoBrutto = skontotal.BruttoSum;
						GesamtMWStSkonto = skontotal.MWStSum;
					}
				}
			}

			return e.Error;
		}
		/// <summary>
		/// Liefert in CalcGroup die Liefergewichte. Das funktioniert nur für Standardartikel.
		/// </summary>
		public static CalculationGroup GetCalculationGroupVorgangLiefergewicht(Form Owner, DataRow MainRow, DataRelation DetailRelation
				, DataColumn ArtikelIDColumn, DataColumn DetailTypColumn, DataColumn AmountColumn
				, DataColumn GewichtEinzelnColumn, DataColumn GewichtGesamtColumn, out RowCalculatorLiefergewicht Calculator)
		{
			var tmp = MainRow[DbManager.EnsurePrimaryKey(MainRow.Table)[0]];

			// MainRow must be visible in a fresh default view of its table; otherwise the search
			// below runs past the end and the indexer throws.
			DataView View = new DataView(MainRow.Table);

			int requiredIndex = 0;
			while (View[requiredIndex].Row != MainRow) requiredIndex++;
			DataRowView RowView = View[requiredIndex];

			// The child view limits the group to this document's detail rows.
			DataView AnchorView = RowView.CreateChildView(DetailRelation);

			Calculator = new RowCalculatorLiefergewicht(ArtikelIDColumn, AmountColumn, GewichtEinzelnColumn, GewichtGesamtColumn);
			// Only Artikel rows are weighed; free items are excluded by this filter.
			string Filter = string.Format("[{0}]={1}", DetailTypColumn.ColumnName, (int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Artikel);
			CalculationGroup Group = IxvoTia.OfficeKit.Shared.Calculations.CalculationGroup.CreateCalculationGroups(AnchorView,
				new string[] { Filter }, Calculator)[0];

			return Group;
		}
		public static void RefreshVorgangSummen(DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang
			, DataTable tVorgangSummen, CalculationResultsAvailableEventArgs e, bool IsPragraph13b)
		{
			// The §13b variant merges VAT rates; the normal variant stores one row per rate.
			if (!IsPragraph13b)
			{
				new RefreshVorgangSummenSession(PK_Vorgang, tVorgangSummen).Refresh(e);
			}
			else
			{
				new RefreshVorgangSummenParagraph13bSession(PK_Vorgang, tVorgangSummen).Refresh(e);
			}
		}

		/// <summary>
		/// Berechnet Nettoerlös und Vorgangssummen aller abgeschlossenen Vorgänge im Zeitraum neu.
		/// </summary>
		public static bool NettoErloesUndVorgangSummenNeuBerechnen(Form Owner, DateTime Von, DateTime Bis, Action<bool> GUI_Lock
			, DbManager DataBaseManager, IOperationFeedback Feedback, SettingsDictionaryContainer GlobalSettings, bool ShowMessages = true)
		{
			// A second concurrent call returns false at once and shows a message only when
			// messages are enabled.
			if (IsRecalculatingNettoErloesUndVorgangSummenNeuBerechnen)
			{
				if (ShowMessages)
				{
					MessageBox.Show("Die Berechnung kann derzeit nicht durchgeführt werden. Bitte versuchen Sie es später erneut.", "Neu berechnen");
				}
				return false;
			}
			IsRecalculatingNettoErloesUndVorgangSummenNeuBerechnen = true;
			// Set on early exits, so the success message in finally is suppressed.
			bool aborted = false;
			try
			{
				if (Feedback == null)
				{
					ILocalLoader LocalLoader = Loader.GetLocalLoader();
					Feedback = (IOperationFeedback)LocalLoader.CreatePluginInstance("#Internal.OperationFeedback"
						, new object[] { "Vorgangsummen auffrischen", "Vorgangsummen auffrischen", TimeSpan.FromSeconds(10) });
				}
				if (GUI_Lock != null)
				{
					GUI_Lock(true);
				}
				Cursor.Current = Cursors.WaitCursor;

				string VorgangTable = ((DataTableTyping.AnyTable)new DataTableTyping.TVorgang()).Name;
				string VorgangTypKey = ((DataTableTyping.AnyTable)new DataTableTyping.TVorgangTyp_FixedChoice()).PrimaryKey;
				string VorgangStatusKey = ((DataTableTyping.AnyTable)new DataTableTyping.TVorgangStatus_FixedChoice()).PrimaryKey;

				// Documents dated from Von to Bis inclusive, whose type is one of the listed ids
				// and whose status differs from 1.
				SqlConditionObject<bool> Condition = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
				{
					new LESSOREQUAL<DateTime>(new FULLYQUALIFIEDFIELD<DateTime>(VorgangTable, "Datum"), new LITERAL<DateTime>(Bis)),
					new MOREOREQUAL<DateTime>(new FULLYQUALIFIEDFIELD<DateTime>(VorgangTable, "Datum"), new LITERAL<DateTime>(Von)),
					new IN<int>(new FULLYQUALIFIEDFIELD<int>(VorgangTable, VorgangTypKey), new SqlConditionObjectArray<int>(new SqlConditionObject<int>[]
					{
						new LITERAL<int>(11), new LITERAL<int>(13), new LITERAL<int>(15), new LITERAL<int>(17), new LITERAL<int>(27), new LITERAL<int>(29)
					})),
					new NOTEQUAL<int>(new FULLYQUALIFIEDFIELD<int>(VorgangTable, VorgangStatusKey), new LITERAL<int>(1))
				}));

				string DataSetUri = DataSetUriNettoErloesUndVorgangSummenNeuBerechnen;
				using (DbManager.RefreshServiceSession RSS = new DbManager.RefreshServiceSession(DataSetUri, Condition, (CallbackMessageHandler<DataSet>)null, DataBaseManager))
				{
					if (RSS != null && RSS.RefreshService != null)
					{
						// The refresh service remembers data sets it receives; CalculatePage
						// merges them back when a write runs into concurrent changes.
						RSS.DoRefresh += new CallbackMessageHandler<DataSet>(RSS.RememberDataSetCallback);
						using (DbManager.IPagedSession Session = DbManager.CreatePagedSession(DataBaseManager, DataSetUri, SORT.Empty))
						{
							// Pages of 128 documents are fetched until GetDataSet returns null.
							const int RowsPerPage = 128;
							int Page = 0;
							double RowCount = ((DbManager.ISession)Session).GetMainTableCount(Condition);
							// Nothing to do counts as success; aborted suppresses the final
							// message.
							if (RowCount == 0)
							{
								if (ShowMessages)
								{
									MessageBox.Show("Es wurden keine unbearbeiteten Daten gefunden", "Neu berechnen");
								}
								aborted = true;
								return true;
							}
							if (Feedback != null)
							{
								Feedback.UseMainProcesseFeedback = true;
							}
							List<Exception> Exceptions = new List<Exception>();
							DateTime EstimationStart = DateTime.Now;
							long Count = 0;
							// Page is post-incremented, so CalculatePage gets Page − 1, the
							// zero-based index of the page just fetched, while feedback shows the
							// 1-based number.
							DataSet ds = Session.GetDataSet(Condition, RowsPerPage, Page++, (DbManager.DbCallbackMessage[])null);
							while (ds != null)
							{
								if (Feedback != null)
								{
									Feedback.SendMessage(string.Format("Neu berechnen: Daten holen... Seite {0}", Page), KitMessageType.Information);
								}
								((DbManager.ISession)Session).ProvideDataSetForRefresh(ds, DataBaseManager, RSS.RefreshService);
								if (Feedback != null)
								{
									Feedback.SendMessage(string.Format("Neu berechnen: Daten berechnen... Seite {0}", Page), KitMessageType.Information);
								}
								// null means the page was written and the loop continues; any
								// other value ends the whole run with that result, and finally
								// still runs.
								bool? PageResult = CalculatePage(ds, Page - 1, RowsPerPage, RowCount, ref Count, EstimationStart, Exceptions, ref aborted, Owner, RSS, Feedback, GlobalSettings, ShowMessages, null);
								// Each page's data set is cleaned before the next one is fetched.
								DataSetHelpers.CleanDS(ds);
								if (PageResult.HasValue)
								{
									return PageResult.Value;
								}
								ds = Session.GetDataSet(Condition, RowsPerPage, Page++, (DbManager.DbCallbackMessage[])null);
							}
						}
						if (Feedback != null)
						{
							Feedback.UseDoingMessageFeedback = false;
							Feedback.UseMainProcesseFeedback = false;
							Feedback.Finished();
						}
					}
				}
			}
			finally
			{
				IsRecalculatingNettoErloesUndVorgangSummenNeuBerechnen = false;
				Cursor.Current = Cursors.Default;
				if (GUI_Lock != null)
				{
					GUI_Lock(false);
				}
				// The completion message appears only when the run was neither empty nor aborted.
				if (!aborted)
				{
					if (ShowMessages)
					{
						MessageBox.Show("Die Nettoerlöse und Vorgangssummen wurden neu berechnet. Sie können jetzt Ihre Umsätze bestimmen.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Recalculates one already loaded document as a single-row page. It also writes
		/// BetragGesamt, NettoErloes and the payment amount, and returns false only when writing
		/// was aborted.
		/// </summary>
		public static bool CalculateSingleItem(DataSet ds, DbManager.RefreshServiceSession RSS, SettingsDictionaryContainer GlobalSettings, decimal Zuschlag, bool ShowMessages = false)
		{
			bool aborted = false;
			long Count = 0;
			List<Exception> Exceptions = new List<Exception>();
			bool? PageResult = CalculatePage(ds, 0, 1, 1, ref Count, DateTime.Now, Exceptions, ref aborted, null, RSS, null, GlobalSettings, ShowMessages,
				delegate(DataRow Row, bool IsBrutto, decimal Gesamt, decimal GesamtProzAbzug, decimal GesamtBetragAbzug, decimal RechnungBetragNetto, decimal RechnungBetragBrutto, decimal GesamtMWSt, decimal? AbschlagBezahltBrutto)
				{
					// Brutto plus the surcharge minus what has already been paid; for example, 119
					// + 5 − 50 gives 74.
					decimal BetragZahlung = RechnungBetragBrutto + Zuschlag - (AbschlagBezahltBrutto.HasValue ? AbschlagBezahltBrutto.Value : 0);
					DataColumnParser.ColumnMappingDictionary map = DataColumnParser.GetMappingDictionary(Row.Table);
					// Fields are written only when they differ, so unchanged rows do not become
					// modified.
					if (!Row[map["BetragGesamt"]].Equals(RechnungBetragBrutto)) Row[map["BetragGesamt"]] = RechnungBetragBrutto;
					if (!Row[map["BetragZahlung"]].Equals(BetragZahlung)) Row[map["BetragZahlung"]] = BetragZahlung;
					if (!Row[map["NettoErloes"]].Equals(RechnungBetragNetto)) Row[map["NettoErloes"]] = RechnungBetragNetto;
					return true;
				});
			DataSetHelpers.CleanDS(ds);
			return !PageResult.HasValue || PageResult.Value;
		}

		/// <summary>
		/// Berechnet alle Vorgänge einer Seite und schreibt die Änderungen.
		/// Liefert null, wenn die Berechnung fortgesetzt werden kann.
		/// </summary>
		private static bool? CalculatePage(DataSet ds, int page, int RowsPerPage, double RowCount, ref long count, DateTime EstimationStart
			, List<Exception> Exceptions, ref bool aborted, Form Owner, DbManager.RefreshServiceSession RSS, IOperationFeedback Feedback
			, SettingsDictionaryContainer GlobalSettings, bool ShowMessages = true, DoExtraWorkHandler DoExtraWork = null)
		{
			// The first table holds the documents; details and surcharges are reached through the
			// named relations.
			DataTable tVorgang = ds.Tables[0];
			DataRelation DetailRelation = ds.Relations["TVorgang_TVorgangDetail"];
			DataRelation ZuschlagAbzugRelation = ds.Relations["TVorgang_TVorgangZuschlagAbzug"];
			DataColumn colVorgangTyp = DataColumnParser.FindColumn("VorgangTyp", tVorgang);
			DataColumn colNettoErloes = DataColumnParser.FindColumn("NettoErloes", tVorgang);
			DataColumn colParagraph13b = DataColumnParser.FindColumn("Paragraph13b", tVorgang);
			List<DataRow> ChangedRows = new List<DataRow>();
			// Absolute position across pages, used for progress feedback.
			int Position = page * RowsPerPage;
			const int FeedbackInterval = 8;
			// Each document's rounding overrides go into this copy and never into the global
			// settings.
			SettingsDictionaryContainer CopiedSettings = GlobalSettings.GetIndependenCopy();

			// Select() takes a snapshot, so changes to the rows do not disturb the loop.
			foreach (DataRow row in tVorgang.Select())
			{
				count++;
				try
				{
					bool IsBrutto = DataTableTyping.TVorgangTyp_FixedChoice.IsBrutto((int)row[colVorgangTyp]);
					// Feedback is sent every eighth document. For example, page 2 with 128 rows
					// starts at 256, and 256 % 8 is 0, so a message is sent with position 257.
					if (Position++ % FeedbackInterval == 0)
					{
						double Progress = Position / RowCount;
						// The elapsed time is scaled to the remaining share. For example, after 2
						// minutes at progress 0.257: 2 / 0.257 × 0.743 ≈ 5.8 minutes.
						TimeSpan Remaining = TimeSpan.FromMinutes(DateTime.Now.Subtract(EstimationStart).TotalMinutes / Progress * (1 - Progress));
						if (Feedback != null)
						{
							Feedback.SendMessage(string.Format("berechnen: {0:0.0%} ({1}/{2}) noch ca. {3:0}m {4:00}s"
								, Progress, Position, RowCount, Math.Floor(Remaining.TotalMinutes), Remaining.Seconds), KitMessageType.Information);
						}
					}
					InitRoundingSettings(CopiedSettings, row, false);
					// The reduction comes from this document's surcharge rows; the discount is
					// always 0 here, so no discount totals are produced.
					decimal ReducingPercent = GetReducingPercentage(row, ZuschlagAbzugRelation);
					decimal SkontoPercent = 0;
					CalculationResultsAvailableEventArgs e;
					if (Calculate(Owner, row, DetailRelation, CopiedSettings, IsBrutto, ReducingPercent, SkontoPercent, out e))
					{
						decimal Gesamtartikelpreis, SummeAbzugZuschlagProzent, SummeAbzugZuschlagBetrag, RechnungsbetragNetto, RechnungsbetragBrutto, GesamtMWSt;
						decimal? RechnungsbetragSkontoNetto, RechnungsbetragSkontoBrutto, GesamtMWStSkonto, AbschlagBezahltBrutto;
						string ResultError = InterpreteResults(IsBrutto, e, out Gesamtartikelpreis, out SummeAbzugZuschlagProzent, out SummeAbzugZuschlagBetrag
							, out RechnungsbetragNetto, out RechnungsbetragBrutto, out GesamtMWSt
							, out RechnungsbetragSkontoNetto, out RechnungsbetragSkontoBrutto, out GesamtMWStSkonto, out AbschlagBezahltBrutto);
						// A result error is shown for this document and its NettoErloes is left
						// alone, but the sums table is still refreshed below.
						if (!string.IsNullOrEmpty(ResultError))
						{
							MessageBox.Show(ResultError, "Fehler bei Neuberechnung!");
						}
						else
						{
							bool Changed = false;
							object OldNettoErloes = row[colNettoErloes];
							// Comparing the decimal with the boxed old value fails for DBNull or a
							// different type, so those are overwritten.
							if (!RechnungsbetragNetto.Equals(OldNettoErloes))
							{
								row[colNettoErloes] = RechnungsbetragNetto;
								Changed = true;
							}
							if (DoExtraWork != null)
							{
								Changed |= DoExtraWork(row, IsBrutto, Gesamtartikelpreis, SummeAbzugZuschlagProzent, SummeAbzugZuschlagBetrag
									, RechnungsbetragNetto, RechnungsbetragBrutto, GesamtMWSt, AbschlagBezahltBrutto);
							}
							if (Changed)
							{
								ChangedRows.Add(row);
							}
						}
						DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang
							= new DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int>((int)row[DbManager.EnsurePrimaryKey(row.Table)[0]]);
						DataTable tVorgangSummen = ds.Tables["TVorgangSummen"];
						// Any int in the Paragraph13b column, including 0, selects the §13b
						// session; DBNull or a missing column selects the normal one.
						bool IsParagraph13b = colParagraph13b != null && row[colParagraph13b] is int;
						RefreshVorgangSummen(PK_Vorgang, tVorgangSummen, e, IsParagraph13b);
					}
				}
				catch (Exception ex)
				{
					// A failing document is recorded with its key and the loop carries on with the
					// rest of the page.
					Exceptions.Add(ex);
					object PrimaryKey = row[DbManager.EnsurePrimaryKey(row.Table)[0]];
					ex.Data.Add("PrimaryKey", PrimaryKey);
					if (Feedback != null)
					{
						Feedback.SendMessage(string.Format("{1}-Row mit PK {2}:{0}{3}", Environment.NewLine, row.Table.TableName, PrimaryKey, ErrorHandler.GetDebugInfo(ex)), KitMessageType.Error);
					}
				}
			}

			if (Exceptions.Count > 0)
			{
				StringBuilder Log = new StringBuilder();
				for (int i = 0; i < Exceptions.Count; i++)
				{
					Log.Append(i).AppendLine(":").Append(ErrorHandler.GetDebugInfo(Exceptions[i])).AppendLine();
				}
				// All collected errors are logged before the user is told.
				ErrorHandler.WriteMessageFileToLog("RefreshVorgangSummen-Fehler.log", Log.ToString(), 3);
				// The dialog offers only OK, so the comparison with Yes holds and the page is not
				// written. The page returns true only when the setting VorgangSummen_NeuBerechnen
				// is on, messages are off and the user declines a retry at the next start;
				// otherwise it returns false.
				if (DialogResult.Yes != MessageBox.Show(string.Format("Bei der Berechnung von Vorgangsteilsummen sind Fehler aufgetreten. Die Berechnung wurde nicht abgeschlossen. Bitte wenden Sie sich an den Support.", count, Exceptions.Count)
					, "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Asterisk))
				{
					aborted = true;
					if ((bool)GlobalSettings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.VorgangSummen_NeuBerechnen]
						&& !ShowMessages
						&& DialogResult.Yes != MessageBox.Show("Soll die Berechnung beim nächsten Programmstart erneut versucht werden?", "WinOffice pro 5.3", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
					{
						return true;
					}
					return false;
				}
			}

			if (Feedback != null)
			{
				Feedback.SendMessage("Neu berechnen: Zeitstempel für Änderungen", KitMessageType.Information);
			}
			// Only rows changed on this page receive the new touch date.
			DateTime TouchDate = DbAccessHelpers.Db_NOW;
			CommonTasks_DataTable.ApplyTouchDate("TouchDate", TouchDate, ChangedRows.ToArray());
			if (Feedback != null)
			{
				Feedback.SendMessage("Neu berechnen: Daten schreiben...", KitMessageType.Information);
			}
			// When a write fails, the user may merge the received refresh sets and try again. With
			// messages off, or after a No, the run aborts with false.
			while (!RSS.RefreshService.UpdateDataSet(ds, (DbManager.DbCallbackMessage[])null, RefreshType.Complete))
			{
				if (ShowMessages
					&& DialogResult.Yes == MessageBox.Show("Schreiben der neu berechneten Daten ist fehlgeschlagen." + Environment.NewLine
						+ "Daten wurden zwischenzeitlich geändert." + Environment.NewLine
						+ "Trotzdem schreiben? (Zwischenzeitliche Änderungen gehen dabei evtl. verloren!)", "Konkurrenz Zugriff", MessageBoxButtons.YesNo, MessageBoxIcon.Hand))
				{
					foreach (DataSet RefreshSet in RSS.ReceivedRefreshSets)
					{
						DbManager.RefreshDataSet(ds, RefreshSet, true, (DbManager.JobBreak)null);
					}
				}
				else
				{
					aborted = true;
					return false;
				}
			}
			// null tells the caller to fetch the next page.
			return null;
		}

		/// <summary>
		/// Full date range, active form as owner, no GUI lock and no messages.
		/// </summary>
		public static bool NettoErloesUndVorgangSummenNeuBerechnen(DbManager DataBaseManager, IOperationFeedback Feedback, SettingsDictionaryContainer GlobalSettings)
		{
			return NettoErloesUndVorgangSummenNeuBerechnen(Form.ActiveForm, DateTime.MinValue, DateTime.MaxValue, null, DataBaseManager, Feedback, GlobalSettings, false);
		}

		/// <summary>
		/// Reconciles one document's rows in the sums table. The constructor takes a snapshot of
		/// the existing rows; each handled entry is found or created and then remembered;
		/// DeleteUnhandledEntries finally deletes every snapshot row that was not handled.
		/// </summary>
		public abstract class VorgangSummenSession
		{
			string ParentSelect;
			string Format;


			DataTable tVorgangSummen;
			DataColumn colRelKey;
			DataColumn colMWSt;
			DataColumn colBerGrp;
			DataColumn colCalcType;
			DataColumn colNettoSum;
			DataColumn colBruttoSum;
			DataColumn colPercentOfTotal;
			DataColumn colPercentOfTotalCalculated;
			DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang;
			Dictionary<DataRow, object> NichtLoeschen;
			DataRow[] allOldSumRows;

			public abstract void Refresh(CalculationResultsAvailableEventArgs e);
			/// <summary>
			/// Only the reduced item sums and the reference sums are stored.
			/// </summary>
			public readonly string[] ResultGroupsToHandle = new string[] { ArtikelRedProz, AbschlagTotal };
			/// <summary>
			/// Sources collected under one merged key, together with the total of their result key.
			/// </summary>
			protected sealed class GroupedResultSource
			{
				public GroupedResultSource(VorgangGroupResults Total, List<VorgangGroupResults> Results)
				{
					this.Total = Total;
					this.Results = Results;
				}
				public List<VorgangGroupResults> Results
				{ get; private set; }
				public VorgangGroupResults Total
				{ get; private set; }
			}

			public VorgangSummenSession(DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang, DataTable tVorgangSummen)
			{
				this.tVorgangSummen = tVorgangSummen;
				this.PK_Vorgang = PK_Vorgang;
				colRelKey = DataColumnParser.FindColumn("Vorgang", tVorgangSummen);
				// The key is written with its default ToString into the filter that selects this
				// document's rows.
				ParentSelect = "[" + colRelKey.ColumnName + "]=" + PK_Vorgang.TypedKey.ToString();
				colMWSt = DataColumnParser.FindColumn("MWSt", tVorgangSummen);
				colBerGrp = DataColumnParser.FindColumn("BerechnungsGruppe", tVorgangSummen);
				colCalcType = DataColumnParser.FindColumn("CalculationType", tVorgangSummen);
				colNettoSum = DataColumnParser.FindColumn("Netto", tVorgangSummen);
				colBruttoSum = DataColumnParser.FindColumn("Brutto", tVorgangSummen);
				colPercentOfTotal = DataColumnParser.FindColumn("PercentOfTotal", tVorgangSummen);
				colPercentOfTotalCalculated = DataColumnParser.FindColumn("PercentOfTotalCalculated", tVorgangSummen);

				// Filter template with placeholders for VAT rate, group and calculation type;
				// HandleVorgangSummenEntry fills them with invariant-culture values.
				Format = ParentSelect + " AND [" + colMWSt.ColumnName + "]={0} AND [" + colBerGrp.ColumnName + "]={1} AND [" + colCalcType.ColumnName + "]={2}";

				// Taken before any entry is handled, so that rows created later are never deleted
				// by DeleteUnhandledEntries.
				allOldSumRows = tVorgangSummen.Select(ParentSelect);
				NichtLoeschen = new Dictionary<DataRow, object>();
			}
			/// <summary>
			/// Finds or creates the row for one key and writes the values only when they differ.
			/// Duplicate matches are reduced to one, and a deleted row is brought back before a new
			/// one is inserted, which keeps inserts and deletes to a minimum.
			/// </summary>
			protected void HandleVorgangSummenEntry(DataTableTyping.TBerechnungsGruppe_FixedChoice.ID Gruppe, CalculationType CalcType, decimal MWSt, decimal Netto, decimal Brutto, decimal? PercentOfTotal)
			{
				DataRow row = null;
				string filter = string.Format(Format
					, MWSt.ToString(CultureInfo.InvariantCulture.NumberFormat)
					, (int)Gruppe
					, (int)CalcType);
				DataRow[] rows = tVorgangSummen.Select(filter);

				if (rows != null && rows.Length > 0)
				{
					// With several matches, newly added duplicates go first. When all matches are
					// added rows, the first is kept: two added matches give er = 1, so only the
					// second is deleted. Any remaining extras are deleted afterwards.
					if (rows.Length > 1)
					{
						DataRow[] addedRows = tVorgangSummen.Select(filter, null, DataViewRowState.Added);
						if (addedRows != null && addedRows.Length > 0)
						{
							int er = rows.Length > addedRows.Length ? 0 : 1;
							for (int i = er; i < addedRows.Length; i++)
							{
								addedRows[i].Delete();
							}
							rows = tVorgangSummen.Select(filter);
						}
						if (rows.Length > 1)
						{
							for (int i = 1; i < rows.Length; i++)
							{
								rows[i].Delete();
							}
						}

					}
					// Default Select skips deleted rows, so this is a live row.
					row = rows[0];
				}
				else
				{
					// A deleted row with exactly this key is restored; its key columns already
					// match.
					DataRow[] deletedRows = tVorgangSummen.Select(filter, null, DataViewRowState.Deleted);
					if (deletedRows != null && deletedRows.Length > 0)
					{
						row = deletedRows[0];
						row.RejectChanges();
					}
					else
					{
						// Otherwise any deleted row of this document is restored and reused under
						// the new key.
						deletedRows = tVorgangSummen.Select(ParentSelect, null, DataViewRowState.Deleted);
						if (deletedRows != null && deletedRows.Length > 0)
						{
							row = deletedRows[0];
							row.RejectChanges();
						}
						else
						{
							row = tVorgangSummen.NewRow();
							row[colRelKey] = PK_Vorgang.TypedKey;
							tVorgangSummen.Rows.Add(row);
						}
						// The key columns are written in this branch only, because an exactly
						// matching row already carries them.
						row[colMWSt] = MWSt;
						row[colBerGrp] = (int)Gruppe;
						row[colCalcType] = (int)CalcType;
					}
				}
				if (!row[colNettoSum].Equals(Netto)) row[colNettoSum] = Netto;
				if (!row[colBruttoSum].Equals(Brutto)) row[colBruttoSum] = Brutto;

				// The share is stored as double; a missing share becomes DBNull.
				if (PercentOfTotal.HasValue && !row[colPercentOfTotal].Equals((double)PercentOfTotal.Value)) row[colPercentOfTotal] = (double)PercentOfTotal.Value;
				else if (!PercentOfTotal.HasValue && !(row[colPercentOfTotal] is DBNull)) row[colPercentOfTotal] = DBNull.Value;

				// Remembering the row keeps it from being deleted. Dictionary.Add throws when one
				// key is handled twice in the same session.
				if (!row[colPercentOfTotalCalculated].Equals(true)) row[colPercentOfTotalCalculated] = true;

				//wird nicht gelöscht
				NichtLoeschen.Add(row, null);
			}
			/// <summary>
			/// Deletes the snapshot rows that no entry touched.
			/// </summary>
			protected void DeleteUnhandledEntries()
			{
				object tmp;

				foreach (var row in allOldSumRows)
				{
					if (!NichtLoeschen.TryGetValue(row, out tmp))
					{
						row.Delete();
					}
				}
			}
			/// <summary>
			/// Selects again, so rows added during this session are removed as well.
			/// </summary>
			protected void DeleteAllEntries()
			{
				DataRow[] rows = tVorgangSummen.Select(ParentSelect);
				foreach (var row in rows)
				{
					row.Delete();
				}
			}
		}
	
		public sealed class RefreshVorgangSummenSession
			: VorgangSummenSession
		{
			public RefreshVorgangSummenSession(DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang, DataTable tVorgangSummen)
				: base(PK_Vorgang, tVorgangSummen)
			{ }
			/// <summary>
			/// When ArtikelRedProz has sources, one row per source of both handled keys is written,
			/// with the share of total brutto, or null when that total is 0. Leftover rows are then
			/// deleted. Otherwise rows are cleared only when the reduced total is missing or zero
			/// netto.
			/// </summary>
			public override void Refresh(CalculationResultsAvailableEventArgs e)
			{
				if (e.GetSourceCount(ArtikelRedProz) > 0)
				{
					foreach (string key in ResultGroupsToHandle)
					{
						foreach (var props_total_source in e.EnumerateSourceAndProps(key))
						{
							CalcGroupProperties props = props_total_source.Properties;
							VorgangGroupResults results = props_total_source.ResultSource;
							HandleVorgangSummenEntry(
								props.Gruppe, props.CalcType
								, props.MWSt, results.NettoSum
								, results.BruttoSum, props_total_source.Total.BruttoSum == 0 ? (decimal?)null : props_total_source.PercentOfBrutto);
						}
					}
					DeleteUnhandledEntries();
				}
				else if(e[ArtikelRedProz] == null || e[ArtikelRedProz].NettoSum == 0)
				{
					DeleteAllEntries();
				}
			}
		}
		public sealed class RefreshVorgangSummenParagraph13bSession
			: VorgangSummenSession
		{
			public RefreshVorgangSummenParagraph13bSession(DataTableTyping.TypedTableTypedKey<DataTableTyping.TVorgang, int> PK_Vorgang, DataTable tVorgangSummen)
				: base(PK_Vorgang, tVorgangSummen)
			{ }
			/// <summary>
			/// Merges the sources per group and calculation type, with the VAT rate set to 0. Their
			/// netto sum is stored as both netto and brutto. For example, sources at 19% with 100
			/// and at 7% with 50 in the same group give one row with 150 and 150.
			/// </summary>
			public override void Refresh(CalculationResultsAvailableEventArgs e)
			{
				if (e.GetSourceCount(ArtikelRedProz) > 0)
				{
					foreach (string key in ResultGroupsToHandle)
					{
						Dictionary<CalcGroupProperties, GroupedResultSource> subTotals = new Dictionary<CalcGroupProperties, GroupedResultSource>();
						foreach (var props_total_source in e.EnumerateSourceAndProps(key))
						{
							CalcGroupProperties props = props_total_source.Properties;

							VorgangGroupResults results = props_total_source.ResultSource;
							// VAT 0 makes every rate of the same group and type share one key in
							// subTotals.
							CalcGroupProperties group = new CalcGroupProperties(props.Gruppe, 0, props.CalcType);
							GroupedResultSource sourceGroup;
							if (!subTotals.TryGetValue(group, out sourceGroup))
							{
								sourceGroup = new GroupedResultSource(props_total_source.Total, new List<VorgangGroupResults>());
								subTotals.Add(group, sourceGroup);
							}
							sourceGroup.Results.Add(results);
						}

						foreach(var SourceGroup in subTotals)
						{
							CalcGroupProperties props = SourceGroup.Key;
							List<VorgangGroupResults> Results = SourceGroup.Value.Results;

							decimal subTotal = 0;
							foreach(var Result in Results)
							{
								subTotal += Result.NettoSum;
							}

							// The share refers to the total netto and is null when that total is
							// 0.
							decimal? PercentOfTotal = SourceGroup.Value.Total.NettoSum == 0 ? (decimal?)null :
								subTotal / SourceGroup.Value.Total.NettoSum;

							HandleVorgangSummenEntry(props.Gruppe, props.CalcType
								, props.MWSt, subTotal , subTotal
								, PercentOfTotal);
						}
					}
					DeleteUnhandledEntries();
				}
				else if (e[ArtikelRedProz] == null || e[ArtikelRedProz].NettoSum == 0)
				{
					DeleteAllEntries();
				}
			}
		}
		/// <summary>
		/// Writes the summed values into each subtotal row whose key exists, and DBNull into the
		/// others. Only keys without the SD prefix are looked up, so reference subtotals never
		/// reach rows.
		/// </summary>
		private void PublishSubTotals(TotalSumsDictionary TotalSums)
		{
			string subtotalQuery = GetSubtotalQuery();
			// No subtotals means nothing to publish.
			if (subtotalQuery == null || SubtotalNames == null || SubtotalNames.Length == 0) return;

			DataRow[] SubTotalRows = DetailTable.Select(subtotalQuery);
			foreach (DataRow row in SubTotalRows)
			{
				// An unchanged row is accepted again after the write, so computed subtotals do not
				// mark the document as edited.
				DataRowState OldState = row.RowState;
				try
				{
					string sortPos = (string)row[SortColumn];
					VorgangGroupResults result;
					if (TotalSums.TryGetValue(GetSubtotalKey(sortPos), out result))
					{
						row[BruttoResult] = result.BruttoSum;
						row[NettoResult] = result.NettoSum;
					}
					else
					{
						row[BruttoResult] = DBNull.Value;
						row[NettoResult] = DBNull.Value;
					}
				}
				finally
				{
					if (OldState != row.RowState && OldState == DataRowState.Unchanged) row.AcceptChanges();
				}
			}
		}
		/// <summary>
		/// For example, "B" gives SUBTOTAL(B); SetGroupResultDictionaryOnGroups and
		/// PublishSubTotals must build the same key.
		/// </summary>
		private string GetSubtotalKey(string Sort)
		{
			return string.Format("SUBTOTAL({0})", Sort);
		}
		/// <summary>
		/// Matches the rows whose sort position appears in the subtotal list, combined with the
		/// view's filter. For example, positions "A" and "C" give ([sort column] IN('A','C')).
		/// Returns null when there are no subtotals.
		/// </summary>
		private string GetSubtotalQuery()
		{
			StringBuilder filter = string.IsNullOrEmpty(this.Data.RowFilter) ? new StringBuilder()
				: new StringBuilder("(" + this.Data.RowFilter + ")");

			SubTotalInfo[] subtotals = SubtotalNames;

			if (subtotals.Length == 0) return null;
			if (filter.Length > 0)
			{
				filter.Append(" AND ");
			}
			filter.Append("([").Append(this.SortColumn.ColumnName).Append("] IN('").Append(subtotals[0].SortPosition).Append('\'');
			for (int i = 1; i < subtotals.Length; i++)
			{
				filter.Append(",'").Append(subtotals[i].SortPosition).Append('\'');
			}
			return filter.Append("))").ToString();
		}

		/// <summary>
		/// Ermittelt die Berechnungsgruppen aus Berechnungsgruppe, MWSt und Berechnungsart der Detailzeilen.
		/// </summary>
		List<CalcGroupProperties> GetGroups()
		{
			// Determines the group keys: for each visible item, surcharge or reference row with a
			// VAT rate, the group (Neutral when it is not an int) and the rate form the key. The
			// three filters share one prefix, and the StringBuilder is truncated back to it
			// between them.
			StringBuilder stringbuilder = string.IsNullOrEmpty(this.Data.RowFilter) ? new StringBuilder()
				: new StringBuilder("(" + this.Data.RowFilter + ")").Append(" AND ");

			stringbuilder.Append('[').Append(Visible.ColumnName).Append("] AND [").Append(DetailTyp.ColumnName).Append("] IN(");
			int constantLenght = stringbuilder.Length;
			stringbuilder.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Artikel)
				.Append(',')
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.FreierArtikel)
				.Append(',')
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.ZuschlagAbzug_Frei)
				.Append(',')
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.ZuschlagAbzug_Artikel);
			// Remembered so the combined filter can reuse the item and surcharge list and append
			// the reference type.
			int partialDiskriminatorLength = stringbuilder.Length;
			string allToTotal = stringbuilder.Append(')').ToString();
			stringbuilder.Length = partialDiskriminatorLength;
			string ReducingPercentStrings = stringbuilder.Append(',')
				.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Detail)
				.Append(')').ToString();
			// Truncating to the opening IN( leaves room for the reference type on its own.
			stringbuilder.Length = constantLenght;
			string IsReference = stringbuilder.Append((int)DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Detail).Append(')').ToString();

			DataRow[] NettoResults = DetailTable.Select(IsReference);
			DataRow[] ReducingPercentresults = DetailTable.Select(ReducingPercentStrings);
			// When the document has any reference row, every combination also gets a reference
			// key.
			bool HasVorgangBetragBruttoAbzugZuschlag = NettoResults.Length > 0;

			DataRow[] results = DetailTable.Select(allToTotal);
			bool HasResults = results.Length > 0;

			List<CalcGroupProperties> list = new List<CalcGroupProperties>();
			foreach (DataRow row in ReducingPercentresults)
			{
				//jeder MW ergibt eine Gruppenzeile = anonyme Gruppenzeile
				object value = row[MWSt];
				if (value != null && !(value is DBNull))
				{
					decimal mwStValue = value is decimal ? (decimal)value : (decimal)(double)value;
					object groupValue = row[CalculationGroup];
					DataTableTyping.TBerechnungsGruppe_FixedChoice.ID GroupAssign = groupValue is int
						? (DataTableTyping.TBerechnungsGruppe_FixedChoice.ID)groupValue
						: DataTableTyping.TBerechnungsGruppe_FixedChoice.ID.Neutral;

					if (HasVorgangBetragBruttoAbzugZuschlag)
					{
						CalcGroupProperties calcProps = new CalcGroupProperties(GroupAssign, mwStValue,CalculationType.ReferenzAufAbschlagszahlung);
						if (!list.Contains(calcProps)) list.Add(calcProps);
					}
					// Item and surcharge keys are added as a pair, checked by the item key alone.
					// For example, one Artikel row at 19% without reference rows gives
					// Neutral/19/AktuellerPosten and Neutral/19/ZuschlagAbzugVorRB.
					if (HasResults || HasVorgangBetragBruttoAbzugZuschlag)
					{
						CalcGroupProperties calcProps = new CalcGroupProperties(GroupAssign, mwStValue, CalculationType.AktuellerPosten);
						CalcGroupProperties calcProps2 = new CalcGroupProperties(GroupAssign, mwStValue, CalculationType.ZuschlagAbzugVorRB);

						if (!list.Contains(calcProps))
						{
							list.Add(calcProps);
							list.Add(calcProps2);
						}
					}
				}
			}
			return list;
		}

		#endregion
		#region Hilfsmethoden
		/// <summary>
		/// Combines this document's surcharge rows with Zeitpunkt 1 multiplicatively and returns
		/// one minus the product. For example, +10% and −5% give 1.1 × 0.95 = 1.045, so −0.045.
		/// With no rows it returns 0.
		/// </summary>
		public static decimal GetReducingPercentage(DataRow MainRow, DataRelation ZuschlagAbzugRelation)
		{
			DataColumn ProzentColumn = DataColumnParser.FindColumn("Prozent", ZuschlagAbzugRelation.ChildTable);
			// Throws when the child table has no Prozent column.
			if (ProzentColumn == null) throw new DataException("Prozent-Spalte konnte nicht gefunden werden.");

			string Filter = string.Format("[{0}]={1} AND [{2}]=1"
							, ZuschlagAbzugRelation.ChildColumns[0].ColumnName, MainRow[ZuschlagAbzugRelation.ParentColumns[0]]
							, DataColumnParser.FindColumn("VorgangZuschlagAbzugZeitpunkt", ZuschlagAbzugRelation.ChildTable).ColumnName);
			DataRow[] ZuschlagAbzugZeilen = ZuschlagAbzugRelation.ChildTable.Select(Filter);

			decimal Product = 1;
			foreach (DataRow Row in ZuschlagAbzugZeilen)
			{
				object value = Row[ProzentColumn];
				decimal Percentage = 0;
				if (value is decimal) Percentage = (decimal)value;
				else if (value is double) Percentage = (decimal)(double)value;
				else if (value is string) decimal.TryParse((string)value, out Percentage);
				Product *= (1 + Percentage);
			}

			return 1 - Product;
		}


		/// <summary>
		/// Setzt für die übergebenen Settings und den Wert des MainRow bzgl Runden der Anzeige von Positionspreisen und Summen
		/// den Border, bei dem das Runden starten soll.
		/// </summary>
		public static void InitRoundingSettings(SettingsDictionaryContainer Settings, DataRow MainRow, bool ChangeRow)
		{
			// Overrides the sum and position rounding with the document's own values when they are
			// stored as int or byte. With ChangeRow, the row instead receives the current
			// settings. A missing column is skipped.
			DataColumn SumRounding = DataColumnParser.FindColumn("Rounding_Summen_DecimalPlace", MainRow.Table);
			DataColumn PosRounding = DataColumnParser.FindColumn("Rounding_Position_DecimalPlace", MainRow.Table);
			//Summen
			if (SumRounding != null)
			{
				object value = MainRow[SumRounding];
				if (value is int || value is byte)
				{
					// Customize changes only the given container, which CalculatePage copies per
					// run.
					Settings.Customize(IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Summen_Rundung, value);
				}
				else if (ChangeRow)
					MainRow[SumRounding] = Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Summen_Rundung];
			}
			//Positionen
			if (PosRounding != null)
			{
				object value = MainRow[PosRounding];
				if (value is int || value is byte)
				{
					Settings.Customize(IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Position_Rundung, value);
				}
				else if (ChangeRow)
					MainRow[PosRounding] = Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.Position_Rundung];
			}
		}
		#endregion
		#region AkutellBerechnung
		public bool CalculationPending
		{
			// Dirty and either a calculation queued by ticket or one already running.
			get { return NeedsCalculation && (LastTicket != null || IsInsideCalculateResult); }
		}
		#endregion

		public Dictionary<string, object> ResultDictionary
		{
			get
			{
				// Recalculates synchronously when dirty; stays null when the columns were never
				// initialized.
				if(IsDirty) CalculateResult();
				return _ResultDictionary;
			}
		}
		Dictionary<string, object> _ResultDictionary = null;


		/// <summary>
		/// Maps VAT rate to group name (empty for Neutral) to summed brutto. Filled only from the
		/// main total key in CreateResultDictionary.
		/// </summary>
		public Dictionary<decimal, Dictionary<string, decimal>> KassenbuchResultSources
		{
			get
			{
				if (IsDirty) CalculateResult();
				return _KassenbuchResultSources;
			}
		}
		Dictionary<decimal, Dictionary<string, decimal>> _KassenbuchResultSources = null;

		/// <summary>
		/// Flattens the totals into print keys such as KEY.Summe.Brutto, KEY.Quellen.Anzahl and
		/// KEY.Quellen.i.Brutto. Surcharge sources are merged into the slot of the item source with
		/// the same VAT rate and group. Every key is padded to nine slots. Returns an error text
		/// when a key has too many sources.
		/// </summary>
		private string CreateResultDictionary(TotalSumsDictionary TotalSums, TotalSumsSourceDictionary TotalSumsSources, TotalSumsPropsOfSourceDictionary TotalSumsProps)
		{
			string Error3264 = null;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			Dictionary<decimal, Dictionary<string, decimal>> _Kassenresults = new Dictionary<decimal, Dictionary<string, decimal>>();

			StringBuilder sb = new StringBuilder();
			bool NoZuAb = !TotalSumsSources.ContainsKey(ZuAbTotal) || TotalSumsSources[ZuAbTotal].Count == 0;
			bool noRedProz = TotalReducingPercentage == 0;
			// Without a reduction and without absolute surcharges, the reduced total equals the
			// plain total, and its breakdown is hidden below.
			bool TakeFromTotal = noRedProz && NoZuAb;

			string TotalKey;

			// The reduced total is the main total whenever it exists; only that key feeds
			// KassenbuchResultSources.
			if (TotalSums.ContainsKey(ArtikelRedProz)) TotalKey = ArtikelRedProz;
			else TotalKey = ArtikelTotal;

			dict.Add(ArtikelRedProz + ".MitAbZuProzent", !noRedProz);
			dict.Add(ArtikelRedProz + ".MitAbZuAbsolut", !NoZuAb);

			//Key.Gruppe
			//Key.MWStTyp
			//Key.Brutto
			//Key.Netto

			foreach (string Key in TotalsForPrint)
			{
				sb.Length = 0;
				sb.Append(Key).Append('.');
				int Length = sb.Length;
				bool IsEqual = Key == TotalKey;
				if (TotalSums.ContainsKey(Key))
				{
					ArtikelCalculationManager.VorgangGroupResults VGR = TotalSums[Key];
					dict.Add(sb.Append("Summe.Brutto").ToString(), VGR.BruttoSum);
					sb.Length = Length;
					dict.Add(sb.Append("Summe.Netto").ToString(), VGR.NettoSum);
					sb.Length = Length;
					dict.Add(sb.Append("Summe.MWSt").ToString(), VGR.MWStSum);
					sb.Length = Length;
					sb.Append("Quellen.");
					Length = sb.Length;
					List<ArtikelCalculationManager.VorgangGroupResults> Sources = TotalSumsSources[Key];
					List<ArtikelCalculationManager.CalcGroupProperties> PropsOfSources = TotalSumsProps[Key];

					string CountTag = sb.Append("Anzahl").ToString();

					// Sources beyond the limit are dropped from the slots, and the error text
					// reports it.
					int MaxSources = GetMaxSourcesCount(PropsOfSources, Key);
					if (Sources.Count > MaxSources)
					{
						Error3264 = string.Format("Die Anzahl der benötigten Berechnungs-Aufschlüsselungen ist zu groß!{0}Reduzieren Sie die Anzahl, indem Sie{0}- weniger weniger verschiedene Berechnungsgruppen nutzen{0}- weniger verschiedene MWSt-Werte nutzen"
							, Environment.NewLine);
					}

					int KeyLength = Math.Min(Sources.Count, MaxSources);

					int SourcesCount = 0;
					// Sorted by calculation type, VAT rate and group. A surcharge source outside
					// ZuAbTotal is entered under its own key and also under the item key, holding
					// the placeholder −(i + 1) until an item source takes that slot. For example,
					// surcharge source 3 stores −4 there.
					SortedList<SortableArrayKey, int> groups = new SortedList<SortableArrayKey, int>(Sources.Count);
					for (int i = 0; i < KeyLength; i++)
					{
						CalcGroupProperties Props = PropsOfSources[i];
						CalculationType groupFunction = Props.CalcType;
						int savedIndex1 = i;
						if (groupFunction == CalculationType.ZuschlagAbzugVorRB
							&& !string.Equals(Key, ZuAbTotal))
						{
							SortableArrayKey sortkey1 = new SortableArrayKey(
								(int)Props.CalcType, Props.MWSt, (int)Props.Gruppe);
							groups.Add(sortkey1, i);
							groupFunction = CalculationType.AktuellerPosten;
							savedIndex1 = -(i +1);
						}

						SortableArrayKey sortkey = new SortableArrayKey(
								(int)groupFunction, Props.MWSt, (int)Props.Gruppe);

						if (!groups.ContainsKey(sortkey))
						{
							groups.Add(sortkey, savedIndex1);
							SourcesCount++;

						}
						else if (savedIndex1 >= 0)
						{
							// An item source replaces the placeholder a surcharge source left.
							groups[sortkey] = savedIndex1;
							SourcesCount++;
						}
					}
					// With neither reduction nor surcharges, the reduced breakdown reports zero
					// sources.
					if (TakeFromTotal && Key == ArtikelRedProz) dict.Add(CountTag, 0);
					else dict.Add(CountTag, SourcesCount);

					// Negative placeholders are skipped here. Surcharge sources add onto the slot
					// at their item key's position, and all other sources write the slot at their
					// own position.
					for (int i = 0; i < groups.Count; i++)
					{
						int value = groups.Values[i];
						if (value >= 0)
						{
							CalcGroupProperties Props = PropsOfSources[value];
							CalculationType groupFunction = Props.CalcType;
							if (groupFunction == CalculationType.ZuschlagAbzugVorRB
								&& !string.Equals(Key, ZuAbTotal))
							{
								// The item key's position in the sorted list decides which slot
								// receives the surcharge amounts.
								int sort = groups.IndexOfKey(new SortableArrayKey((int)CalculationType.AktuellerPosten, Props.MWSt, (int)Props.Gruppe));
								sb.Length = Length;
								string sPre = sb.Append(sort).Append(".Brutto").ToString();

								VorgangGroupResults v = Sources[value];

								if (dict.ContainsKey(sPre))
								{
									dict[sPre] = (decimal)dict[sPre] + v.BruttoSum;
									sb.Length = Length;
									sPre = sb.Append(sort).Append(".Netto").ToString();
									dict[sPre] = (decimal)dict[sPre] + v.NettoSum;
									sb.Length = Length;
									sPre = sb.Append(sort).Append(".MWSt").ToString();
									dict[sPre] = (decimal)dict[sPre] + v.MWStSum;
								}
								else
								{
									// Without an existing slot, the surcharge source creates it
									// and supplies group and rate itself.
									dict[sPre] = v.BruttoSum;
									sb.Length = Length;
									sPre = sb.Append(sort).Append(".Netto").ToString();
									dict[sPre] = v.NettoSum;
									sb.Length = Length;
									sPre = sb.Append(sort).Append(".MWSt").ToString();
									dict[sPre] = v.MWStSum;
									sb.Length = Length;
									dict.Add(sb.Append(sort).Append(".Gruppe").ToString(), Props.Gruppe);
									sb.Length = Length;
									dict.Add(sb.Append(sort).Append(".MWStTyp").ToString(), Props.MWSt);
								}
							}
							else
							{
								sb.Length = Length;
								dict.Add(sb.Append(i).Append(".Gruppe").ToString(), Props.Gruppe);
								sb.Length = Length;
								dict.Add(sb.Append(i).Append(".MWStTyp").ToString(), Props.MWSt);
								VorgangGroupResults v = Sources[value];
								sb.Length = Length;
								dict.Add(sb.Append(i).Append(".Brutto").ToString(), v.BruttoSum);
								sb.Length = Length;
								dict.Add(sb.Append(i).Append(".Netto").ToString(), v.NettoSum);
								sb.Length = Length;
								dict.Add(sb.Append(i).Append(".MWSt").ToString(), v.MWStSum);
							}
						}
					}
					//Daten in diesem Dictionary nicht innerhalb der Schleife mit dem Ergebnis öffnen! Das kann zu doppelter Zeilenhaltung führen!
					if (IsEqual)
					{
						// Fills the cash book sums from the main key only. Placeholders book their
						// surcharge source under the item key's rate and group, and other entries
						// except reference sources are booked as they are.
						for (int i = 0; i < groups.Count; i++)
						{
							int value = groups.Values[i];
							if (value < 0)
							{
								value = -(value + 1);
								CalcGroupProperties Props = PropsOfSources[value];
								Props = new CalcGroupProperties(Props.Gruppe, Props.MWSt, CalculationType.AktuellerPosten);
								VorgangGroupResults v = Sources[value];
								Dictionary<string, decimal> FallsBackSrc;
								if (!_Kassenresults.TryGetValue(Props.MWSt, out FallsBackSrc))
								{
									FallsBackSrc = new Dictionary<string, decimal>();
									_Kassenresults.Add(Props.MWSt, FallsBackSrc);
								}

								decimal Decimal = 0;
								string SKey = Props.Gruppe == DataTableTyping.TBerechnungsGruppe_FixedChoice.ID.Neutral ? string.Empty : Props.Gruppe.ToString();
								FallsBackSrc.TryGetValue(SKey, out Decimal);
								FallsBackSrc[SKey] = Decimal + v.BruttoSum;
							}
							else
							{
								CalcGroupProperties Props = PropsOfSources[value];
								if (Props.CalcType == CalculationType.ReferenzAufAbschlagszahlung) continue;
								VorgangGroupResults v = Sources[value];
								Dictionary<string, decimal> FallsBackSrc;
								if (!_Kassenresults.TryGetValue(Props.MWSt, out FallsBackSrc))
								{
									FallsBackSrc = new Dictionary<string, decimal>();
									_Kassenresults.Add(Props.MWSt, FallsBackSrc);
								}

								decimal Decimal = 0;
								string SKey = Props.Gruppe == DataTableTyping.TBerechnungsGruppe_FixedChoice.ID.Neutral ? string.Empty : Props.Gruppe.ToString();
								FallsBackSrc.TryGetValue(SKey, out Decimal);
								FallsBackSrc[SKey] = Decimal + v.BruttoSum;
							}

						}
					}

					// Pads from the number of filled sources up to nine slots with an empty group,
					// rate −1 and zeros.
					for (int i = SourcesCount; i < 9; i++ )
					{
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Gruppe").ToString(), string.Empty);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".MWStTyp").ToString(), -1);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Brutto").ToString(), 0);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Netto").ToString(), 0);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".MWSt").ToString(), 0);
					}
				}
				else
				{
					//fill zeros
					dict.Add(sb.Append("Summe.Brutto").ToString(), 0);
					sb.Length = Length;
					dict.Add(sb.Append("Summe.Netto").ToString(), 0);
					sb.Length = Length;
					dict.Add(sb.Append("Summe.MWSt").ToString(), 0);
					sb.Length = Length;
					sb.Append("Quellen.");
					Length = sb.Length;
					dict.Add(sb.Append("Anzahl").ToString(), 0);

					// A key without a total still receives zero sums and nine empty slots.
					for (int i = 0; i < 9; i++)
					{
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Gruppe").ToString(), string.Empty);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".MWStTyp").ToString(), -1);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Brutto").ToString(), 0);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".Netto").ToString(), 0);
						sb.Length = Length;
						dict.Add(sb.Append(i).Append(".MWSt").ToString(), 0);
					}
				}
			}
			// Both results are replaced together, so the two getters always reflect the same run.
			_ResultDictionary = dict;
			_KassenbuchResultSources = _Kassenresults;
			return Error3264;
		}

		private static int GetMaxSourcesCount(List<CalcGroupProperties> PropsOfSources, string Key)
		{
			// Fewer than nine sources, or the plain item total, allow the full nine slots.
			if (PropsOfSources.Count < MAXSOURCES || string.Equals(ArtikelCalculationManager.ArtikelTotal, Key)) return MAXSOURCES;
			// Otherwise sources are counted until nine non-item sources have been seen. For
			// example, twelve sources alternating item and surcharge hold only six surcharges, so
			// all twelve are kept.
			int Sum = 0;
			int i = 0;
			while(i < MAXSOURCES && Sum < PropsOfSources.Count)
			{
				if (PropsOfSources[Sum].CalcType != CalculationType.AktuellerPosten)
					i++;
				Sum++;
			}
			return Sum;
		}
	}
}
