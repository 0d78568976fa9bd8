using System;
using System.Net;
using System.Net.Sockets;
using CollegeServer;
using Phone;
using Xamarin.Essentials;

// The app's state is static (Preferences, Application.Current): the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FenveDex.Tests
{
    /// <summary>Each test: a fresh college server on a free 127.0.0.1 port and the phone pointed at it.</summary>
    public abstract class PhoneSession : IDisposable
    {
        protected readonly string Address;
        protected readonly HeadlessPhone Phone;
        readonly Server server;

        protected PhoneSession()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            server = new Server(Address);
            server.Start();
            Preferences.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Phone = new HeadlessPhone(Address);
        }

        /// <summary>Starts the app and signs in; returns the screen that follows.</summary>
        protected string Login(string password = "amara22")
        {
            Phone.Start();
            Phone.Do("type txtUserName 2022-BCS-014");
            Phone.Do("type txtPassword " + password);
            return Phone.Do("click cmdLogin");
        }

        /// <summary>Carries out each line in turn; returns the last screen.</summary>
        protected string Do(params string[] lines)
        {
            string screen = null;
            foreach (var line in lines)
                screen = Phone.Do(line);
            return screen;
        }

        public void Dispose()
        {
            Phone.Dispose();
            server.Dispose();
        }
    }
}
