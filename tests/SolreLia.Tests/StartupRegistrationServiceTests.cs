using System.Diagnostics;
using Microsoft.Win32;
using SolreLia.Services;
using Xunit;

namespace SolreLia.Tests;

public sealed class StartupRegistrationServiceTests
{
    [Fact]
    public void RegisterWritesTheQuotedPathAndUnregisterRemovesIt()
    {
        var service = new StartupRegistrationService();

        service.Register();

        Assert.True(service.IsRegistered());
        using (var run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", false))
        {
            // The quotes keep a path with spaces read as one program.
            Assert.Equal($"\"{Process.GetCurrentProcess().MainModule!.FileName}\"", run!.GetValue("SolreLia"));
        }

        service.Unregister();
        Assert.False(service.IsRegistered());
        // A second Unregister, with the value already gone, must not throw.
        service.Unregister();
    }
}
