namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Signature for notification events.
	/// </summary>
	public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);
}
