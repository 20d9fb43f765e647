// Stand-in for the head-end data server (not part of the project): sessions on the WebSocket at the
// root (the app's services address with the ws scheme), and over HTTP the heartbeat (api/heartbeat) and log
// upload (api/logfile), on 127.0.0.1 only.
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Comms.Utilities;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System.Net;

namespace Galrivan.HeadEnd
{
    public class HeadEndServer : IAsyncDisposable
    {
        private readonly WebApplication m_App;
        private readonly SemaphoreSlim m_OneSessionAtATime = new SemaphoreSlim(1);
        private int m_Waiting;

        public HeadEndStore Store { get; }

        public HeadEndServer(int port, string dataFile, string workingDirectory)
        {
            Store = new HeadEndStore(dataFile, workingDirectory);
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            m_App = builder.Build();
            m_App.UseWebSockets();
            m_App.Map("/", Session);
            m_App.MapPost("/api/heartbeat", (HeartbeatRequest request) =>
            {
                Store.AddHeartbeat(request.DeviceId, request.UserId, request.DoneCount, request.NotDoneCount);
                return new HeartbeatResponse
                {
                    Success = Store.IsUser(request.UserId),
                    UpdateRequired = !string.IsNullOrEmpty(request.ApplicationVersion) && VersionCompare.CompareVersionStrings(request.ApplicationVersion, Store.MinimumAppVersion) < 0
                };
            });
            m_App.MapPost("/api/logfile", (UploadLogFileRequest request) =>
            {
                bool taken = !string.IsNullOrEmpty(request.DeviceId) && !string.IsNullOrEmpty(request.FileName) && request.Data != null;
                if (taken)
                {
                    Store.AddLogFile(request.DeviceId, Path.GetFileName(request.FileName), request.Data);
                }
                return new UploadLogFileResponse { Success = taken };
            });
        }

        public Task StartAsync() => m_App.StartAsync();

        public Task WaitForShutdownAsync() => m_App.WaitForShutdownAsync();

        private async Task Session(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            using (var socket = await context.WebSockets.AcceptWebSocketAsync())
            {
                Interlocked.Increment(ref m_Waiting);
                try
                {
                    await new HeadEndSession(socket, Store, context.RequestAborted).Run(m_OneSessionAtATime, () => Volatile.Read(ref m_Waiting) - 1);
                    await socket.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("session failed: " + e.Message);
                }
                finally
                {
                    Interlocked.Decrement(ref m_Waiting);
                }
            }
        }

        public async ValueTask DisposeAsync()
        {
            await m_App.StopAsync();
            await m_App.DisposeAsync();
            Store.Dispose();
        }
    }
}
