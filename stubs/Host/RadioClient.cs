// The radio service's example client (not a stand-in): another app on the phone that binds the radio service
// app (007) through an Intent and uses it only through its binder interfaces. It makes a radio on the simulated
// MC3, connects, queues the two-way commands the service accepts and one it does not know, reads for a while,
// stops and disconnects, printing each command's result and each packet the service's callbacks receive.
using System;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.AndroidService;
using Galrivan.Mobile.Radio.SRead;

namespace PhoneHost
{
    public static class RadioClient
    {
        /// <summary>The simulator's 100W endpoint, which answers a 24-hourly request.</summary>
        const int Endpoint = 3100002;
        const int ReadMillis = 3000;

        public static int Run()
        {
            MainLoop.Attach();
            Phone.Install(Assembly.Load("Galrivan.Mobile.Radio.AndroidService"));
            // The tester's set-up, as adb push would do it: the field app's simulator configuration on the service's
            // SD card folder, where the service looks for it when it starts.
            string simulator = Path.Combine(Application.Context.GetExternalFilesDir(null).AbsolutePath, "Simulator", "ChoiceConnectSimulator.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(simulator));
            using (Stream asset = typeof(Galrivan.Mobile.Field.Droid.MainActivity).Assembly.GetManifestResourceStream("Assets/ChoiceConnectSimulator.xml"))
            using (FileStream file = File.Create(simulator))
            {
                asset.CopyTo(file);
            }

            var connection = new Connection();
            var intent = new Intent().SetClassName("galrivan.mobile.radio.androidservice", "galrivan.mobile.radio.androidservice.service");
            if (!Application.Context.BindService(intent, connection, Bind.AutoCreate))
            {
                Console.WriteLine("the radio service is not installed");
                return 1;
            }
            MainLoop.RunPending();
            IAndroidService service = IAndroidServiceStub.AsInterface(connection.Binder);
            Console.WriteLine(service.GetDriverVersion());

            IRadio radio = service.NewRadio((int)CommunicationType.BlueToothLowEnergy, new Callbacks());
            Print("connect Fake01", radio.Connect("Fake01"));
            Print("queue TWENTYFOURHOURLY for " + Endpoint, radio.AddTwoWayCommand(Endpoint, (int)EndpointType.Endpoint100W, "TWENTYFOURHOURLY", 1, false));
            Print("queue CB2READMETERDATA for " + Endpoint, radio.AddTwoWayCommand(Endpoint, (int)EndpointType.Endpoint100W, "CB2READMETERDATA", 2, false));
            // A mistake the service checks for: a two-way command it does not offer.
            Print("queue FORTYDAILY for " + Endpoint, radio.AddTwoWayCommand(Endpoint, (int)EndpointType.Endpoint100W, "FORTYDAILY", 3, false));
            Print("start read", radio.StartRead());
            MainLoop.RunFor(ReadMillis);
            Print("stop read", radio.StopRead());
            Print("disconnect", radio.Disconnect());
            return 0;
        }

        static void Print(string call, ICommandResult result)
        {
            Console.WriteLine(call + ": " + (result.Success() ? "ok" : "refused: " + result.GetError()));
        }

        class Connection : Java.Lang.Object, IServiceConnection
        {
            public IBinder Binder { get; private set; }
            public void OnServiceConnected(ComponentName name, IBinder service) => Binder = service;
            public void OnServiceDisconnected(ComponentName name) => Binder = null;
        }

        /// <summary>Prints each packet the service hands over: endpoint, packet and endpoint type, the packet's class,
        /// and its reading or what the service could not decode of it.</summary>
        class Callbacks : IRadioCallbacksStub
        {
            public override void OnPacketReceived(IPacket packet)
            {
                string error = packet.GetError();
                Console.WriteLine($"packet {packet.GetEndpointID()} {(PacketType)packet.GetPacketType()} type {packet.GetEndpointType()} {packet.GetPacketClass()}: "
                    + (error.Length == 0 ? "reading " + packet.GetIndex() : error.Replace("\n", "; ")));
            }
        }
    }
}
