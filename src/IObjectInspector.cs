/*
 * Declares one method that inspects any object passed to it.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IObjectInspector
	{
		void Inspect(object o);
	}
}
