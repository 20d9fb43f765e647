/*
 * Provides a serial-port interface over a classic Bluetooth RFCOMM socket that uses the Serial
 * Port Profile UUID, with the remote MAC address taken from PortName. Open connects, waits for
 * bonding when needed, takes the socket streams and queues a receive loop. That loop copies
 * incoming bytes into a 64 KiB ring buffer and raises DataReceived. BytesToRead, ReadByte and Read
 * drain the buffer under one lock, while Write goes straight to the output stream. conn_state is
 * written by Open, Close and a broadcast receiver for ACL and bond events, and Close, off the main
 * thread, waits for that receiver to report the disconnect.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using Android.App;
using Android.OS;
using Java.Util;

using Galrivan.Mobile.Radio.Diagnostics;
using AndroidApp = Android.App.Application;


namespace Galrivan.Mobile.Radio.SRead
{
    public class AndroidBTSerialPort: ISerialPort
    {
        public int ReadTimeout { get; set; }    // in ms

        public int WriteTimeout { get; set; }   // in ms

        public string PortName { get; set; }

        public int BaudRate { get; set; }

        public bool DtrEnable { get; set; }

        public bool RtsEnable { get; set; }

        private byte? batteryLevel = null;
        public byte? BatteryLevel { get { return batteryLevel; } }

        private string modelNumber = "";
        public string ModelNumber 
        { 
            get { return modelNumber; } }

        private string serialNumber = "";
        public string SerialNumber 
        { 
            get { return serialNumber; } }

        private string firmwareRevision = "";
        public string FirmwareRevision 
        { 
            get { return firmwareRevision; } }

        /// <summary>
        /// Shared connection state. Open sets Connecting, and only the ACL-connected broadcast sets
        /// Connected. Close sets Disconnecting or Disconnected, and the ACL-disconnected broadcast
        /// sets Disconnected. It is written both from the caller's thread and from the broadcast
        /// receiver, and Close polls it to detect the end of the link.
        /// </summary>
        protected ConnectionState conn_state;
        public ConnectionState connection_state { get { return conn_state; } }

        // We're using a Bluetooth RFCOMM socket, which implements Bluetooth RFCOMM and Bluetooth SPP, and which contains fields for
        // input and output streams, which your Android app can use to transfer data.

        private BluetoothSocket BtSocket;
        BluetoothAdapter BtAdapter;
        BluetoothDevice    BtDevice;
        Stream InStream, OutStream;

        // 00001101-0000-1000-8000-00805F9B34FB is the System.Guid for the Bluetooth Serial Port Profile
        static UUID MY_UUID = UUID.FromString ("00001101-0000-1000-8000-00805F9B34FB");

        // used to receive notifications about the status of the underlying connection
        DisconnListener listener;

        // Receive buffer and counters
        const int RxBufSize = 65536;
        /// <summary>
        /// Ring buffer filled by RxThread and drained by the read methods. RxBufTailIndex is the
        /// next slot to write and RxBufHeadIndex the next to read; equal indices mean empty. One
        /// slot always stays free, so the buffer holds at most 65535 bytes.
        /// </summary>
        byte[] RxBuf = new byte[RxBufSize];
        /// <summary>
        /// Guards RxBuf and both indices between the receive thread and callers. BytesToRead takes
        /// this lock again from inside ReadByte and the receive loop, which works because a C# lock
        /// is reentrant on the same thread.
        /// </summary>
        object RxBufLockObj = new object();
        int RxBufHeadIndex;
        int RxBufTailIndex;

        /// <summary>
        /// Sets 500 ms timeouts and Disconnected state, and fetches the adapter. PortName must be
        /// set to the target device's MAC address before Open, which passes it to GetRemoteDevice
        /// and to the disconnect listener.
        /// </summary>
        public AndroidBTSerialPort()
        {
            ReadTimeout = 500;
            WriteTimeout = 500;

            PortName = "00:00:00:00:00:00";

            conn_state = ConnectionState.Disconnected;

            BluetoothManager bt_mgr = (BluetoothManager)AndroidApp.Context.GetSystemService("bluetooth");
            BtAdapter = bt_mgr.Adapter;
        }

        public System.Action<object> DataReceived { get; set; }

        public System.Action<object, SerialPortError> ErrorReceived { get; set; }
        public System.Action<string, string> BLEDeviceDiscovered { get; set; }

        public System.Action BLEScanStopped { get; set; }

        public System.Action<bool> BLEDisconnected { get; set; }

        public bool ClearIMRBuffer()
        {
            return true;
        }

        public DateTime LastRxTime            // The (local) time that the last data was received
        {
            get { return new DateTime(1, 1, 1); }
            set { }
        }

        public void StartBLEScan(string macAddress, int durations)
        {
        }

        public void StopBLEScan()
        {
        }

        
        public void Open()
        {
            // Does nothing when a socket already exists, so a second Open before Close neither
            // reconnects nor throws.
            if (BtSocket == null)
            {
                BtDevice = null;

                if (!BtAdapter.IsEnabled)
                    throw new System.InvalidOperationException("Bluetooth adapter is disabled");

                BtDevice = BtAdapter.GetRemoteDevice(PortName);
                if (BtDevice == null) 
                    throw new System.InvalidOperationException("Device with address " + PortName + " not found");

                try
                {
                    // Each failure path from here on calls Close before throwing, so the socket,
                    // streams and receiver are released and a later Open starts from scratch.
                    BtSocket = BtDevice.CreateRfcommSocketToServiceRecord(MY_UUID);
                }
                catch (Java.IO.IOException e)
                {
                    Close();
                    throw new System.InvalidOperationException("Exception creating socket for " + PortName + "; " + e.Message);
                }

                // set up the receiver for connection notifications
                if (BtDevice != null && listener == null)
                {
                    // The receiver is registered once and stays until Close unregisters it and
                    // clears the field; its address filter is fixed from PortName at this point.
                    listener = new DisconnListener(this);
                    IntentFilter filter = new IntentFilter(BluetoothDevice.ActionAclConnected);
                    filter.AddAction(BluetoothDevice.ActionAclDisconnected);
                    filter.AddAction (BluetoothDevice.ActionPairingRequest);
                    filter.AddAction (BluetoothDevice.ActionBondStateChanged);
                    AndroidApp.Context.RegisterReceiver(listener , filter);
                }

                try
                {
                    // cancel discovery before connecting, else the connect will slow down and may fail
                    BtAdapter.CancelDiscovery();

                    // Connecting to a paired device does not require bonding, but connecting to an unpaired device would
                    // trigger the pairing process which will require bonding. In that case an exception will be thrown by Connect()
                    // if connection was already attempted.
                    Bond bondState = BtDevice.BondState;
                    // When the device is not yet bonded, the first Connect may fail because it
                    // starts pairing. One failure is therefore tolerated and Connect is tried a
                    // second time; a bonded device gets no retry.
                    bool canFail = false;
                    if (bondState != Bond.Bonded)
                    {
                        canFail = true;
                    }

                    // Stays Connecting until the ACL-connected broadcast arrives, because Open
                    // never sets Connected itself.
                    conn_state = ConnectionState.Connecting;
                    // the socket connect is a blocking call. It may eventually time out if the remote side never held out
                    // its hand for the bond to complete, but nothing can be done about that from Mono.

                    while (true)
                    {
                        try
                        {
                            Log.Information("AndroidBTSerialPort Open", "Connecting to " + PortName + "...");
                            BtSocket.Connect();
                            Log.Information("AndroidBTSerialPort Open", "Socket connected");
                            break;
                        }
                        catch (Exception e)
                        {
                            // The first failure for an unbonded device clears canFail and loops.
                            // Any further failure is rethrown to the outer catch, which closes the
                            // port and wraps the error in InvalidOperationException.
                            if (!canFail) throw e;
                            canFail = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error("AndroidBTSerialPort Open", e, "Exception connecting to " + PortName);
                    // Close runs here while conn_state is still Connecting. Off the main thread,
                    // it therefore keeps polling until a disconnect broadcast arrives or 10 s
                    // pass, and only then is the exception thrown.
                    Close();
                    throw new System.InvalidOperationException("Exception connecting socket for " + PortName + "; " + e);
                }

                // The socket may be connected, but that does not necessarily mean we have completed bonding
                if (BtDevice.BondState != Bond.Bonded)
                {
                    Log.Information("AndroidBTSerialPort Open", "waiting for device bonding...");
                    // Polls the bond state every 10 ms for up to 5000 ms after connecting. If
                    // bonding has not finished by then, the connection is closed and a
                    // TimeoutException is thrown.
                    int Timeout = Environment.TickCount + 5000;
                    while (BtDevice.BondState != Bond.Bonded)
                    {
                        // it can take a few 100 ms for bonding to complete
                        System.Threading.Thread.Sleep (10);
                        if (Environment.TickCount > Timeout)
                            break;
                    }

                    if (BtDevice.BondState == Bond.Bonded)
                        Log.Information("AndroidBTSerialPort Open", "device bonding complete");
                    else
                    {
                        Close ();
                        throw new TimeoutException ("Timeout waiting for device bonding");
                    }
                }

                try
                {
                    // exit code here is somewhat different: get the streams first then start the thread.
                    InStream = BtSocket.InputStream;
                    // RxThread loops only while InStream is non-null, so both streams are assigned
                    // before the thread-pool item below is queued. That item then runs until Close
                    // sets InStream to null.
                    OutStream = BtSocket.OutputStream;
                }
                catch (Java.IO.IOException e)
                {
                    Close();
                    throw new System.InvalidOperationException("Exception getting socket streams for " + PortName + "; " + e.Message);
                }

                // Create a receive thread (modelled after SerialTouch)
                System.Threading.ThreadPool.QueueUserWorkItem((b)=> { RxThread(); });
            }
        }

        // Thread to read from the buffer
        public void RxThread()
        {
            // Each pass reads at most 1024 bytes into this scratch array, then copies them into
            // the ring buffer.
            byte[] buffer = new byte[1024];
            Log.Information("AndroidBTSerialPort", "Rx thread starting");
            // InStream is the stop signal: Close sets it to null, which ends the loop after the
            // current pass.
            while (InStream != null)
            {
                try
                {
                    // Read from the InputStream
                    if (InStream.IsDataAvailable())
                    {
                        // Read is called only after IsDataAvailable reports waiting bytes. When
                        // none are waiting, the loop sleeps 10 ms and polls again.
                        int bytes = InStream.Read(buffer, 0, buffer.Length);
                        if (bytes > 0)
                        {
                            // copy received bytes to Rx buffer if room remains
                            lock (RxBufLockObj)
                            {
                                for (int i = 0; i < bytes; i++)
                                {
                                    // Once the ring buffer holds 65535 bytes, each further byte is
                                    // dropped. No error is raised, and DataReceived still fires
                                    // for the batch.
                                    if (BytesToRead < RxBufSize - 1)
                                    {
                                        RxBuf[RxBufTailIndex] = buffer[i];
                                        RxBufTailIndex++;
                                        // Wraps the tail: with the tail at 65535, writing one byte
                                        // moves it to 0.
                                        if (RxBufTailIndex >= RxBufSize) RxBufTailIndex = 0;
                                    }
                                }
                            }

                            // Invoked after the lock is released, once per read batch rather than
                            // once per byte. Exceptions from the handler are logged, so they do
                            // not stop the loop.
                            if (DataReceived != null)
                            {
                                try
                                {
                                    DataReceived(this);
                                }
                                catch (Exception e)
                                {
                                    Log.Error("AndroidBTSerialPort RxThread", e, "Exception passing data to host");
                                }
                            }
                        }
                    }
                    else System.Threading.Thread.Sleep(10);
                 }
                catch (Exception ex)
                {
                    Log.Error("AndroidBTSerialPort RxThread", ex, "Exception reading from socket");
                    // A read error is logged, and the loop waits 300 ms before retrying. It keeps
                    // retrying until Close clears InStream.
                    System.Threading.Thread.Sleep(300);
                }
            }
            Log.Information("AndroidBTSerialPort", "RxThread terminating");
        }
        
        /// <summary>
        /// Off the main thread, blocks until the disconnect broadcast sets Disconnected, or for at
        /// most 10 s, polling every 30 ms. On the main thread, where the broadcast cannot run, it
        /// sets Disconnected without waiting. The receiver is unregistered only after that.
        /// </summary>
        public void Close()
        {
            // Streams are closed and cleared first, which also stops RxThread at its next loop
            // check.
            if (InStream != null)
            {
                InStream.Close();
                InStream = null;
            }

            if (OutStream != null)
            {
                OutStream.Close();
                OutStream = null;
            }

            if (BtSocket != null)
            {
                // Marking a Connected link as Disconnecting makes the listener report this
                // disconnect to BLEDisconnected as requested (true). Errors from closing the
                // socket are ignored so that teardown continues.
                if (conn_state == ConnectionState.Connected) conn_state = ConnectionState.Disconnecting;
                try
                {
                    BtSocket.Close();
                }
                catch { }
            }

            long t0 = SystemClock.ElapsedRealtime();
            bool onMainThread = Looper.MyLooper() == Looper.MainLooper;
            if (onMainThread) conn_state = ConnectionState.Disconnected;
            while (!onMainThread)
            {
                System.Threading.Thread.Sleep(30);
                if (conn_state == ConnectionState.Disconnected) break;
                if (SystemClock.ElapsedRealtime() - t0 > 10000)
                {
                    Console.WriteLine("Timeout waiting for BT socket disconnect");
                    conn_state = ConnectionState.Disconnected;
                    break;
                }
            }

            if (listener != null)
            {
                AndroidApp.Context.UnregisterReceiver(listener);
                listener = null;
            }
                
            // Clearing the socket is what lets the next Open build a new connection.
            BtSocket = null;
        }

        /// <summary>
        /// False before Open and after Close; otherwise it reports the socket's own connected flag,
        /// independent of conn_state.
        /// </summary>
        public bool IsOpen
        { 
            get 
            {
                if (BtSocket == null)
                    return false;
                
                return BtSocket.IsConnected;
            }
        }
        
        /// <summary>
        /// Counts buffered bytes with wrap-around. Head 65530 and tail 4 give 4 + 65536 - 65530 =
        /// 10; a head equal to the tail gives 0.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                lock (RxBufLockObj)
                {
                    if (RxBufHeadIndex > RxBufTailIndex)
                        return RxBufTailIndex + RxBufSize - RxBufHeadIndex;
                    else
                        return RxBufTailIndex - RxBufHeadIndex;
                }
            }
        }
        
        /// <summary>
        /// Returns the next buffered byte as 0-255 and advances the head, or -1 when the buffer is
        /// empty; it never waits for data.
        /// </summary>
        public int ReadByte()
        {
            lock (RxBufLockObj)
            {
                if (BytesToRead > 0)
                {
                    byte b = RxBuf[RxBufHeadIndex];
                    RxBufHeadIndex++;
                    if (RxBufHeadIndex >= RxBufSize) RxBufHeadIndex = 0;
                    return b;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Copies at most the smallest of BytesToRead, Length and Buffer.Length - Start without
        /// waiting, and returns that count, which is 0 when nothing is buffered. Example: 100 bytes
        /// buffered, Start 10, Length 50 and Buffer.Length 40 give a count of 50, then 30.
        /// </summary>
        public int Read(byte[] Buffer, int Start, int Length)
        {
            int count = BytesToRead;
            if (count > Length) count = Length;
            if (Start + count > Buffer.Length) count = Buffer.Length - Start;

            lock (RxBufLockObj)
            {
                for (int i = Start; i < Start + count; i++)
                {
                    Buffer[i] = RxBuf[RxBufHeadIndex];
                    RxBufHeadIndex++;
                    if (RxBufHeadIndex >= RxBufSize) RxBufHeadIndex = 0;
                }
            }
            return count;
        }

        /// <summary>
        /// Sends directly on the socket's output stream with no buffering. When the port is not
        /// open nothing is sent, and any exception from the stream is caught and discarded, so the
        /// caller sees no error.
        /// </summary>
        public void Write(byte[] Buffer, int Start, int Length)
        {
            try
            {
                if (OutStream != null) OutStream.Write(Buffer, Start, Length);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Moving the head to the tail empties the buffer in one step; bytes the receive thread
        /// adds afterwards are kept.
        /// </summary>
        public void DiscardInBuffer()
        {
            lock (RxBufLockObj)
            {
                RxBufHeadIndex = RxBufTailIndex;
            }
        }

        public void Dispose()
        {
            Close();
        }

        // Listener class to detect link status

        private class DisconnListener : BroadcastReceiver
        {
            /// <summary>
            /// Address copied from PortName when Open creates the listener. Broadcasts are matched
            /// against it, so events for other Bluetooth devices are ignored.
            /// </summary>
            private string bt_dvc_addr;
            private AndroidBTSerialPort Port;

            public DisconnListener(AndroidBTSerialPort port)
            {
                Port = port;
                // for some reason can't get this from port.BluetoothDevice
                bt_dvc_addr = port.PortName;
            }

            /// <summary>
            /// Runs for each broadcast that matches the filter registered in Open.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                string action = intent.Action;
                BluetoothDevice dvc = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);

                if (dvc.Address == bt_dvc_addr)
                {
                    if (action == BluetoothDevice.ActionAclConnected)
                    {
                        Port.conn_state = ConnectionState.Connected;
                        Log.Information("AndroidBTSerialPort listener", "acl connect");
                    }
                    else if (action == BluetoothDevice.ActionAclDisconnected)
                    {
                        // A disconnect while Close is running (Disconnecting) or after it counts
                        // as requested. One that arrives while Connected or Connecting is reported
                        // to BLEDisconnected as false, marking a drop not started by Close.
                        bool requested = (Port.conn_state == ConnectionState.Disconnecting || Port.conn_state == ConnectionState.Disconnected);

                        Port.conn_state = ConnectionState.Disconnected;

                        if (Port.BLEDisconnected != null)
                            Port.BLEDisconnected(requested);

                        Log.Information("AndroidBTSerialPort listener", "acl disconnect");
                    }
                    else if (action == BluetoothDevice.ActionPairingRequest)
                    {
                        Log.Information ("AndroidBTSerialPort listener", "pairing request");
                    }
                    else if (action == BluetoothDevice.ActionBondStateChanged)
                    {
                        // Pairing and bond-state events are only logged; Open polls the bond state
                        // itself.
                        Bond s = dvc.BondState;
                        
                        Log.Information ("AndroidBTSerialPort listener", "Bond state changed to:" + s.ToString());
                    }
                }
            }
        }
    }
}
