/*
 * Hosts a remotable service that creates a fresh COM agent on every call, passes the task ID and
 * data to it by a numeric method code, and returns the agent's reply string, or the innermost
 * exception message if the call fails. A serializable, read-only pair of task ID and data
 * implements ILogicalThreadAffinative, so remoting lets it flow in the call context.
 */
using System;
using System.Runtime.InteropServices;
using remoting.wwAgentLib;

namespace RemotingService
{
	public class ServiceClass : ContextBoundObject
	{
        public ServiceClass()
		{
		}
        public Int32 GetServiceCode()
        {
            return GetHashCode();
        }

        [STAThread] 
        public string invokeAgent(short method, ref string taskID, ref object taskData)
        {
            cAgent objAgent = null;
            // Stays "S_OK" unless the agent or an exception replaces it.
            string retMessage = "S_OK";
            try
            {
                objAgent = new cAgentClass();
                if (objAgent != null)
                {
                    switch (method)
                    {
                        // Code 100 takes the UI path without passing the code on; any other value
                        // goes to ExecuteSync with the code included.
                        case 100:
                            retMessage = objAgent.ExecuteSyncUI(taskID, ref taskData);
                            break;
                        default:
                            retMessage = objAgent.ExecuteSync(method, taskID, ref taskData);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures come back as a message rather than an exception, so callers must
                // inspect the returned string.
                retMessage = ex.GetBaseException().Message;
            }
            finally
            {
                // Releasing in finally frees the agent even when a call throws; the IsComObject
                // check skips managed implementations.
                if (objAgent != null && System.Runtime.InteropServices.Marshal.IsComObject(objAgent))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objAgent);
                }
                objAgent = null;
            }

            return retMessage;
        }
    }
	//Used to convey some request data from the remote server to the server

    [Serializable()]
        public class CallContextObject : System.Runtime.Remoting.Messaging.ILogicalThreadAffinative
    {
        /// <summary>
        /// Both values are fixed here; the properties expose no setters.
        /// </summary>
        public CallContextObject(string strTaskID, object objData)
        {
            taskID = strTaskID;
            data = objData;
        }
        public string TaskID
        {
            get
            {
                return taskID;
            }
        }

        public object Data
        {
            get
            {
                return data;
            }
        }
        private object data;
        private string taskID;
    }
}
