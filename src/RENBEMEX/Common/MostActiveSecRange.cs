/*
 * Four ranking measures: price percentage, volume, value and LTP.
 */
namespace RENBEMEX.Common
{
    public enum MostActiveSecRange
    {
        PricePercentage,
        Volume,
        Value,
        LTP
    }
}
