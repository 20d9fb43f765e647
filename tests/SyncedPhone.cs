using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Galrivan.HeadEnd;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// A phone whose app database came from the head-end stand-in: the head-end is started on a
    /// free 127.0.0.1 port with its own folder under the test's folder, and the app's database is
    /// installed from it and synchronised, as user jsmith on device-1.
    /// </summary>
    internal sealed class SyncedPhone
    {
        private string m_Dir;

        public HeadEndServer HeadEnd { get; private set; }
        public SqliteDatabaseManager Database { get; private set; }
        public DataRepository Repository { get; private set; }
        public ServerCommunicationController Controller { get; private set; }
        public ISystemIO SystemIO { get; private set; }

        /// <summary>
        /// Starts the head-end and the app's data layer on <paramref name="settings"/>; the test's
        /// services are registered by <paramref name="register"/> before the new install and sync.
        /// The database is kept where <paramref name="osSettings"/> says (default: the test's folder).
        /// </summary>
        public static async Task<SyncedPhone> StartAsync(string dir, IAppSettings settings, Action<SyncedPhone> register, IOSSettings osSettings = null)
        {
            var phone = new SyncedPhone { m_Dir = dir };
            Directory.CreateDirectory(Path.Combine(dir, "app"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            phone.HeadEnd = new HeadEndServer(port, Path.Combine(AppContext.BaseDirectory, "headend-data.json"), Path.Combine(dir, "server"));
            await phone.HeadEnd.StartAsync();

            settings.ServicesUrlString = "http://127.0.0.1:" + port + "/";
            settings.DeviceId = "device-1";
            settings.UserName = "jsmith";
            osSettings = osSettings ?? new DirOSSettings(Path.Combine(dir, "app"));
            var systemIO = phone.SystemIO = new AndroidSystemIO();
            if (Logger.Default == null)
            {
                var logger = new FileLogger(new DefaultLogFormatter(), new DirOSSettings(Path.GetTempPath()), systemIO, settings);
                logger.Initialize();
                Logger.Initialize(logger);
            }
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());

            phone.Database = new SqliteDatabaseManager(systemIO, osSettings);
            phone.Controller = new ServerCommunicationController(phone.Database, settings, new IMAServerHttpClient(settings), systemIO, osSettings, null, new AuthTokenHelper(new MemorySecureSettings()));
            phone.Repository = new DataRepository(phone.Database, settings);
            register(phone);

            Assert.True(await phone.Controller.InitializeDatabase(true));
            Assert.True((await phone.Controller.SynchronizeDataAsync("device-1", false)).IsOk);
            return phone;
        }

        public async Task DisposeAsync()
        {
            Controller.Dispose();
            Database.Close();
            await HeadEnd.DisposeAsync();
            Directory.Delete(m_Dir, true);
        }
    }
}
