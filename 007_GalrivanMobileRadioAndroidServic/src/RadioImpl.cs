/*
 * Adapts an SReadRadio to the IRadioStub command interface. Each command method wraps its radio
 * call in CommandResultImpl.RunCommand and returns the ICommandResult that builds. StartRead
 * registers this same object as the radio's data provider, so incoming packets come back through
 * PacketReceived and are wrapped in PacketImpl before reaching the callbacks.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.AndroidService
{
    class RadioImpl : IRadioStub, ISReadRadioDataProvider
    {
        SReadRadio radio;
        IRadioCallbacks callbacks;

        public RadioImpl(SReadRadio radio, IRadioCallbacks callbacks)
        {
            this.radio = radio;
            this.callbacks = callbacks;
        }

        public override ICommandResult Connect(string commPortId)
        {
            return CommandResultImpl.RunCommand(() =>
            {
                radio.Connect(commPortId);
            });
        }

        public override ICommandResult Disconnect()
        {
            return CommandResultImpl.RunCommand(() =>
            {
                radio.Disconnect();
            });
        }

        public override ICommandResult StartRead()
        {
            return CommandResultImpl.RunCommand(() =>
            {
                // Passing this makes PacketReceived the sink for packets that arrive while reading
                // runs.
                radio.StartRead(this, SReadRadio.SRRadioMode.Normal);
            });
        }

        public override ICommandResult StopRead()
        {
            return CommandResultImpl.RunCommand(() =>
            {
                radio.StopRead();
            });
        }

        /// <summary>
        /// Each packet is wrapped in PacketImpl before it is forwarded, so callbacks never receive
        /// the raw SReadPacket.
        /// </summary>
        public void PacketReceived(SReadPacket packet)
        {
            callbacks.OnPacketReceived(new PacketImpl(packet));
        }

        /// <summary>
        /// The casts narrow the ints. For example, a seqNum of 257 keeps only its low byte and
        /// becomes 1, and a negative endpointId wraps to a large uint.
        /// </summary>
        public override ICommandResult AddTwoWayCommand(int endpointId, int endpointType, string command, int seqNum, bool setTimeInEndpoint)
        {
            return CommandResultImpl.RunCommand(() =>
            {
                TwoWayCmdListRec twoWayCommand = null;
                // The 24-hourly request takes the last top of the hour in UTC (not a later time, not between hours).
                DateTime now = DateTime.UtcNow;
                // Drops minutes and seconds, so 14:37:12 UTC becomes 14:00:00 UTC.
                DateTime twoWayRequestTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc);

                // Matching ignores case. A name that matches neither case leaves twoWayCommand
                // null.
                switch (command.ToUpperInvariant())
                {
                    case "TWENTYFOURHOURLY":
                        twoWayCommand = new TwentyFourHourlyRequest((uint)endpointId, (EndpointType)endpointType, (byte)seqNum, twoWayRequestTime, setTimeInEndpoint);
                        break;
                    case "CB2READMETERDATA":
                        twoWayCommand = new CB2ReadMeterDataRequest((uint)endpointId, (EndpointType)endpointType, (byte)seqNum, setTimeInEndpoint, CB2ReadMeterDataSubCommand.RegisterData, 0);
                        break;
                }

                if (twoWayCommand != null)
                {
                    radio.TwoWayCmdListAddRec(twoWayCommand);
                }
                else
                {
                    // Unknown command names end here, inside the RunCommand delegate.
                    throw new InvalidOperationException("Invalid Command " + command);
                }
            });
        }

        public override ICommandResult InternalTest(int testType, byte[] data)
        {
            return CommandResultImpl.RunCommand(() =>
           {
               // Only testType 1 does anything: its raw bytes take the same path as a received
               // packet. Any other value runs an empty command.
               if (testType == 1)
               {
                   SReadPacket packet = new SReadPacket(data);
                   callbacks.OnPacketReceived(new PacketImpl(packet));
               }
           });
        }
    }
}
