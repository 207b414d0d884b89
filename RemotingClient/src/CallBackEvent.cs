namespace RemotingClient
{
	using System;
	using System.Runtime.InteropServices;

	#region Define client event CallBackEvent

	// This COM visible interface *defines* the PROTOTYPE(s) of the client event(s) that our CLIENT will offer to the server
	// This CLIENT implementation of your server remoting interface is effectively the INVERSE of that defined server side.
	// It does allow for the registration of a .NET client as a COM CALLBACK object.  This reversal of polarity complicates
	// the the development of a .NET client that exposes itself via DCOM interop as a .NET client to NON-.NET server objects.
	//
	// Define event CallBackEvent
	[Guid( "BD844CDE-B4D5-4DDB-9CBF-A10C0AE95DFF" ),
	System.Runtime.InteropServices.InterfaceTypeAttribute( ComInterfaceType.InterfaceIsIDispatch )]
	public interface CallBackEvent 
	{
		// Define others events here if needed.
		void ComEventHandler( string TaskID,object Data );  // Must be allowed for COM clients!
		/// <summary>
		/// This member takes .NET-style sender and args, unlike ComEventHandler above. Without
		/// DispId attributes, exported dispatch IDs follow member order, so add new events after
		/// this one.
		/// </summary>
		void NetEventHandler( object source, CallBackEventArgs arg);
	}
	#endregion
}
