/*
 * Defines queue actions, locations, keep-alive states and message priorities; three of the four
 * enums start at 1.
 */
namespace RENBEMEX.OMS.Common
{
	public enum MSMQ_ACTION { CREATE = 1, DELETE, PURGE}
	public enum MSMQ_LOCATION {LOCAL_PUBLIC = 1, LOCAL_PRIVATE,REMOTE_PUBLIC, REMOTE_PRIVATE, UNKNOWN }
	public enum KeepAliveState{Alive, Dead, Unitialized}

	public enum PRIORITY    { HIGH = 1, NORMAL, LOW}
}
