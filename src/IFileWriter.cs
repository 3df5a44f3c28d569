/*
 * Declares writing one object at a time, then closing the target.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IFileWriter
	{
		void Write(object obj);			
		void Close();
	}
}
