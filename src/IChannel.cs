/*
 * Channel contract joining listener and sender roles, plus a result callback.
 */
using System.Runtime.CompilerServices;

namespace RENBEMEX.OMS.Common
{
	public interface IChannel : IChannelListener, IChannelSender
	{
		TheKey Key {get;}
        int Count { get; }
		void Free();
	}

	public interface IChannelCallBack
	{
        void Process(IChannel sender, IOperationResult iResult);
	}
}
