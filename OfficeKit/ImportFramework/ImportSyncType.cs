namespace IxvoTia.OfficeKit.ImportFramework
{
	/// <summary>
	/// Describes the three possible imports actions.
	/// </summary>
	public enum ImportSyncType
	{
		/// <summary>
		/// Values are bit flags: AddAndSync equals AddUnmatchedData combined with
		/// SynchronizeMatchedData, so tests can check single bits.
		/// </summary>
		None	  = 0,
         
		/// <summary>
		/// Data that was not matched with exisiting data may be inserted.
		/// </summary>
		AddUnmatchedData = 1,
         
		/// <summary>
		/// Data that was matched with exisiting data may be updated.
		/// </summary>
		SynchronizeMatchedData = 2,
         
		/// <summary>
		/// Data that was not matched with exisiting data may be inserted. 
		/// AND 
		/// Data that was matched with exisiting data may be updated.
		/// </summary>
		AddAndSync = 3
	}
}
