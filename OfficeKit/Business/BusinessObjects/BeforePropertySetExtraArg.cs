using System;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
	/// <summary>
	/// Beschreibt die Informationen, die im Business-objekt an die registrierten Eventhandler übergeben werden,
	/// wenn vor der Änderung einer Eigenschaft überprüft werden soll, ob diese auch mit dem übergebenen Wert
	/// erlaubt wird.
	/// </summary>
	/// <remarks>
	/// Neben dem anzusetzenden Wert wird auch immer der aktuelle(alte) Wert mit übergeben. Dies hat den daraus folgenden Vorteil,
	/// dass nur die Eigenschaft angesprochen werden muss und nicht das Objekt, in dem sich sich die Eigenschaft befindet (aktuell steht nämlich nur das
	/// Eventsargument [dieses Objekt].[angesprochene Eigenschaft] zur Verfügung) => Designunabhängigkeit
	/// </remarks>
	public sealed class BeforePropertySetExtraArg : System.EventArgs
	{
		/// <summary>
		/// The current value is read-only, while newValue is a public field that handlers can
		/// replace before the write goes ahead.
		/// </summary>
		private object _actualValue;
		public object newValue;

		public BeforePropertySetExtraArg(object actualValue, object newValue)
		{
			this._actualValue = actualValue;
			this.newValue = newValue;
		}

		public object actualValue
		{
			get
			{
				return this._actualValue;
			}
		}
	}
}
