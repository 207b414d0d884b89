namespace RemotingClient
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Channels.Tcp;
    using System.Runtime.Remoting.Channels.Http;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Threading;
    using System.Diagnostics;

    #region Define events

    // DELEGATES used to EXTERNALIZE events from the server object. Clients and the server can communicate by events in the
    // form of callbacks. This delegate type and the ComEventHandler and NetEventHandler attributes are necessary to export
    // managed events over COM interoperation boundaries. Two delegates must be declared: one suitable for the implicit COM
    // event interface (with the sourceInterface attribute on the class), and a different one suitable for CLR events. The
    // delegates must be declared before the class that uses them. When library types are imported into Visual Studio, this
    // situation will result in an error dialog that states "the object exposing the event interface(s) has no public events". This
    // is a bug in Visual Studio, and you should ignore that dialog.
    // Events raised by the server that our client COM wrapper wants to expose to COM clients must be routed through our DCOM
    // interface sink "CallBackEvent."
    public delegate void           ComEventDelegate( string     TaskID,object Data );
    public delegate void           NetEventDelegate( object source, CallBackEventArgs arg);
    #endregion


    // When your client app runs, it will implement InvokeEvent() from the register server object :
    // say 'SomeClass'. to broadcast events that will be accepted by the client app as implemented
    // in RemotingClient
    // ### Driven by the CALLBACK-HANDLER interface attribute :
    // [System.Runtime.InteropServices.InterfaceTypeAttribute( ComInterfaceType.InterfaceIsIDispatch)]
    // ###
    //  In RemotingDelegates - See OurRemoteAsyncCallBack(...) and RegisterCallBackChannel()
    public class CallBackEventArgs : EventArgs
    {
        private string   taskID;
        private object   data;

        public CallBackEventArgs( string  strTaskID,object objData )
        {
            taskID    = strTaskID;
            data      = objData;
        }

        public string TaskID 
        { 
            get             { return taskID; }
        }

        public object Data
        {
            get             { return data; }
        }
    }

    [ComSourceInterfaces( "RemotingClient.CallBackEvent, RemotingClient" )]
    public class RemotingDelegates: ContextBoundObject
    {

        // As with control events defined on the (C#) ActiveX OCX Control:
        // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpguide/html/cpcondefendingagainstchangingevent.asp

        // Defensively implement thread-safe event handling

        // This event type defines where the OCX Control event(s) should be routed through (DLLExport) 
        // Implements thread safety
        #region Publish Events

        public event ComEventDelegate         ComEventHandler;
        public event NetEventDelegate         NetEventHandler;

        #endregion

        #region Define protected methods for event callbacks to use to invoke OCX control events.

        // Raise client event to notify ActiveX OCX control.

        protected void RaiseComEvent( string TaskID, object Data ) 
        {
            // Copy to a temporary variable to be thread-safe. 
            ComEventDelegate handler = ComEventHandler;     // Invoke the event in the OCX Control
            if( handler != null ) 
            {
                    // Invoke within Try/Catch - do NOT allow the OCX to throw on the server inferface - we'll eat the error 
                    // and invoke the event anyway ...
                    try { handler(TaskID, Data); }
                    catch { }
            }
        }

        // Event is defined to send type of event within arguments along with data.
        // Hook up NetEvent to CallBackEvent control through 'NetEventHandler' property.
        protected void RaiseEvent( string TaskID, object Data ) 
        {
            CallBackEventArgs arg = new CallBackEventArgs(TaskID,Data);

            NetEventDelegate  handler = NetEventHandler;     // Copy to a temporary variable to be thread-safe. 
            if( handler != null ) 
            {
                    try { handler(this, arg); }
                    catch( Exception e ) {  WriteToEventLog(e.GetBaseException( ).Message); }
            }
        }

        #endregion

        // The agent delegates that are the heart of the proxy class:


        public   delegate string  
            RemoteAsyncDelegate( short method, ref string taskID, ref object taskData);


        public   delegate string  
            RemoteSyncDelegate (short method, ref string taskID, ref object taskData);


        // references to   objProxy  are linked to the interface
        // defined within the proxy class.
        private RemotingService.ServiceClass    objProxy          = null;
        private string                          m_taskID          = String.Empty;
        private object                          m_taskResult      = null;
        private string                          m_LastError       = String.Empty;

        // Global to the class:
        public static ManualResetEvent   e;    // Define 'ManualResetEvent' object - declare as class member.
        private  EventLog           myEventLog;

        /// <summary>
        /// Default constructor inits the event log monitor
        /// </summary>
        public RemotingDelegates()
        {

            // Save any messages to event log for easier debugging
            if( !EventLog.SourceExists( "AppMonitor" ) ) 
            {
                EventLog.CreateEventSource( "AppMonitor", "Application" );
            }
            myEventLog        = new EventLog();
            myEventLog.Source = "AppMonitor";
            myEventLog.Log    = "Application";
        }

        /// <summary>
        /// Saves a message send to the NT Event Viewer
        /// </summary>
        /// <param name="strMsg"> The message or exception</param>
        private void WriteToEventLog( string strMsg )
        {
            try       { myEventLog.WriteEntry( strMsg, EventLogEntryType.Warning ); } 
            catch     { }
        }

        // ---- The 'OurRemoteAsyncCallBack' method is the entry point for the remote call 
        // ---- from remote objects to GLOBAL client object. This routine invokes events that
        // ---- get sent to client UI. The ActiveX OCX control invokes its events in code 
        // ---- to invoke events that get sent to your client control host.  Thus: 
        // Note: send: RaiseEvent(...) - the host receives: your_host:OCX_event(...); -----

        // remote event handler callback: OurRemoteAsyncCallBack
        // Remote callback for managed clients
        [OneWay]
        public void OurRemoteAsyncCallBack( IAsyncResult  ar )
        {
            try
            {
                    // Process the completions
                    RemotingDelegates.RemoteAsyncDelegate  agent = ( RemotingDelegates.RemoteAsyncDelegate ) ((AsyncResult) ar).AsyncDelegate;
                    string resultCode = agent.EndInvoke( ref m_taskID,ref m_taskResult, ar );
                    // Check return code
                    if( resultCode  == "S_OK" )
                    {
                        RaiseEvent( m_taskID,m_taskResult );
                        RaiseComEvent( m_taskID,m_taskResult );
                    }
            }
            catch( Exception ex )
            {
                m_LastError = ex.GetBaseException( ).Message;
                if( m_LastError.Length > 0 ) WriteToEventLog( m_LastError );
            }
            finally
            {
                // Due to request redirection etc ... We must destroy our remote instance or it "accumulates"
                objProxy = null;
                e.Set( );                // Signals the preceding wait object's event has occurred.
            }
        } // OurRemoteAsyncCallBack(...)

        //##############  End - call-back handler  ################
        //##########################################################


        // Register the call-back channel; and set the SINK ports allowed (or rejected) via firewall. To enable 
        // asynchronous remote call handling in this instance of our proxy ...
        public  bool RegisterCallBackChannel(string channel)
        {
            try
            {
                if(channel.ToUpper() == "TCP")
                {
                    // Specify the port on which this application will listen for raised events... 
                    // (all outgoing 'raised events' are sent to this port)
                    //(allow on router outgoing TCP specify) 
                    ChannelServices.RegisterChannel( new TcpChannel( 0 ) ); // 0 Autoset port no.
                }else if(channel.ToUpper() == "HTTP")
                {
                    // or HTTP
                    ChannelServices.RegisterChannel( new HttpChannel(0)); // 0 Autoset port no.
                } else
                {
                    WriteToEventLog( "Invalid channel specified!  Supported channels: Tcp or Http only." ); 
                    return false;
                }
            }
            catch(Exception e)
            {
                // Ignore repeated channel registration of same URI
                if( (e.GetBaseException().Message.IndexOf( "is already registered" ) < 0 ) ) 
                    WriteToEventLog( string.Format( "Failure to register {0} Channel. ",channel ) + e.GetBaseException().Message );
                return false;
            }
            return true;
        } // RegisterCallBackChannel


        // Get a transparent proxy for all special connection preferences - proxy server, app server ports, soapsuds
        //
        // ipAddress :: The server (serverName or IPAddress)
        // protocol  :: Transport 'http' || tcp' (comm stream type)
        // Port      :: TCP Port to bind
        // validate  :: Validate (true) or not (false); specific valid known object/method signature(s)
        public bool GetTransparentProxy(string ipAddress, string protocol, string port, bool validate)
        {
            try
            {
                objProxy = (RemotingService.ServiceClass)Activator.GetObject(typeof(RemotingService.ServiceClass),
                protocol + "://" + ipAddress + ":" + port + "/ServiceClass.rem");
                if((objProxy == null) ||(!RemotingServices.IsTransparentProxy(objProxy)))
                {
                    throw new System.Exception("Transparent proxy unavailable" );
                }
                // Attempt to touch the server on a 'known' type and signature - a dummy call
                if( validate ) { objProxy.GetServiceCode( ); } // Change this to your own predefined method signature
            }
            catch(Exception ex)
            {
                m_LastError = ex.GetBaseException( ).Message;
                return false;
            }
            return true;
        } // GetTransparentProxy(.)

        // Call the server blocking - the client must wait until a reply is returned to continue 
        public string ExecuteSync(short method, string taskID, ref object taskData)
        {
            string resultCode = String.Empty;
            try
            {
                    // ### Now call the remote method 

                    RemotingDelegates.RemoteAsyncDelegate  agent = new RemoteAsyncDelegate(  objProxy.invokeAgent   );
                    IAsyncResult callResult = agent.BeginInvoke( method, ref taskID,ref taskData, null, null );

                    // Wait for 20 seconds or until signalled
                    callResult.AsyncWaitHandle.WaitOne(20000, false);

                    // ### See if the call completed. ###
                    if (callResult.IsCompleted) resultCode = agent.EndInvoke( ref taskID,ref taskData, callResult );
                    else resultCode = "Timeout expired!";

            }
            catch(Exception e)
            {
                return e.GetBaseException( ).Message;
            }
            finally
            {
                // Due to request redirection etc ... We must destroy our remote instance or it "accumulates"
                objProxy = null;
            }
            return resultCode;
        } // ExecuteSync


        // Here we call the server asynchronously by way of delegate call-a-back
        public string ExecuteAsync(short method, string taskID, object taskData)
        {
            // Create 'ManualResetEvent'object.
            e         = new ManualResetEvent( false );
            m_LastError = String.Empty;    // Report only this call's error
            try
            {
                // Hook up a the acallback method
                // Uses the AsyncCallback class to represent a reference to 
                // the callback after the remote operation has completed
                AsyncCallback cb = new AsyncCallback( OurRemoteAsyncCallBack );  // non-static
                // The delegate object is invoked asynchronously and when
                // the thread has completed, invokes the callback method

                RemotingDelegates.RemoteAsyncDelegate  agent = new RemoteAsyncDelegate(  objProxy.invokeAgent   );
                agent.BeginInvoke( method, ref taskID,ref taskData, cb, null  );
            }
            catch(Exception ex)
            {
                return ex.GetBaseException().Message;
            }

            // There might have been an error calling the remote service (if the server is offline etc...)
            if( m_LastError.Length > 0 ) return m_LastError;

            return "Agent: Asynch mode";
        } // ExecuteAsync

    } // End class RemotingDelegates
}
