/*
 * Contract for a counter exposing one readable, writable 64-bit value.
 */
namespace RENBEMEX.OMS.Common
{
    public interface IAppPerformanceCounter
    {
        long DataValue { get; set; }
    }
}
