using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Configuration.Install;
using System.ComponentModel  ;


namespace wwRemotingService
{
	public class cService : System.ServiceProcess.ServiceBase
	{
	
		protected System.Timers.Timer timer;
		private System.Diagnostics.EventLog eventLog1;
		private System.ComponentModel.Container components = null;

		public cService()
		{
			// This call is required by the Windows.cs.Design designer.
			InitializeComponent();
			// Create the source, if it does not already exist.
  			if (!EventLog.SourceExists("AppMonitor"))
  			{
  			   // Creating an event source needs administrative rights, so the first run under a
  			   // limited account can fail here.
  			   EventLog.CreateEventSource(
  			      "AppMonitor", "Application");
  			}

			// Source and Log must match the CreateEventSource call above or WriteEntry targets a
			// different log.
			eventLog1.Source = "AppMonitor";
			eventLog1.Log = "Application";
			timer = new System.Timers.Timer();
			timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
			timer.Interval = 90000; //  90 seconds
		}

		private static void Main()
		{
			System.ServiceProcess.ServiceBase[] ServicesToRun;
	
			// More than one user Service may run within the same process. To add
			// another service to this process, add a second service object to the array.
			ServicesToRun = new System.ServiceProcess.ServiceBase[] { new cService() };

			System.ServiceProcess.ServiceBase.Run(ServicesToRun);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.eventLog1 = new System.Diagnostics.EventLog();
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
			// 
			// cService
			// 
			this.ServiceName = "AppMonProxy";
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args)
		{
            // Defaults to wwRemoting.config in the Windows system directory; the first start
            // parameter, when given, replaces this path.
            string configFile = Environment.SystemDirectory + Path.DirectorySeparatorChar + "wwRemoting.config";
            if (args.Length > 0)
            {
                configFile = args[0];
            }

			// Registers the channels and remoted types named in the file, and must run before the
			// entry below so the log never reports a registration that did not happen. A missing
			// or invalid file throws here and the service fails to start.
			RemotingConfiguration.Configure(configFile);

			this.eventLog1.WriteEntry("Application Monitor Proxy have been registered for .Net Remoting",EventLogEntryType.Information);
			this.timer.Enabled = true ;
		}

		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
		}

		protected void OnTimer(object source, System.EventArgs e)
		{
		}

        private bool RegisterProxy() 
        {
            return true;
		}

	}
}
