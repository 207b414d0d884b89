// Stand-in for the external COM agent server (the imported type library remoting.wwAgentLib), which is
// not part of this code and cannot run here: there is no COM. It holds only the members that
// RemotingService.ServiceClass calls, and hands back a result computed from what it was given.
namespace remoting.wwAgentLib
{
	public interface cAgent
	{
		string ExecuteSync(short method, string taskID, ref object taskData);
		string ExecuteSyncUI(string taskID, ref object taskData);
	}

	public class cAgentClass : cAgent
	{
		public string ExecuteSync(short method, string taskID, ref object taskData)
		{
			taskData = string.Format("ExecuteSync method {0} task {1}: {2}", method, taskID, taskData);
			return "S_OK";
		}

		public string ExecuteSyncUI(string taskID, ref object taskData)
		{
			taskData = string.Format("ExecuteSyncUI task {0}: {1}", taskID, taskData);
			return "S_OK";
		}
	}
}
