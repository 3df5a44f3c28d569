/*
 * Defines short-backed performance categories: technical as 0, business as 1.
 */
namespace RENBEMEX.OMS.Common
{
	public enum PerformanceCategoryType:short 
	{
		TECHNICAL = 0,
		BUSINESS = 1
	};
}
