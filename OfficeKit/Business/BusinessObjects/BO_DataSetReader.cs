namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
	/// <summary>
    /// A small Wrapper-Class for BusinessClassBase to store the Values of an DataSet
    /// </summary>
    public class BO_DataSetReader:OfficeKit.Business.BusinessObjects.BusinessClassBase
    {
        #region IBusinessTypeDescriptor Members
        /// <summary>
        /// Moves to the Next Row within the Set - returns false if non found
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            // When there is no further row, no property is notified and false is returned.
            if (this.SetRowIndex(GetRowIndex() + 1))
            {
                var TD = ((Business.TypeDescription.IBusinessTypeDescriptor)this).GetProperties();
                foreach (var PA in TD)
                {
                    // Properties with a negative SortIndex are skipped. The others raise their
                    // after-set notification for the new row.
                    if (((Business.TypeDescription.AccessObjects.IBusinessPropertyAccessInternal)PA).SortIndex >= 0)
                        this.OnAfterPropertySet(((Business.TypeDescription.AccessObjects.IBusinessPropertyAccessInternal)PA).SortIndex);

                }
                // Details are refreshed after all property notifications, so they see the values
                // of the new row.
                RefreshDetails();
                return true;
            }
            else
            {
                return false;
            }
        }
	    #endregion
    }
}
