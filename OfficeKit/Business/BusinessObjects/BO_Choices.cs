/*
 * A business object type with no members beyond a parameterless constructor; everything else comes
 * from BusinessClassBase, and ToString always returns an empty string.
 */
using System;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Business.BusinessObjects {
	[Serializable]
	public class BO_Choices : BusinessClassBase, IFastSerializeAsNull {
	        #region Construction
		public BO_Choices()
			: base() {
		}
	        #endregion
		#region ToString
		public override string ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			return sb.ToString();
		}
		#endregion
	}
}
