using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// How a filter is applied to a DataTable: alone, or combined with the current result.
	/// </summary>
	[Flags]
	[Serializable]
	public enum DataTableFilterMode
	{
		Actual = 0,
		LogicOr = 1,
		LogicAnd = 2,
		LogicXor = LogicOr | LogicAnd,
		InvertFilter = 4,
		InvertOldResult = 8,
	}

	/// <summary>
	/// A filter rendered for its target: the text, the parameters and the sub-select infos
	/// (helper columns of detail tables an expression needs).
	/// </summary>
	[Serializable]
	public sealed class RenderResult
	{
		public string RenderedString = string.Empty;
		public object[] Parameters = new object[0];
		public object[] SubSelectInfos = new object[0];
	}

	/// <summary>
	/// Named filters as condition trees.
	/// </summary>
	public interface IFilterObjectTreeAccess
	{
		SqlConditionObject this[string FilterName] { get; set; }

		KeyValuePair<string, SqlConditionObject>[] GetAvailableFilters();
	}

	/// <summary>
	/// Named filters rendered for the target <typeparamref name="T"/>.
	/// </summary>
	public interface IFilterRenderer<T> where T : RenderingAttribute
	{
		RenderResult this[string FilterName] { get; }

		KeyValuePair<string, RenderResult>[] GetAvailableFilters();
	}

	/// <summary>
	/// A filter service for the rendering target <typeparamref name="T"/>.
	/// </summary>
	public interface IFilterService<T> where T : RenderingAttribute
	{
		string[] GetAvailableFilterNames();

		IFilterObjectTreeAccess Objects { get; }

		IFilterRenderer<T> Renderer { get; }
	}

	/// <summary>
	/// The filter service of the data base manager: named filters of a data set, rendered as SQL.
	/// </summary>
	public interface IFilterService : IFilterService<WHERE_RenderingAttribute>, IFilterObjectTreeAccess, IFilterRenderer<WHERE_RenderingAttribute>
	{
		string DataSetURI { get; }
	}

	/// <summary>
	/// The filter of a loaded DataTable: named filters rendered as DataColumn expression into a
	/// boolean filter column, and the filter editor window.
	/// </summary>
	public interface IFilterService_DataTable : IFilterService<EXPRESSION_RenderingAttribute>, IFilterObjectTreeAccess,
		IFilterRenderer<EXPRESSION_RenderingAttribute>, IModelessDialogUIHandling, IPluginStateHandling, IMementoOwner, IDisposable
	{
		DataTable TableToFilter { get; }

		DataColumn FilterColumn { get; }

		string SelectedFilter { get; }

		DataTableFilterMode StandardFilterMode { get; set; }

		IModelessDialogUIHandling FilterEditor { get; }

		event EventHandler GUIRefreshNeeded;

		void ApplyFilter(string FilterName);

		void ApplyFilter(string FilterName, DataTableFilterMode Mode);

		void SetFilterEditorGUI(string CreationID, params object[] ExtraParameter);
	}

	/// <summary>
	/// Thrown when a filter cannot be applied because a value it needs is missing or wrong; the
	/// filter service passes it on instead of falling back.
	/// </summary>
	[Serializable]
	public class FilterObjectParameterException : Exception
	{
		public FilterObjectParameterException(string Message)
			: base(Message)
		{
		}

		public FilterObjectParameterException(string Message, Exception InnerException)
			: base(Message, InnerException)
		{
		}

		protected FilterObjectParameterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
