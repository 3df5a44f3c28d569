/*
 * Declares reading records as an object array, then closing the source.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IFileReader
	{
		object[] Read();
		void Close();
	}
}
