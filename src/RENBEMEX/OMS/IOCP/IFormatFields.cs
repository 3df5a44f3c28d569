/*
 * Declares one untyped Format call taking a source and a destination object.
 */
namespace RENBEMEX.OMS.IOCP
{
	public interface IFormatFields
	{
		object Format(object source, object dest);
	}
}
