/*
 * Channel directions stored as short; 3 is the bitwise OR of 1 and 2.
 */
namespace RENBEMEX.OMS.Common
{
	public enum DIRECTIONAL : short
	{
		CAN_SEND		= 1,
		CAN_RECEIVE		= 2,
		CAN_SEND_RECEIVE= 3
	}
}
