/*
 * Reads a serial GPS receiver byte by byte, assembles NMEA sentences and hands each valid one to
 * PacketReceived subscribers on a background task. The port's DataReceived callback runs
 * RxDataProcessor under a lock. There each byte cancels the activity monitor's delay and goes into
 * the sentence processor, and each finished sentence goes onto a concurrent queue that
 * PacketSendTask drains every couple of milliseconds. Connect opens the port, creates the queue
 * and starts the activity monitor. If no byte arrives for 3 seconds while the port should be open,
 * the monitor disconnects and reconnects. Disconnect clears the flags that end the sender loop and
 * the monitor.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    using System;
    using System.Collections.Concurrent;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Galrivan.Mobile.Radio.Diagnostics;
    using Galrivan.Mobile.Radio.SRead.NMEASentences;

    public class GPSRadio : IGPSRadio
    {
        #region Window/PocketPC

        /// <summary>
        /// Driver returned by the platform for the chosen communication type, assigned once in the
        /// constructor; every read, open and close goes through it.
        /// </summary>
        ISerialPort CommPort;
        /// <summary>
        /// Serializes RxDataProcessor so that bytes from overlapping DataReceived callbacks reach
        /// the sentence processor as one ordered stream, and guards the check-and-start of the
        /// sender task.
        /// </summary>
        private object RxDataProcessorLock = new object();

        /// <summary>
        /// Keeps the partial sentence between calls; the reader treats a null or empty result from
        /// ProcessByte as "sentence not finished yet".
        /// </summary>
        private NMEASentenceProcessor nmeaSentenceProcessor;

        /// <summary>
        /// Raised when reception of a packet from the radio is complete.
        /// </summary>
        public event EventHandler<NMEASentenceEventArgs> PacketReceived;

        /// <summary>
        /// Cancelled by every received byte to end the monitor's 3-second delay early; it is
        /// replaced after each cancellation because a cancelled source cannot be reset.
        /// </summary>
        private CancellationTokenSource gpsActivity = new CancellationTokenSource();

        /// <summary>
        /// Created anew on each Connect that opens the port; NMEASentenceReceived enqueues into it,
        /// so it must exist before the first byte is processed.
        /// </summary>
        private ConcurrentQueue<INMEASentence> PacketSendQueue;

        /// <summary>
        /// Set before the sender task starts and cleared when its loop exits; while set, no second
        /// sender is started.
        /// </summary>
        private bool PacketSendTaskIsRunning;
        /// <summary>
        /// Loop condition of PacketSendTask: Connect sets it, Disconnect clears it, and the task
        /// exits at its next check.
        /// </summary>
        private bool PacketSendTaskEnabled;

        private string _PortName = "COM0";

        /// <summary>
        /// Fixes the baud rate at 4800, which Connect later copies to the port, and wires the
        /// driver callbacks so received bytes flow into RxDataProcessor.
        /// </summary>
        public GPSRadio(CommunicationType commtype)
        {
            this.nmeaSentenceProcessor = new NMEASentenceProcessor();
            this.BaudRate = 4800;
            Platform plat = PlatformHost.Platform;
            this.CommPort = plat.GetGPSDriver(commtype);

            this.CommPort.DataReceived = this.RxDataProcessor;
            this.CommPort.ErrorReceived = new Action<object, SerialPortError>(this.Comm_ErrorReceived);
        }

        /// <summary>
        /// Drains every byte the port reports as available. The factory parses each complete
        /// sentence's text, and the sentence is passed on when the factory returns one. An
        /// exception is logged and ends the loop, leaving any unread bytes in the port.
        /// </summary>
        private void RxDataProcessor(object sender)
        {
            lock (this.RxDataProcessorLock)
            {
                try
                {
                    while (this.CommPort != null && this.CommPort.IsOpen && this.CommPort.BytesToRead > 0)
                    {
                        int ch = this.CommPort.ReadByte();

                        // A negative value from ReadByte carries no byte, so it is skipped without
                        // signalling activity.
                        if (ch >= 0)
                        {
                            this.SignalGPSActivity();

                            byte aByte = (byte)ch;

                            byte[] nmeaSentenceArray = this.nmeaSentenceProcessor.ProcessByte(aByte);

                            if (nmeaSentenceArray != null && nmeaSentenceArray.Length > 0)
                            {
                                INMEASentence nmeaSentence = NMEASentenceFactory.GetNMEASentence(Encoding.UTF8.GetString(nmeaSentenceArray, 0, nmeaSentenceArray.Length));

                                if (nmeaSentence != null)
                                {
                                    this.NMEASentenceReceived(nmeaSentence);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("GPSRadioRxDataProcessor", ex, "exception reading bytes from CommPort");
                }
            }
        }

        /// <summary>
        /// Sentences whose IsValid is false are dropped; the first valid sentence seen while no
        /// sender runs starts one, and every valid sentence is then queued.
        /// </summary>
        private void NMEASentenceReceived(INMEASentence nmeaSentence)
        {
            if (nmeaSentence.IsValid)
            {
                // Callers hold RxDataProcessorLock, and the flag is set here before the task
                // starts, so only one sender task runs at a time.
                if (this.PacketSendTaskIsRunning == false)
                {
                    try
                    {
                        this.PacketSendTaskIsRunning = true;
                        Task.Run(() =>
                        {
                            this.PacketSendTask();
                        });
                    }
                    catch (Exception ex)
                    {
                        this.PacketSendTaskIsRunning = false;
                        Log.Error("GPSRadio", ex, "exception starting packet send task");
                    }
                }

                // Enqueued even when starting the task failed, so the next valid sentence retries
                // the start and that sender then delivers the backlog.
                this.PacketSendQueue.Enqueue(nmeaSentence);
            }
        }

        /// <summary>
        /// Dequeues at most one sentence per pass, raises PacketReceived for it on this pool
        /// thread, then sleeps about 2 ms. Handler exceptions are logged and do not stop the loop.
        /// </summary>
        private void PacketSendTask()
        {
            // The flag is already set by the caller before this task starts, so no other task
            // can be started while this one runs.
            this.PacketSendTaskIsRunning = true;
            while (this.PacketSendTaskEnabled)
            {
                INMEASentence pkt = null;
                try
                {
                    this.PacketSendQueue.TryDequeue(out pkt);

                    if (pkt != null)
                    {
                        Log.Verbose("GPSRadioPacketSendTask", () => { return string.Format("sending pkt to host: {0} ", pkt.RawSentence); });
                        this.PacketReceived?.Invoke(this, new NMEASentenceEventArgs(pkt));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("GPSRadioPacketSendTask", ex, "exception sending GPS pkt to host");
                }

                this.MySleep(2);
            }

            // Cleared on exit so a later valid sentence can start a new sender.
            this.PacketSendTaskIsRunning = false;
            Log.Information("GPSRadioPacketSendTask", "stopping");
        }

        private void Comm_ErrorReceived(object sender, SerialPortError e)
        {
            Log.Error("GPSRadio", "Received error from comm object: " + e.ToString());
        }

        /// <summary>
        /// Gets the Baud Rate of the interface.
        /// </summary>
        public int BaudRate { get; private set; }

        /// <summary>
        /// Gets or sets the Com Port Name
        /// </summary>
        public string PortName
        {
            get
            {
                return this._PortName;
            }
            set
            {
                this._PortName = value;
            }
        }

        /// <summary>
        /// Gets The connection Open state of the CommPort
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.CommPort != null && this.CommPort.IsOpen;
            }
        }

        /// <summary>
        /// Gets the State of the CommPort
        /// </summary>
        /// <value>CommPort.connection_state</value>
        public ConnectionState ConnectionState
        {
            get
            {
                if (this.CommPort == null)
                {
                    return ConnectionState.Disconnected;
                }
                else
                {
                    return this.CommPort.connection_state;
                }
            }
        }

        /// <summary>
        /// True between Connect and Disconnect; the monitor only keeps waiting and only reconnects
        /// while it is set.
        /// </summary>
        bool shouldBeOpen = false;

        /// <summary>
        /// Performs the necessary methods to ready the radio for communications.
        /// </summary>
        /// <param name="CommPortID">The CommPortID to be used when establishing comm port</param>
        public void Connect(string CommPortID)
        {

            this.shouldBeOpen = true;

            // Opening, queue creation and the monitor start are all skipped when the port is
            // already open, so a repeated Connect with another id does not switch ports.
            if (this.IsOpen == false)
            {
                this._PortName = CommPortID;

                this.CommPort.ReadTimeout = 5000;
                this.CommPort.PortName = this.PortName;
                this.CommPort.BaudRate = this.BaudRate;
                this.CommPort.WriteTimeout = 1000;
                this.CommPort.Open();
                // Drops bytes buffered before this open so that stale input is not fed to the
                // sentence processor.
                this.CommPort.DiscardInBuffer();


                // A new queue discards any sentences left from the previous connection.
                this.PacketSendQueue = new ConcurrentQueue<INMEASentence>();
                this.PacketSendTaskEnabled = true;

                // Started without awaiting; it runs until the port goes silent or Disconnect is
                // called.
                this.GPSActivityMonitorThread();
            }
        }

        /// <summary>
        /// Performs the necessary methods to close the comport and end all threads.
        /// </summary>
        public void Disconnect()
        {

            this.shouldBeOpen = false;
            this.PacketSendTaskEnabled = false;
            this.ClosePort();
            // Cancels the current delay so the monitor wakes at once, sees shouldBeOpen cleared,
            // and returns without reconnecting.
            this.SignalGPSActivity();

        }

        /// <summary>
        /// Limits the silence error to one log entry per outage; the monitor clears it whenever a
        /// byte arrives again.
        /// </summary>
        bool ErrorHasBeenLogged = false;
        /// <summary>
        /// Closes only an open port and logs close failures instead of throwing, so Disconnect
        /// always goes on to signal the monitor.
        /// </summary>
        void ClosePort()
        {

            if (this.CommPort == null)
            {
                return;
            }

            if (this.CommPort.IsOpen == true)
            {
                try
                {
                    this.CommPort.Close();
                }
                catch (Exception ex)
                {
                    Log.Error("GPSRadio Disconnect", ex, "exception closing port");
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread for ms milliseconds by waiting on an event that is never set.
        /// </summary>
        public void MySleep(int ms)
        {
            ManualResetEvent mre = new ManualResetEvent(false);

            mre.WaitOne(ms);
            mre.Dispose();
        }

        protected void SignalGPSActivity()
        {
            this.gpsActivity.Cancel();
        }

        /// <summary>
        /// Waits in 3-second slices, looping while arriving bytes keep cancelling the delay. A full
        /// slice with no byte while shouldBeOpen is set ends in one logged error, a Disconnect and
        /// a Connect. A successful Connect starts a fresh monitor, and this one then returns.
        /// </summary>
        protected async void GPSActivityMonitorThread()
        {
            bool gpsActive = false;

            do
            {
                gpsActive = false;

                try
                {
                    await Task.Delay(3000, this.gpsActivity.Token);
                }
                catch (TaskCanceledException)
                {
                    gpsActive = true;
                    this.ErrorHasBeenLogged = false;
                    this.gpsActivity = new CancellationTokenSource();//reset token
                }
            } while (gpsActive && this.shouldBeOpen);

            if (this.shouldBeOpen)
            {
                if (this.ErrorHasBeenLogged == false)
                {
                    Log.Error("GPSRadio", "GPS port has been silent for 5 seconds.");
                    this.ErrorHasBeenLogged = true;
                }
                //No GPS data for 3 seconds.. could be unplugged.. could be a bad port driver... reset the port
                this.Disconnect();
                // Disconnect has just cancelled the old source, so a fresh one is needed before
                // the next monitor's delay.
                this.gpsActivity = new CancellationTokenSource();//reset token
                try
                {
                    this.Connect(this._PortName);
                }
                catch
                {
                    // The retry is a new monitor pass: it waits 3 seconds and, since the failed
                    // Connect left shouldBeOpen set, tries to reconnect again.
                    this.GPSActivityMonitorThread();//something bad has happened.. just try again...
                }
            }
        }



        #endregion Window/PocketPC
    }
}
