/*
 * Declares one method that sends UI channel event arguments onward.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IUIChannel
	{
		void Send(UIChannelEventArgs e);
	}
}
