/*
 * Declares an equality check between two item key comparer instances.
 */
namespace RENBEMEX.OMS.Common
{
	public interface ItemKeyComparer
	{
		bool Equals( ItemKeyComparer comparer);
	}
}
