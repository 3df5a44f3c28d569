/*
 * Defines inspection commands and a handler that processes inspection event arguments.
 */
namespace RENBEMEX.OMS.Common
{
	//MUST BE SET TO 0, 1, 2, 3
	public enum INSPECTION
	{
		START   = 0,
		STOP    = 1,
		DISPLAY = 2,
		NONE    = 3
	};


	public interface IInspect
	{
		void Process(InspectEventArgs e);
		
	}
}
