namespace IxvoTia.OfficeKit.Shared
{
	/// <summary>
	/// This interface allows to suppress Paint operations for a Window 
	/// until the window gets the focus again.
	/// </summary>
	public interface ISuppressUnFocusRendering
	{
		/// <summary>
		/// Calls are expected to be paired with the matching Resume or Allow method.
		/// </summary>
		void SuspendUnfocusRendering();

		/// <summary>
		/// This overload takes the owner window whose loss of focus triggers suppression.
		/// </summary>
		void SuspendUnfocusRendering(System.Windows.Forms.IWin32Window HWndOwner);

		void ResumeUnfocusRendering();


		void SupressClicks();
		void SupressClicks(System.Windows.Forms.IWin32Window HWndOwner);
		void AllowClicks();


		void SupressKeys();
		void SupressKeys(System.Windows.Forms.IWin32Window HWndOwner);
		void AllowKeys();
	
	}
}
