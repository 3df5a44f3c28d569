/*
 * Declares parsing and formatting of untyped messages, plus reading a short code from raw bytes.
 */
namespace RENBEMEX.OMS.IOCP
{	
	public interface IParser
	{
		object Parse(object obj);
		object Format(object obj);
		short GetCode(byte[] data);
	}
}
