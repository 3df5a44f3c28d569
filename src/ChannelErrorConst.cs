/*
 * Holds one shared integer error code for channel code to compare against.
 */
namespace RENBEMEX.OMS.Common
{
    public class ChannelErrorConst
    {
        public const int NoDataErrorCode = -2147467259;
    }
}
