/*
 * Runs one round trip against the remoting service from the command line. It registers a callback
 * channel for the chosen protocol, connects a proxy and makes a synchronous call, printing the
 * returned data. It then attaches both event handlers, reconnects and makes an asynchronous call
 * whose result comes back through those handlers.
 */
namespace RemotingClient.Example
{
    using System;

    // Calls the service as a host does: Example <protocol> <host> <port> <method> <taskID> <data>
    public class Program
    {
        public static int Main( string[] args )
        {
            if( args.Length < 6 )
            {
                Console.WriteLine( "Usage: Example <tcp|http> <host> <port> <method> <taskID> <data>" );
                // Exit code 2 marks a usage error; arguments past the sixth are ignored.
                return 2;
            }
            short  method = short.Parse( args[3] );
            string taskID = args[4];
            object data   = args[5];

            RemotingDelegates client = new RemotingDelegates();
            Console.WriteLine( "RegisterCallBackChannel: {0}", client.RegisterCallBackChannel( args[0] ) );
            Console.WriteLine( "GetTransparentProxy: {0}", client.GetTransparentProxy( args[1], args[0], args[2], true ) );
            Console.WriteLine( "ExecuteSync: {0}", client.ExecuteSync( method, taskID, ref data ) );
            Console.WriteLine( "Data: {0}", data );

            client.ComEventHandler += delegate( string id, object result )
                { Console.WriteLine( "ComEventHandler: {0} {1}", id, result ); };
            client.NetEventHandler += delegate( object source, CallBackEventArgs arg )
                { Console.WriteLine( "NetEventHandler: {0} {1}", arg.TaskID, arg.Data ); };
            Console.WriteLine( "GetTransparentProxy: {0}", client.GetTransparentProxy( args[1], args[0], args[2], true ) );
            // Passes the original argument rather than data, which ExecuteSync took by ref and may
            // have replaced.
            Console.WriteLine( "ExecuteAsync: {0}", client.ExecuteAsync( method, taskID, args[5] ) );
            // Waits up to 20 seconds for the callback, but the wait's result is ignored, so the
            // program returns 0 even on timeout.
            RemotingDelegates.e.WaitOne( 20000, false );
            return 0;
        }
    }
}
