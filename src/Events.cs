/*
 * Declares the handler type for Notifier's static Notification event.
 */
namespace RENBEMEX.OMS.Common
{
    #region All Delegates

    public delegate void NotificationEventHandler(object source, NotificationEventArgs e);

    #endregion
}
