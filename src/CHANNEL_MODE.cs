/*
 * Two channel modes, stored as the values 1 and 2.
 */
namespace RENBEMEX.OMS.Common
{
    public enum CHANNEL_MODE
    {
        XPRESS = 1,
        RECOVERABLE = 2
    }
}
