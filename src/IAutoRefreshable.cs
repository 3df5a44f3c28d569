namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Lets a list be refreshed either by a timer or by hand. A RefreshInterval of zero or less
	/// turns the timer off.
	/// </summary>
	public interface IAutoRefreshable
	{
		/// <summary>
		/// Automatically called periodically to refresh the list if the specific implementation
		/// tells to do so. Also, the interface consumer can call this method to update the list manually.
		/// </summary>
		void RefreshList();

		/// <summary>
		/// Set this to refresh the outdated ItemList automatically with the given time interval in seconds.
		/// Zero or negative value means no auto-refresh required. Default is to NOT refresh the list.
		/// </summary>
		int RefreshInterval {get; set;}
	}
}
