using System;
using System.Configuration.Install; 
using System.ComponentModel        ; 
using System.ServiceProcess        ; 

      
  namespace wwRegister
 {
    [RunInstaller(true)]
    public class ProxyServiceInstaller : Installer 
    {
        private ServiceProcessInstaller serviceProcessInstaller; 
        private ServiceInstaller serviceInstaller    ; 

        public ProxyServiceInstaller() 
        { 
          // Instantiate installer for process 


            serviceProcessInstaller = new ServiceProcessInstaller();
          // Instantiate installer for service 


            serviceInstaller = new ServiceInstaller();

            serviceInstaller.DisplayName = "Application Monitor Proxy";

            // Must equal the ServiceName set in cService, or the service control manager cannot
            // match the installed entry to the running service.
            serviceInstaller.ServiceName = "AppMonProxy";
          // Service will have Start Type of Automatic 
            serviceInstaller.StartType = ServiceStartMode.Automatic;
          // Add installer to collection. 


            Installers.Add(serviceInstaller); 
          // Will run under a user account 

            serviceProcessInstaller.Account = ServiceAccount.User;
            Installers.Add(serviceProcessInstaller);
        }
    }

}   
