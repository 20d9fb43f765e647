/*
 * Simulates a USB-attached radio that, once opened, sends a fixed heartbeat frame and a status
 * frame built from shared settings at set intervals. Every instance registers itself in a static
 * list, so the static start and stop helpers can drive all ports together. Each periodic sender is
 * tied to its own CancellationTokenSource, and a cancelled source means "not running". That is why
 * the constructor creates both sources already cancelled, and why the start methods launch a loop
 * only after finding the current source cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Galrivan.Mobile.Radio.SRead;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class FakeUSBSerialPort : FakeSerialPort
    {
        /// <summary>
        /// One settings object is shared by every port through the static MC3 property. The period
        /// values are read again on each pass of a loop, so a change takes effect from the next
        /// wait.
        /// </summary>
        public class MC3Settings
        {
            public uint HeartbeatPeriod
            {
                get;
                set;
            } = 1000;
            public uint StatusPeriod
            {
                get;
                set;
            } = 10000;
            /// <summary>
            /// Setting bit 0x01 here can only clear WakeupTxIsOn and never sets it. Writing 0x03
            /// turns it off, while writing 0x02 leaves it as it was.
            /// </summary>
            public byte CommErr
            {
                get
                {
                    return _commErr;
                }
                set
                {
                    // If we're notifying of a fault, then we're no longer broadcasting
                    if ((value & 0x01) == 0x01)
                    {
                        WakeupTxIsOn = false;
                    }
                    _commErr = value;
                }                
            }
            private byte _commErr;
            public byte RcvrSts
            {
                get;
                set;
            } 
            /// <summary>
            /// Bit 0x02 alone decides WakeupTxIsOn: 0x02 or 0x03 turns it on, and 0x00 or 0x01
            /// turns it off. When both Flags and CommErr are written, the state left by the last
            /// setter to run is the one that stays.
            /// </summary>
            public byte Flags
            {
                get
                {
                    return _flags;
                }
                set
                {
                    // If we're notifying of no Wake-Up Tx, then we're no longer broadcasting
                    if ((value & 0x02) == 0x00)
                    {
                        WakeupTxIsOn = false;
                    }
                    else
                    {
                        WakeupTxIsOn = true;
                    }

                    _flags = value;
                }
            }
            private byte _flags;
            public byte PowerBoardVolts
            {
                get;
                set;
            } = 90;
            public byte PowerBoardTemp
            {
                get;
                set;
            } = 50;
            public byte TxTemp
            {
                get;
                set;
            }
            /// <summary>
            /// Builds an 11-byte frame: 0xc0, the fixed bytes 0x68, 0x07 and 0x09, the six setting
            /// bytes from CommErr to TxTemp in declaration order, and a closing 0xc0. A new list is
            /// built on each call, so the frame reflects the settings at that moment.
            /// </summary>
            public List<byte> ToStatusMsg()
            {
                return new List<byte>()
                {
                    0xc0,
                    0x68,
                    (byte)0x07,
                    (byte)0x09,
                    CommErr,
                    RcvrSts,
                    Flags,
                    PowerBoardVolts,
                    PowerBoardTemp,
                    TxTemp,        
                    0xc0
                };
            }
        }
        public static MC3Settings MC3
        {
            get;
            set;
        } = new MC3Settings();

        /// <summary>
        /// Constructors add to this registry and the finalizer removes from it. The static Start
        /// and Stop helpers act on every port listed, whether it is open or not.
        /// </summary>
        private static List<FakeUSBSerialPort> Instances
        {
            get;
            set;
        } = new List<FakeUSBSerialPort>();

        public FakeUSBSerialPort()
        {
            Instances.Add(this);
            // Because the sources begin cancelled, the first StartHeartbeatThread and
            // StartStatusThread calls made from Open pass their guard and launch a loop.
            HeartbeatCancellationSource = new CancellationTokenSource();
            HeartbeatCancellationSource.Cancel();

            StatusCancellationSource = new CancellationTokenSource();
            StatusCancellationSource.Cancel();
        }

        public FakeUSBSerialPort(RadioType radioType) : this()
        {
            RadioType = radioType;
        }

        ~FakeUSBSerialPort()
        {
            Instances.Remove(this);
        }

        private void SendStatus()
        {
            SendData(MC3.ToStatusMsg());
        }

        /// <summary>
        /// Sends one status frame at once, then waits StatusPeriod milliseconds before each further
        /// frame. The continuation shares the token, so a cancel during the wait skips the send.
        /// The await then throws OperationCanceledException, which is swallowed, and the loop
        /// condition ends the loop. This loop reads the StatusCancellationSource field again on
        /// each pass.
        /// </summary>
        private async void StartStatusThreadAsync()
        {
            SendStatus();

            while (!StatusCancellationSource.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay((int)MC3.StatusPeriod, StatusCancellationSource.Token).ContinueWith((x, state) => {
                        SendStatus();
                    }, null, StatusCancellationSource.Token);
                }
                catch (OperationCanceledException oce)
                {
                }
            }
        }

        /// <summary>
        /// The new source must be stored before the loop starts, because the loop reads that field.
        /// If a loop is already running, this call does nothing.
        /// </summary>
        private void StartStatusThread()
        {
            if (StatusCancellationSource.IsCancellationRequested == true)
            {
                StatusCancellationSource = new CancellationTokenSource();
                StartStatusThreadAsync();
            }
        }

        private void StopStatusThread()
        {
            if (!StatusCancellationSource.IsCancellationRequested)
            {
                StatusCancellationSource.Cancel();
            }
        }

        public static void StartAllStatuses()
        {
            foreach (var instance in Instances)
            {
                instance.StartStatusThread();
            }
        }

        public static void StopAllStatuses()
        {
            foreach (var instance in Instances)
            {
                instance.StopStatusThread();
            }
        }

        private CancellationTokenSource HeartbeatCancellationSource;
        private CancellationTokenSource StatusCancellationSource;

        private void SendHeartBeat()
        {
            SendData(new List<byte>() { 0xc0, 0x68, 0x01, 0x88, 0xc0 });
        }

        private async void StartHeartbeatThreadAsync()
        {
            // The loop keeps the source it was started with. Cancelling that source stops this
            // loop even after StartHeartbeatThread has stored a new source for a later loop.
            var source = HeartbeatCancellationSource;
            SendHeartBeat();

            while (!source.IsCancellationRequested)
            {
                try
                {
                    // With HeartbeatPeriod 1000, one heartbeat goes out at the start and then one
                    // roughly every second until the source is cancelled.
                    await Task.Delay((int)MC3.HeartbeatPeriod, source.Token).ContinueWith((x,state) => {
                        SendHeartBeat();
                    }, null, source.Token);
                }
                catch (OperationCanceledException oce)
                {
                }
            }
        }

        private void StartHeartbeatThread()
        {
            if (HeartbeatCancellationSource.IsCancellationRequested == true)
            {
                HeartbeatCancellationSource = new CancellationTokenSource();
                StartHeartbeatThreadAsync();
            }
        }
        
        private void StopHeartbeatThread()
        {
            if (!HeartbeatCancellationSource.IsCancellationRequested)
            {
                HeartbeatCancellationSource.Cancel();
            }
        }
        
        public static void StartAllHeartbeats()
        {
            foreach(var instance in Instances)
            {
                instance.StartHeartbeatThread();
            }
        }
        
        public static void StopAllHeartbeats()
        {
            foreach (var instance in Instances)
            {
                instance.StopHeartbeatThread();
            }
        }

        /// <summary>
        /// A period of 0 means that sender is not started on open. This also keeps Task.Delay(0)
        /// from making the loop spin.
        /// </summary>
        public override void Open()
        {
            base.Open();
            if (MC3.HeartbeatPeriod > 0)
            {
                StartHeartbeatThread();
            }
            if (MC3.StatusPeriod > 0)
            {
                StartStatusThread();
            }
        }

        public override void Close()
        {
            StopHeartbeatThread();
            base.Close();
        }
    }
}
