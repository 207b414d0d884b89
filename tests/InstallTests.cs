/*
 * Finds the one type in the service assembly marked for installutil, creates it, and checks that
 * its single ServiceInstaller uses the same service name cService sets.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using wwRemotingService;
using Xunit;

public class InstallTests
{
    [Fact]
    public void Installer_InTheServiceExe_InstallsTheServiceByItsName()
    {
        // installutil runs every [RunInstaller(true)] type of the service's own exe
        Type installerType = typeof(cService).Assembly.GetTypes().Single(t =>
            t.GetCustomAttributes(typeof(RunInstallerAttribute), false).Contains(RunInstallerAttribute.Yes));
        Installer installer = (Installer)Activator.CreateInstance(installerType);

        // Single fails the test if the installer holds no ServiceInstaller or more than one.
        ServiceInstaller service = installer.Installers.OfType<ServiceInstaller>().Single();
        Assert.Equal(new cService().ServiceName, service.ServiceName);
    }
}
