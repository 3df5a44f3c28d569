/*
 * Carries an operation's success flag, message, payload object, error code and text.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IOperationResult
	{			
		bool Success {get; set;}
		string Message {get;set;}
		object Obj {get;set;}		
		int ErrorCode{get; set;}
		string ErrorMsg{get; set;}
		
	}
}
