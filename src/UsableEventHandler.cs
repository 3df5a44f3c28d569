/*
 * Declares the event handler signature passing a sender with UsableEventArgs.
 */
namespace RENBEMEX.OMS.Common
{
	public delegate void UsableEventHandler(object sender, UsableEventArgs uae);
}
