namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// ArrayItem interfaces which equals the object.
	/// </summary>
	public interface IArrayItem
	{
		int KeyEquals(object key);
	}
}
