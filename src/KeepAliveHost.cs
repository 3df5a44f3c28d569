/*
 * Keep-alive service that adds nothing to its base class.
 */
namespace RENBEMEX.OMS.Common
{
    public class KeepAliveHost : KeepAliveService
    {
        public KeepAliveHost()
            : base()
        {

        }
    }
}
