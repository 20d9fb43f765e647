/*
 * Presents a Bluetooth LE radio device as a byte-stream serial port: a scan finds devices whose
 * name starts with IMR. Open connects over GATT, checks the required characteristics, reads the
 * device strings, clears the device buffer and turns the radio on; Close reverses this. Incoming
 * bytes land in a 64 KiB ring buffer, which RxThread fills by polling a count and a data
 * characteristic, or GattCallback fills from notifications; Read and ReadByte drain it. GATT
 * requests are issued by a caller thread that then polls a flag GattCallback sets from the
 * Bluetooth callback thread, with fixed timeouts. Characteristic writes, and the reads in RxThread
 * and ReadBatteryLevel, hold CharactReadWriteLockObj across the request and its wait because those
 * flags are shared.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Java.Interop;
using Java.Util;
using Android.Bluetooth;
using Android.App;
using Android.Content;
using Android.OS;
using System.Linq;
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>
	/// Owns one adapter and at most one device and GATT client at a time; conn_state is written
	/// both by the methods here and by GattCallback.
	/// </summary>
	public class AndroidBLESerialPort : ISerialPort, IDisposable
	{
		/// <summary>
		/// Size of rcvd_data_chunk and the cap applied to each polled data read in
		/// OnCharacteristicRead; longer responses are cut to 22 bytes. Write uses its own 20-byte
		/// packet size.
		/// </summary>
		private static int BLE_uplink_chunk_len = 22;

		public static UUID GalrivanServiceUUID = UUID.FromString("00DB724B-AA0D-43F7-A72C-FA92D0F3F1BA");
		public static UUID BatteryServiceUUID = UUID.FromString("0000180F-0000-1000-8000-00805F9B34FB");
		public static UUID DeviceInfoServiceUUID = UUID.FromString("0000180A-0000-1000-8000-00805F9B34FB");
		/// <summary>
		/// Open matches discovered characteristics against these UUIDs, and GattCallback dispatches
		/// read responses and notifications by comparing against them.
		/// </summary>
		public static UUID RadioCmdCharactUuid = UUID.FromString("d3fcfa41-7386-4f6d-b522-c8a107955802");
		public static UUID RadioDataCountCharactUuid = UUID.FromString("a02d7760-bdfc-11e4-aa8a-0002a5d5c51b");
		public static UUID RadioGetDataCharactUuid = UUID.FromString("300cfddb-c7e4-4175-a9f7-e195004c457f");
		/// <summary>
		/// Descriptor looked up on RadioGetDataCharact in RxThread and written with the value {1}
		/// to turn on notifications for that characteristic.
		/// </summary>
		public static UUID RadioGetDataNotifyDescUuid = UUID.FromString("00002902-0000-1000-8000-00805F9B34FB");
		public static UUID RadioControlCharactUuid = UUID.FromString("df6a2480-ce48-11e4-8741-0002a5d5c51b");
		public static UUID BatteryLevelUuid = UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB");
		public static UUID ModelNumberStringUuid = UUID.FromString("00002A24-0000-1000-8000-00805F9B34FB");
		public static UUID SerialNumberStringUuid = UUID.FromString("00002A25-0000-1000-8000-00805F9B34FB");
		public static UUID FirmwareRevisionStringUuid = UUID.FromString("00002A26-0000-1000-8000-00805F9B34FB");

		public int ReadTimeout { get; set; }
		public int WriteTimeout { get; set; }
		public string PortName { get; set; }
		public int BaudRate { get; set; }
		public bool DtrEnable { get; set; }
		public bool RtsEnable { get; set; }

		/// <summary>
		/// Mirrors conn_state, which GattCallback updates from stack callbacks as well as Open,
		/// Close and releaseBLE.
		/// </summary>
		public ConnectionState connection_state { get { return conn_state; } }

		/// <summary>
		/// Each get performs a blocking GATT read of up to 2 seconds through ReadBatteryLevel and
		/// yields null if that read fails or times out.
		/// </summary>
		public byte? BatteryLevel { get { ReadBatteryLevel(); return batteryLevel; } }
		/// <summary>
		/// These three strings are filled during Open by OnCharacteristicRead and stay empty until
		/// then.
		/// </summary>
		public String ModelNumber { get { return modelNumber; } }
		public String SerialNumber { get { return serialNumber; } }
		public String FirmwareRevision { get { return firmwareRevision; } }

        /// <summary>
        /// Invoked with this port as argument, from RxThread or the notification callback, after
        /// bytes are appended to RxBuf; exceptions from the handler are caught and logged.
        /// </summary>
        public Action<object> DataReceived { get; set; }
        public Action<object, SerialPortError> ErrorReceived { get; set; }

        /// <summary>
        /// BLEDeviceDiscovered gets name and address of each newly accepted scan result;
        /// BLEDisconnected gets true when the disconnect arrived while already Disconnecting or
        /// Disconnected; BLEScanStopped fires from ScanTimerThread when the scan ends.
        /// </summary>
        public Action<string, string> BLEDeviceDiscovered { get; set; }
        public Action<bool> BLEDisconnected { get; set; }
        public Action BLEScanStopped { get; set; }

		#region instance variables

		private BluetoothAdapter BtAdapter;
		private BluetoothDevice BtDevice;
		private BluetoothGatt bt_gatt;
		protected GattCallback gatt_callback;

		/// <summary>
		/// Completion flags: the thread starting a GATT request clears one, GattCallback sets it on
		/// the Bluetooth callback thread, and the starting thread polls it until a timeout.
		/// </summary>
		private bool services_discovered;
		private bool charact_changed;
		private bool charact_discovered;
		private bool charact_written;

		private bool descriptor_written;

		/// <summary>
		/// rx_thread_enabled tells RxThread to keep looping; rx_thread_is_running is raised by
		/// RxThread itself so Close can wait for it to exit.
		/// </summary>
		private bool rx_thread_enabled;
		private bool rx_thread_is_running;

		/// <summary>
		/// 0 means RxThread polls the count and data characteristics; RxThread sets 3 once the
		/// notification descriptor write succeeds, after which it stops polling and data arrives
		/// through OnCharacteristicChanged.
		/// </summary>
		private Int32 notification_state;

		/// <summary>
		/// Byte count reported by the device, decoded big-endian in OnCharacteristicRead; when
		/// nonzero, RxThread follows the count read with one data read.
		/// </summary>
		private bool num_bytes_response_rcvd;
		private Int32 num_bytes_in_imr_buffer;

		private bool data_read_response_rcvd;
		/// <summary>
		/// Last polled data response, copied here by OnCharacteristicRead and consumed by RxThread
		/// while it holds CharactReadWriteLockObj.
		/// </summary>
		private byte[] rcvd_data_chunk = new byte[BLE_uplink_chunk_len];
		private Int32 rcvd_data_chunk_len;

		private bool firmware_version_resp_rcvd;
		private bool serial_number_resp_rcvd;
		private bool model_number_resp_rcvd;
		private bool battery_level_resp_rcvd;

		private bool cmd_should_be_sent;
		private byte[] cmd_to_send;

		private Object CharactReadWriteLockObj = new Object();
		private Object BluetoothLockObj = new Object();

		/// <summary>
		/// Devices accepted during the current scan; cleared when a new scan starts, used to drop
		/// repeat reports and to end a scan early when the target is already known.
		/// </summary>
		private LeScanCallbackClass LeScanCBobj;
		private List<BluetoothDevice> BTDeviceList = new List<BluetoothDevice>();
		private bool IsScanning;
		/// <summary>
		/// Absolute Environment.TickCount at which ScanTimerThread stops the scan; setting it to
		/// the current tick count ends the scan at the timer's next check.
		/// </summary>
		private Int32 ScanTimeoutTickCount;
		private Object ScanLockObj = new Object();
		/// <summary>
		/// Empty means accept any IMR device; otherwise only the device with this address, compared
		/// case-insensitively.
		/// </summary>
		private string ScanTargetMACaddr = "";

		private BluetoothGattService GalrivanService;
		private BluetoothGattService BatteryService;
		private BluetoothGattService DeviceInfoService;
		private BluetoothGattCharacteristic RadioCmdCharact;
		private BluetoothGattCharacteristic RadioDataCountCharact;
		private BluetoothGattCharacteristic RadioGetDataCharact;
		private BluetoothGattDescriptor RadioGetDataNotifyDescriptor;
		private BluetoothGattCharacteristic RadioControlCharact;
		private BluetoothGattCharacteristic BatteryLevelCharact;
		private Byte? batteryLevel;
		private BluetoothGattCharacteristic ModelNumberStringCharact;
		private BluetoothGattCharacteristic SerialNumberStringCharact;
		private BluetoothGattCharacteristic FirmwareRevisionStringCharact;

		private String modelNumber = "";
		private String serialNumber = "";
		private String firmwareRevision = "";

		/// <summary>
		/// Ring buffer: head is the next byte to read, tail the next slot to write, and head equal
		/// to tail means empty. Writers stop at 65535 stored bytes, so tail never wraps onto head
		/// and a full buffer never looks empty.
		/// </summary>
		private const Int32 RxBufSize = 65536;
		private byte[] RxBuf = new byte[RxBufSize];
		private Int32 RxBufHeadIndex;
		private Int32 RxBufTailIndex;
		private object RxBufLockObj = new Object();

		protected ConnectionState conn_state;

		#endregion


		/// <summary>
		/// Takes the adapter from the BluetoothManager of the application context; nothing connects
		/// until Open, which uses PortName as the device address.
		/// </summary>
		public AndroidBLESerialPort()
		{
			Galrivan.Mobile.Radio.Diagnostics.Log.Verbose("AndroidBLESerialPort", "AndroidBLESerialPort() object create");

			ReadTimeout = 500;
			WriteTimeout = 500;
			PortName = "00:00:00:00:00:00";
			conn_state = ConnectionState.Disconnected;

			BluetoothManager manager = (BluetoothManager)Application.Context.GetSystemService(Application.BluetoothService);
			BtAdapter = manager.Adapter;

			gatt_callback = new GattCallback(this);

			BLEDeviceDiscovered = null;
			BLEDisconnected = null;
			BLEScanStopped = null;

			LeScanCBobj = new LeScanCallbackClass(this);
		}

		/// <summary>
		/// Starts powering on the adapter only if it exists and is off, then polls IsEnabled every
		/// 10 ms for up to 5 seconds. Failures are only logged; callers check IsEnabled afterward
		/// and throw themselves.
		/// </summary>
		void EnsureBtAdapterEnabled()
		{
			//make sure we have a working adapter
			if (BtAdapter != null && BtAdapter.IsEnabled == false)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "BtAdapter (Enabling)", true);

				try
				{
					lock (BluetoothLockObj)
					{
						//this starts the power-on process, but we don't want to wait for the actual completion

						if (BtAdapter.Enable() == false)
							Galrivan.Mobile.Radio.Diagnostics.Log.Error("BtAdapter.Enable", "BtAdapter.Enable() failed (possibly already on)", true);
					}
				}
				catch (Exception e)
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("BtAdapter.Enable", "Exception " + e.Message, true);
				}

				//wait until the adapter is on 

				int tickcount;
				tickcount = Environment.TickCount + 5000;

				while (Environment.TickCount < tickcount)
				{
					if (BtAdapter.IsEnabled == true)
					{
						Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "BtAdapter.Enabled", true);
						break;
					}

					Thread.Sleep(10);
				}

				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", string.Format("BLE State: {0}", BtAdapter.IsEnabled));
			}
		}

		/// <summary>
		/// Starts an LE scan, or extends one already running, and leaves the timing to
		/// ScanTimerThread. duration is in milliseconds and is cut to whole seconds with a minimum
		/// of one: 2500 gives 2000 ms, 400 gives 1000 ms. Any failure surfaces as
		/// InvalidOperationException.
		/// </summary>
		public void StartBLEScan(string macAddress, int duration)
		{
			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "StartBLEScan starting");

			EnsureBtAdapterEnabled();

			if (BtAdapter == null || BtAdapter.IsEnabled == false)
				throw new InvalidOperationException("Cannot start scan; Bluetooth not enabled");

			try
			{
				lock (ScanLockObj)
				{
					ScanTargetMACaddr = macAddress;
					if (ScanTargetMACaddr == null) ScanTargetMACaddr = "";

					//convert time from msec to sec

					int DurationSec = duration / 1000;
					if (DurationSec <= 0) DurationSec = 1;

					ScanTimeoutTickCount = Environment.TickCount + (DurationSec * 1000);

					// A call while scanning only resets the deadline; if a target address is given
					// and that device is already in BTDeviceList, the deadline becomes now so the
					// scan ends at once.
					if (IsScanning == true)
					{
						//keep the scan running if needed
						if (ScanTargetMACaddr != "")
						{
							foreach (BluetoothDevice dvc in BTDeviceList)
							{
								if (dvc.Address.Equals(ScanTargetMACaddr, StringComparison.OrdinalIgnoreCase))
								{
									ScanTimeoutTickCount = Environment.TickCount;
								}
							}
						}
					}
					else
					{
						// A fresh scan forgets earlier results, so previously seen devices are
						// reported again.
						BTDeviceList.Clear();
						BtAdapter.StartLeScan(LeScanCBobj);
						IsScanning = true;
						ThreadPool.QueueUserWorkItem((b) => ScanTimerThread());
					}
				}
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("Exception starting BLE scan: " + e.Message);
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "StartBLEScan finished");
		}

		/// <summary>
		/// Does not stop the scan itself; moving the deadline to now lets ScanTimerThread stop it
		/// within about 50 ms and raise BLEScanStopped.
		/// </summary>
		public void StopBLEScan()
		{
			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "StopBLEScan starting");

			lock (ScanLockObj)
			{
				ScanTimeoutTickCount = Environment.TickCount;
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "StopBLEScan finished");
		}

		/// <summary>
		/// Runs on a thread-pool thread for one scan, checking every 50 ms under ScanLockObj
		/// whether the deadline has passed; it then stops the scan, clears IsScanning, which ends
		/// its loop, and fires BLEScanStopped while still holding the lock.
		/// </summary>
		private void ScanTimerThread()
		{
			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "ScanTimerThread starting");

			while (IsScanning == true)
			{
				Thread.Sleep(50);

				lock (this.ScanLockObj)
				{
					if (Environment.TickCount >= this.ScanTimeoutTickCount)
					{
						BtAdapter.StopLeScan(LeScanCBobj);
						IsScanning = false;

						if(BLEScanStopped != null)
						{
							BLEScanStopped();
						}
					}
				}
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "ScanTimerThread finished");
		}


		// ISerialPort methods

		#region ISerialPort methods

		public void Open()
		{
			//throw any exceptions that occur (open caller should call Close)

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Open started");

			// Open works in a fixed order: connect or reuse the GATT link, discover services,
			// require all eight characteristics, read firmware revision, serial and model strings,
			// clear the device buffer, empty RxBuf, start RxThread, then write 1 to the control
			// characteristic to turn the radio on. Failures after the connect attempt starts call
			// releaseBLE before throwing, so conn_state returns to Disconnected.
			if (conn_state != ConnectionState.Disconnected)
				throw new InvalidOperationException("port is already open");

			// Opening is refused while scanning; StopBLEScan must be called and ScanTimerThread
			// allowed to finish first.
			if (IsScanning == true)
				throw new InvalidOperationException("Cannot open port; BLE scan in progress");

			string errmsg = "";

			services_discovered = false;
			RadioCmdCharact = null;
			RadioDataCountCharact = null;
			RadioControlCharact = null;
			RadioGetDataCharact = null;

			if (gatt_callback == null)
				gatt_callback = new GattCallback(this);

			EnsureBtAdapterEnabled();

			if (BtAdapter == null || BtAdapter.IsEnabled == false)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", "Bluetooth adapter is disabled", true);
				throw new InvalidOperationException("Bluetooth adapter is disabled");
			}

			// PortName must hold the device's Bluetooth address; GetRemoteDevice builds the device
			// object from it.
			BtDevice = BtAdapter.GetRemoteDevice(PortName);

			if (BtDevice == null)
			{
				throw new InvalidOperationException("Device not found: " + PortName);
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "BtDevice.ConnectGatt starting");

            // If this object still holds a GATT client and the system lists the device among
            // connected GATT devices, the link is reused and only discovery onward is repeated.
            var manager = (BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService);
            var allConnectedGatts = manager.GetConnectedDevices(ProfileType.Gatt);
		    var allConnectedGattsList = allConnectedGatts.ToList();

            if (bt_gatt == null || allConnectedGattsList.Count(item => item.Address == BtDevice.Address)==0)
			{			
				try
				{
					lock (BluetoothLockObj)
					{
						conn_state = ConnectionState.Connecting;

						bt_gatt = BtDevice.ConnectGatt(Application.Context, false, gatt_callback);
					}
				}
				catch (Exception e)
				{
					releaseBLE();
					throw new InvalidOperationException("BLE connection failed: " + e);
				}

				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "BtDevice.ConnectGatt finished");

				//wait until the GATT connects

				int tickcount;
				// Waits up to 5 seconds in total, reconnect attempts included, for GattCallback to
				// report Connected; the loop also ends early if releaseBLE has cleared bt_gatt.
				tickcount = Environment.TickCount + 5000;

				while (Environment.TickCount < tickcount && bt_gatt != null)
				{
					if (conn_state == ConnectionState.Connected)
					{
						//flag is set in callback
						break;
					}
                    // The callback can report Disconnected while the connect attempt is still
                    // inside the 5 second window. A fresh ConnectGatt is issued each time this
                    // happens, after the previous GATT client is closed.
                    if( conn_state == ConnectionState.Disconnected )
                    {
                        conn_state = ConnectionState.Connecting;
                        Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Trying ConnectGatt again");
                        // try to connect again cause sometimes random bug in API such that connect fails
                        try
                        {
                            lock (BluetoothLockObj)
                            {
                                conn_state = ConnectionState.Connecting;

                                bt_gatt?.Close();
                                bt_gatt = BtDevice.ConnectGatt(Application.Context, false, gatt_callback);
                            }
                        }
                        catch (Exception e)
                        {
                            releaseBLE();
                            throw new InvalidOperationException("BLE connection failed 2: " + e);
                        }
                        Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "BtDevice.ConnectGatt finished 2");
                    }
					Thread.Sleep(10);
				}

				if (conn_state != ConnectionState.Connected)
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", "BtDevice.ConnectGatt failed to enter Connected state", true);
					releaseBLE();
					throw new TimeoutException("Timeout waiting for BLE connection");
				}
			}
			else
			{
				//We're already connected
				conn_state = ConnectionState.Connected;
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "device connected; discovering services...", true);

			services_discovered = false;
			GalrivanService = null;
			BatteryService = null;
			DeviceInfoService = null;

			try
			{
				// DiscoverServices only starts the request; OnServicesDiscovered sets
				// services_discovered, polled below for up to 5 seconds, and a failed discovery
				// leaves it false so it ends as a timeout.
				if (bt_gatt == null || bt_gatt.DiscoverServices() == false)
				{
					errmsg = "service discovery initiation failed";
				}
			}
			catch (Exception e)
			{
				errmsg = "exception initating services discovery: " + e.Message;
			}

			if (errmsg != "")
			{
				releaseBLE();
				throw new InvalidOperationException(errmsg);
			}

			//wait for completion

			int tickcount2;
			tickcount2 = Environment.TickCount + 5000;

			while (Environment.TickCount < tickcount2 && bt_gatt != null)
			{
				if (services_discovered == true)
				{
					break;
				}

				Thread.Sleep(10);
			}

			if (services_discovered == false)
			{
				releaseBLE();
				throw new TimeoutException("Timeout waiting for service discovery");
			}


			// enumerate the discovered services and characteristics

			RadioCmdCharact = null;
			RadioDataCountCharact = null;
			RadioControlCharact = null;
			RadioGetDataCharact = null;
			BatteryLevelCharact = null;
			ModelNumberStringCharact = null;
			SerialNumberStringCharact = null;
			FirmwareRevisionStringCharact = null;

			try
			{
				// Characteristics are matched by UUID alone across every service, so which service
				// holds each one does not matter; a later match with the same UUID replaces an
				// earlier one.
				List<BluetoothGattService> svcgrouplist = new List<BluetoothGattService>(bt_gatt.Services);

				int svccount = svcgrouplist.Count;

				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Count of Services: " + svccount.ToString(), true);

				if (svccount == 0)
					errmsg = "No services found";

				if (errmsg == "")
				{
					for (int svcindex = 0; svcindex < svccount; svcindex++)
					{
						List<BluetoothGattCharacteristic> charactlist = new List<BluetoothGattCharacteristic>(svcgrouplist[svcindex].Characteristics);

						for (int charactindex = 0; charactindex < charactlist.Count; charactindex++)
						{
							BluetoothGattCharacteristic charact = charactlist[charactindex];

							if (charact.Uuid.Equals(RadioControlCharactUuid))
								RadioControlCharact = charact;

							if (charact.Uuid.Equals(RadioDataCountCharactUuid))
								RadioDataCountCharact = charact;

							if (charact.Uuid.Equals(RadioGetDataCharactUuid))
								RadioGetDataCharact = charact;

							if (charact.Uuid.Equals(RadioCmdCharactUuid))
								RadioCmdCharact = charact;

							if (charact.Uuid.Equals(BatteryLevelUuid))
								BatteryLevelCharact = charact;

							if (charact.Uuid.Equals(ModelNumberStringUuid))
								ModelNumberStringCharact = charact;

							if (charact.Uuid.Equals(SerialNumberStringUuid))
								SerialNumberStringCharact = charact;

							if (charact.Uuid.Equals(FirmwareRevisionStringUuid))
								FirmwareRevisionStringCharact = charact;
						}
					}
				}
			}
			catch (Exception e)
			{
				errmsg = "Exception getting services list: " + e.Message;
			}

			if (errmsg == "")
			{
				// All eight must be present, not only those used in Open itself, since Write,
				// RxThread, ReadBatteryLevel and the control writes use them later.
				if (RadioControlCharact == null || RadioDataCountCharact == null || RadioGetDataCharact == null || RadioCmdCharact == null
					|| BatteryLevelCharact == null || ModelNumberStringCharact == null || SerialNumberStringCharact == null || FirmwareRevisionStringCharact == null)
				{
					errmsg = "incomplete characteristic set discovered";
				}
			}

			if (errmsg != "")
			{
				releaseBLE();
				throw new InvalidOperationException(errmsg);
			}

			// read the imr firmware revision (just for information)

			firmware_version_resp_rcvd = false;

			// The three device strings are read one at a time, each with its own response flag and
			// a 2-second wait; a read that fails to start or times out aborts Open.
			if (bt_gatt == null || !bt_gatt.ReadCharacteristic(FirmwareRevisionStringCharact))
			{
				releaseBLE();
				throw new InvalidOperationException("Read fmw version call failed");
			}

			tickcount2 = Environment.TickCount + 2000;

			while (Environment.TickCount < tickcount2 && bt_gatt != null)
			{
				if (firmware_version_resp_rcvd == true)
				{
					break;
				}

				Thread.Sleep(10);
			}

			if (firmware_version_resp_rcvd == false)
			{
				releaseBLE();
				throw new TimeoutException("Timeout reading IMR firmware version");
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort Open", "IMR Firmware Version: " + firmwareRevision, true);

			// read the imr serial number (just for information)

			serial_number_resp_rcvd = false;

			if (bt_gatt == null || !bt_gatt.ReadCharacteristic(SerialNumberStringCharact))
			{
				releaseBLE();
				throw new InvalidOperationException("Read serial number call failed");
			}

			tickcount2 = Environment.TickCount + 2000;

			while (Environment.TickCount < tickcount2 && bt_gatt != null)
			{
				if (serial_number_resp_rcvd == true)
				{
					break;
				}

				Thread.Sleep(10);
			}

			if (serial_number_resp_rcvd == false)
			{
				releaseBLE();
				throw new TimeoutException("Timeout reading IMR serial number");
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort Open", "IMR Serial Number: " + serialNumber, true);

			// read the imr model number (just for information)

			model_number_resp_rcvd = false;

			if (bt_gatt == null || !bt_gatt.ReadCharacteristic(ModelNumberStringCharact))
			{
				releaseBLE();
				throw new InvalidOperationException("Read model number call failed");
			}

			tickcount2 = Environment.TickCount + 2000;

			while (Environment.TickCount < tickcount2 && bt_gatt != null)
			{
				if (model_number_resp_rcvd == true)
				{
					break;
				}

				Thread.Sleep(10);
			}

			if (model_number_resp_rcvd == false)
			{
				releaseBLE();
				throw new TimeoutException("Timeout reading IMR model number");
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort Open", "IMR Model Number: " + modelNumber, true);

			//clear out the imr buffer

			if (ClearIMRBuffer() == false)
			{
				releaseBLE();
                throw new InvalidOperationException("Unable to clear IMR data buffer");
			}

			//clear out the rx buffer

			DiscardInBuffer();

			//start the rx thread

			rx_thread_enabled = true;

			// RxThread starts before the radio-on write; both take CharactReadWriteLockObj, so the
			// radio-on write and the notification setup in RxThread run one after the other in
			// whichever order gets the lock first.
			ThreadPool.QueueUserWorkItem((b) => RxThread());

			//turn on the radio

			byte[] turn_radio_on_cmd = new byte[1] { 1 };    //cmd to turn on radio

			// The radio-on write waits up to 2 seconds for OnCharacteristicWrite; the value
			// WriteCharacteristic returns is only logged, and only the callback flag decides
			// success.
			lock (CharactReadWriteLockObj)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "turning on radio...", true);

				charact_written = false;

				try
				{
					RadioControlCharact.SetValue(turn_radio_on_cmd);
					if (bt_gatt != null)
					{
						bool result = bt_gatt.WriteCharacteristic(RadioControlCharact);
						Galrivan.Mobile.Radio.Diagnostics.Log.Information("1) bt_gatt.WriteCharacteristic(RadioControlCharact)", "result: " + result.ToString());
					}
				}
				catch (Exception e)
				{
					releaseBLE();
					throw new InvalidOperationException("Exception turning on radio" + e);
				}

				//wait for rx

				tickcount2 = Environment.TickCount + 2000;

				while (Environment.TickCount < tickcount2)
				{
					if (charact_written == true)
					{
						break;
					}

					Thread.Sleep(10);
				}

				if (charact_written == false)
				{
					releaseBLE();

					throw new TimeoutException("Timeout waiting for radio power-on response");
				}
			}

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Open finished");
		}

		/// <summary>
		/// Background loop started by Open. It first tries to turn on notifications for the data
		/// characteristic; on success it sets notification_state to 3 and from then on only sleeps
		/// while OnCharacteristicChanged fills RxBuf. Otherwise it polls: read the byte count and,
		/// if nonzero, read one chunk of at most 22 bytes into RxBuf. It exits when Close clears
		/// rx_thread_enabled, then clears rx_thread_is_running.
		/// </summary>
		public void RxThread()
		{
			int i;
			bool tx_failed = false;

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Rx thread starting");

			rx_thread_is_running = true;

			//enable notification of this characteristic

			lock (CharactReadWriteLockObj)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort RxThread", "enabling notification...");

				charact_written = false;

				try
				{
					descriptor_written = false;

					if (bt_gatt != null)
						bt_gatt.SetCharacteristicNotification(RadioGetDataCharact, true);

					RadioGetDataNotifyDescriptor = RadioGetDataCharact.GetDescriptor(RadioGetDataNotifyDescUuid);

					byte[] notify_cmd = new byte[1] { 1 };

					RadioGetDataNotifyDescriptor?.SetValue(notify_cmd);

					bt_gatt?.WriteDescriptor(RadioGetDataNotifyDescriptor);
				}
				catch (Exception e)
				{
					tx_failed = true;
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", e, "Exception enabling notification");
				}

				if (tx_failed == false)
				{
					//wait for rx

					int tickcount;
					tickcount = Environment.TickCount + 2000;

					while (Environment.TickCount < tickcount)
					{
						if (descriptor_written == true)
						{
							break;
						}

						Thread.Sleep(10);
					}

					if (descriptor_written == false)
					{
						tx_failed = true;
						Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", "Timeout enabling notification");
					}
				}
			}

			if (tx_failed == false)
			{
				notification_state = 3;
			}

			//poll the imr each 30 msec, until we receive notification that
			//data is in the characteristic

			while (rx_thread_enabled == true)
			{
				tx_failed = false;

				// Polling runs only in state 0: one count read, then at most one data read per
				// pass, all under CharactReadWriteLockObj so Write and the control writes cannot
				// interleave with them.
				if (notification_state == 0)
				{
					lock (CharactReadWriteLockObj)
					{
						//initiate a read of the bulk data count
						try
						{
							num_bytes_response_rcvd = false;

							if (bt_gatt == null || !bt_gatt.ReadCharacteristic(RadioDataCountCharact))
							{
								tx_failed = true;
								Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", "Read num bytes call failed");
							}

							if (tx_failed == false)
							{
								int tickcount;
								tickcount = Environment.TickCount + 1000;

								while (Environment.TickCount < tickcount)
								{
									if (num_bytes_response_rcvd == true)
									{
										break;
									}

									Thread.Sleep(2);
								}

								if (num_bytes_response_rcvd == false)
								{
									tx_failed = true;
									Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", "Timeout waiting for num bytes response");
								}
							}
						}
						catch (Exception e)
						{
							tx_failed = true;
							Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", e, "Exception reading num IMR bytes");
						}

						if(tx_failed == true)
						{
							// A failed count read counts as an empty device buffer, so no data
							// read follows and the pass sleeps 300 ms.
							num_bytes_in_imr_buffer = 0;
						}

						//read and push data into rx buf

						else if (num_bytes_in_imr_buffer > 0 && rx_thread_enabled == true)
						{
							try
							{
								data_read_response_rcvd = false;

								if (bt_gatt == null || !bt_gatt.ReadCharacteristic(RadioGetDataCharact))
								{
									tx_failed = true;
									Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", "Read IMR data call failed");
								}

								if (tx_failed == false)
								{
									int tickcount;
									tickcount = Environment.TickCount + 1000;

									while (Environment.TickCount < tickcount)
									{
										if (data_read_response_rcvd == true)
										{
											break;
										}

										Thread.Sleep(2);
									}

									if (data_read_response_rcvd == false)
									{
										tx_failed = true;
										Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", "Timeout waiting for IMR data response");
									}
								}

								if (tx_failed == false)
								{
									lock (RxBufLockObj)
									{
										for (i = 0; i < rcvd_data_chunk_len; i++)
										{
											// Once 65535 bytes are stored the rest of the chunk is
											// dropped instead of overwriting unread data; each
											// check re-enters RxBufLockObj through BytesToRead,
											// which C# locks allow on the same thread.
											if (this.BytesToRead < 65535)
											{
												RxBuf[RxBufTailIndex] = rcvd_data_chunk[i];

												RxBufTailIndex++;

												if (RxBufTailIndex >= RxBufSize)
													RxBufTailIndex = 0;
											}
										}
									}
									// If there is an event callback registered, notify that we have data.
									if (DataReceived != null)
									{
										try
										{
											DataReceived(this);
										}
										catch (Exception e)
										{
											tx_failed = true;
											Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", e, "Exception passing data to host");
										}
									}
								}
							}
							catch (Exception e)
							{
								tx_failed = true;
								Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort RxThread", e, "Exception reading IMR buf data");
							}
						}
					}
				}
				else if (notification_state == 1)
				{
					//simulate notification timeout
					notification_state = 2;
				}

				//determine how long to sleep after poll or notification of data available

				if (tx_failed == true)
				{
					// Pacing: 300 ms after a failure; otherwise 10 ms when the device reported no
					// data, plus 500 ms whenever polling is off, so notification mode sleeps at
					// least 500 ms per pass. After a successful polled data read the next pass
					// starts at once.
					Thread.Sleep(300);
				}
				else
				{
					if (this.num_bytes_in_imr_buffer == 0)
					{
						//no data in imr buffer; could have timed out before buffer was loaded; 
						//poll within 10msec
						Thread.Sleep(10);
					}

					if (notification_state != 0)
					{
						//no valid notification of data; poll within 500msec
						Thread.Sleep(500);
					}
				}
			}

			this.rx_thread_is_running = false;

			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "RxThread terminating");
		}

		/// <summary>
		/// Stops any scan, asks RxThread to stop and waits up to 2 seconds, marks the state
		/// Disconnecting, writes a single zero byte to the control characteristic to turn the radio
		/// off, then releases the GATT client. Timeouts and exceptions in these steps are only
		/// logged, so Close goes on to releaseBLE.
		/// </summary>
		public void Close()
		{
			Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "Close started");

			if (IsScanning == true)
			{
				BtAdapter.StopLeScan(LeScanCBobj);
				IsScanning = false;
				ScanTimeoutTickCount = Environment.TickCount;
			}

			// Attempt to close at the port level
			rx_thread_enabled = false;

			//wait for the thread termination

			int tickcount;
			tickcount = Environment.TickCount + 2000;

			while (Environment.TickCount < tickcount)
			{
				if (rx_thread_is_running == false)
				{
					//flag is set when rx thread finishes
					break;
				}

				Thread.Sleep(20);
			}

			if (rx_thread_is_running == true)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort Close", "Timeout waiting for Rx thread stopped");
			}

			// Setting Disconnecting before the link drops makes GattCallback pass true to
			// BLEDisconnected for the disconnect that follows.
			conn_state = ConnectionState.Disconnecting;

			//turn the radio off

			if (bt_gatt != null && RadioControlCharact != null)
			{
				byte[] turn_radio_off_cmd = new byte[1]; //cmd to turn off radio	

				lock (CharactReadWriteLockObj)
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort Close", "turning off radio...", true);

					charact_written = false;

					try
					{
						RadioControlCharact.SetValue(turn_radio_off_cmd);
						if (bt_gatt != null)
						{
							var result = bt_gatt.WriteCharacteristic(RadioControlCharact);
							Galrivan.Mobile.Radio.Diagnostics.Log.Information("2) bt_gatt.WriteCharacteristic(RadioControlCharact)", "result: " + result.ToString());
						}
					}
					catch (Exception e)
					{
						Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort Close", e, "Exception turning radio off");
					}

					//wait for rx

					tickcount = Environment.TickCount + 2000;

					while (Environment.TickCount < tickcount)
					{
						if (charact_written == true)
						{
							break;
						}

						Thread.Sleep(10);
					}

					if (charact_written == false)
					{
						Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort Close", "Timeout turning radio off");
					}
				}
			}

			releaseBLE();
		}

		/// <summary>
		/// Disconnects, closes and disposes the GATT client and disposes the device object under
		/// BluetoothLockObj, then forces conn_state to Disconnected; every step tolerates null
		/// fields, so it can run after a partial Open.
		/// </summary>
		private void releaseBLE()
		{
			lock (BluetoothLockObj)
			{
				bt_gatt?.Disconnect();
				bt_gatt?.Close();
				bt_gatt?.Dispose();
				bt_gatt = null;

				BtDevice?.Dispose();
				BtDevice = null;

				conn_state = ConnectionState.Disconnected;
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// Only a Connected port is closed here; a port in Connecting or Disconnecting is left
			// as it is.
			if (this.connection_state == ConnectionState.Connected)
			{
				Close();
			}
		}

		/// <summary>
		/// IsOpen - If the port is open, return true
		/// </summary>
		/// <returns>true - Port opened, false - not open</returns>
		public bool IsOpen
		{
			get
			{
				if (conn_state == ConnectionState.Connected)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// BytesToRead - Number of bytes in the Serial Buffer
		/// </summary>
		public int BytesToRead
		{
			get
			{
				lock (RxBufLockObj)
				{
					// When the tail has wrapped past the end, the buffer size is added: head 65530
					// and tail 4 give 4 + 65536 - 65530 = 10 bytes.
					if (RxBufHeadIndex > RxBufTailIndex)
						return (RxBufTailIndex + RxBufSize - RxBufHeadIndex);
					else
						return (RxBufTailIndex - RxBufHeadIndex);
				}
			}
		}

		/// <summary>
		/// ReadByte - Read a single Byte from the Rx Buffer
		/// </summary>
		/// <returns>Character read from Buffer</returns>
		public int ReadByte()
		{
			lock (RxBufLockObj)
			{
				// Returns -1 when empty; BytesToRead takes the same lock again, which C# allows
				// for the thread already holding it.
				if (BytesToRead > 0)
				{
					byte ByteRead = RxBuf[RxBufHeadIndex];
					RxBufHeadIndex++;
					if (RxBufHeadIndex >= RxBufSize)
						RxBufHeadIndex = 0;

					return ByteRead;
				}
			}

			return -1;
		}

		/// <summary>
		/// Copies up to Length bytes into Buffer from index Start and returns the count, limited by
		/// bytes buffered and by room left in Buffer. Example: 30 buffered, Start 10, Length 16,
		/// Buffer.Length 20 gives 16, then 20 - 10 = 10 copied. The count is taken before the lock,
		/// so bytes arriving in between wait for the next call.
		/// </summary>
		public int Read(byte[] Buffer, int Start, int Length)
		{
            var BytesAvailable = BytesToRead;
            if (BytesAvailable > Length)
                BytesAvailable = Length;
		    
            if ((Start + BytesAvailable ) > Buffer.Length)
                BytesAvailable = Buffer.Length - Start;

			lock (RxBufLockObj)
			{
				for (int Index = Start; Index < (Start + BytesAvailable); Index++)
				{
					Buffer[Index] = RxBuf[RxBufHeadIndex];
					RxBufHeadIndex++;
					if (RxBufHeadIndex >= RxBufSize)
						RxBufHeadIndex = 0;
				}
			}
			return BytesAvailable;
		}

		/// <summary>
		/// Sends Length bytes from Buffer, starting at Start, to the command characteristic in
		/// packets of at most 20 bytes, each acknowledged by OnCharacteristicWrite within 2 seconds
		/// before the next goes out; 45 bytes leave as 20, 20 and 5. A missing acknowledgement
		/// throws TimeoutException after earlier packets have already been sent.
		/// </summary>
		public void Write(byte[] Buffer, int Start, int Length)
		{
			int local_cmd_index = Start;
			int local_cmd_remaining_len = Length;
			int packet_len = 20;

			if (Buffer == null)
			{
				throw new InvalidOperationException("null buffer passed to Write method");
			}

			if (RadioCmdCharact == null)
			{
				throw new InvalidOperationException("Cannot write; cmd charactistic is null");
			}

			if (Length <= 0)
			{
				throw new InvalidOperationException("invalid write cmd length: " + Length.ToString());
			}

			if (Buffer.Length < (Length + Start))
			{
				throw new InvalidOperationException("Write cmd extends past end of buffer");
			}

			if (bt_gatt == null)
			{
				throw new InvalidOperationException("Cannot write; bt_gatt is null");
			}

			try
			{
				//cmd packetization loop; BLE packets are limited to 20 bytes

				while (local_cmd_remaining_len > 0)
				{
					int write_len = packet_len;

					if (write_len > local_cmd_remaining_len)
						write_len = local_cmd_remaining_len;

					// The lock is held per packet rather than for the whole command, so RxThread
					// polling reads can run between packets of one command.
					lock (CharactReadWriteLockObj)
					{
						//create the new packet

						byte[] local_buffer = new byte[write_len];
						System.Array.Copy(Buffer, local_cmd_index, local_buffer, 0, write_len);

						//write the new packet

						charact_written = false;

						RadioCmdCharact.SetValue(local_buffer);

						try
						{
							if (bt_gatt != null)
							{
								bt_gatt.WriteCharacteristic(RadioCmdCharact);

								//wait for callback

								int tickcount;
								tickcount = Environment.TickCount + 2000;

								while (Environment.TickCount < tickcount)
								{
									if (charact_written == true)
									{
										break;
									}

									Thread.Sleep(10);
								}
							}
						}
						catch (Exception e)
						{
							Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", e, "Write");
						}

						if (charact_written == false)
						{
							throw new TimeoutException("Timeout waiting for gatt charact write");
						}
					}

					//shorten the remaining cmd len

					local_cmd_remaining_len -= write_len;

					//advance the cmd buff index

					local_cmd_index += write_len;
				}
			}
			catch (Exception e)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort Write", e, "Exception writing command");

				throw e;
			}
		}

		/// <summary>
		/// DiscardInBuffer - Clear the recieve buffer
		/// </summary>
		public void DiscardInBuffer()
		{
			// Drops every unread byte by moving head to tail; the device-side buffer is untouched,
			// which ClearIMRBuffer handles.
			lock (RxBufLockObj)
			{
				RxBufHeadIndex = RxBufTailIndex;
			}
		}

		/// <summary>
		/// ClearIMRBuffer - Clear the radio's receive buffer
		/// </summary>
		/// <returns>true if the radio acknowledged the clear command</returns>
		public bool ClearIMRBuffer()
		{
			// Here tx_failed is true when the clear succeeded: it is set once the write is issued,
			// reset if no confirmation arrives within 2 seconds, and returned as the result.
			bool tx_failed = false;

			// The control characteristic takes one-byte commands: Close writes 0, Open writes 1
			// and this method writes 2.
			byte[] cmd = new byte[] { (byte)2 };  //cmd to clear imr rx buffer

			lock (CharactReadWriteLockObj)
			{
				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "clearing IMR buffer...");

				charact_written = false;

				try
				{
					RadioControlCharact.SetValue(cmd);
					if (bt_gatt != null)
					{
						var result = bt_gatt.WriteCharacteristic(RadioControlCharact);
						Galrivan.Mobile.Radio.Diagnostics.Log.Information("3) bt_gatt.WriteCharacteristic(RadioControlCharact)", "result: " + result.ToString());
						tx_failed = true;
					}
				}
				catch (Exception e)
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", e, "Exception clearing IMR buffer");
				}

				if (tx_failed == true)
				{
					//wait for rx

					int tickcount;
					tickcount = Environment.TickCount + 2000;

					while (Environment.TickCount < tickcount)
					{
						if (charact_written == true)
						{
							break;
						}

						Thread.Sleep(10);
					}

					if (charact_written == false)
					{
						tx_failed = false;
						Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", "Timeout clearing IMR buffer");
					}
				}
			}

			return tx_failed;
		}

        /// <summary>
		/// The time the last data was RX'ed
		/// </summary>
        public DateTime LastRxTime 
        {
            // Always reports DateTime's earliest value, year 1 January 1, and discards
            // assignments.
            get { return new DateTime(0001, 1, 1); }
            set { }
        }

        #endregion
        #region private and protected methods

		/// <summary>
		/// Blocking read of the battery characteristic under CharactReadWriteLockObj with a
		/// 2-second wait; on failure, timeout or exception batteryLevel becomes null, otherwise
		/// OnCharacteristicRead has stored the first byte of the value.
		/// </summary>
		private void ReadBatteryLevel()
		{
			bool tx_failed = false;

			lock (CharactReadWriteLockObj)
			{
				//initiate a read of the battery level

				try
				{
					battery_level_resp_rcvd = false;

					if (bt_gatt == null || !bt_gatt.ReadCharacteristic(BatteryLevelCharact))
					{
						batteryLevel = null;
						tx_failed = true;
						Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort ReadBatteryLevel", "Read battery level call failed");
					}

					if (tx_failed == false)
					{
						int tickcount;
						tickcount = Environment.TickCount + 2000;

						while (Environment.TickCount < tickcount)
						{
							if (battery_level_resp_rcvd == true)
							{
								break;
							}

							Thread.Sleep(2);
						}

						if (battery_level_resp_rcvd == false)
						{
							batteryLevel = null;

							tx_failed = true;
							Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort ReadBatteryLevel", "Timeout waiting for battery level response");
						}
					}
				}
				catch (Exception e)
				{
					batteryLevel = null;

					tx_failed = true;
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort ReadBatteryLevel", e, "Exception reading battery level");
				}

				return;
			}
		}

		/// <summary>
		/// Runs on the Bluetooth callback thread and only stores results into fields of Port and
		/// raises flags; the threads waiting in Open, Write, RxThread and the other methods notice
		/// them by polling.
		/// </summary>
		protected class GattCallback : BluetoothGattCallback
		{
			private AndroidBLESerialPort Port;

			public GattCallback(AndroidBLESerialPort port)
			{
				this.Port = port;
			}

			public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
			{
				Console.WriteLine("GattStatus: " + status.ToString() + " " + newState.ToString());


				switch (newState)
				{
					case ProfileState.Disconnected:
						Console.WriteLine("GATT disconnected");
						// True when Close had already set Disconnecting, or the state was already
						// Disconnected, which separates a disconnect during Close from one
						// arriving while connected or connecting.
						bool wasDisconnecting = Port.conn_state == ConnectionState.Disconnecting || Port.conn_state == ConnectionState.Disconnected;
						Port.conn_state = ConnectionState.Disconnected;

						// A disconnect with status 133 updates the state but raises no
						// BLEDisconnected; the retry loop in Open still sees Disconnected and
						// reconnects.
						if ((int)status != 133)
						{
							Port.BLEDisconnected?.Invoke(wasDisconnecting);
						}
						break;

					case ProfileState.Connecting:
						Console.WriteLine("GATT connecting...");
						Port.conn_state = ConnectionState.Connecting;
						break;

					case ProfileState.Connected:
						Console.WriteLine("GATT connected");
						Port.conn_state = ConnectionState.Connected;
						break;

					case ProfileState.Disconnecting:
						Console.WriteLine("GATT disconnecting...");
						Port.conn_state = ConnectionState.Disconnecting;
						break;

					default:
						Console.WriteLine("Unrecognized connect state");
						break;
				}
			}

			public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
			{
				if (status == GattStatus.Success)
				{
					Console.WriteLine("services discovered");

					Port.services_discovered = true;
				}
				else
				{
					Console.WriteLine("service discovery failed");

					Port.services_discovered = false;
				}
			}

			public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
			{
				Port.charact_changed = true;

				if (characteristic.Uuid.Equals(RadioGetDataCharactUuid))
				{
                    // It's the buffered data, read it and push it into the rx buffer
                    var chunk = characteristic.GetValue();
				    var length = chunk.Length;

				    lock (Port.RxBufLockObj)
				    {
				        // The chunk is cut so the ring never holds more than 65535 bytes: with
				        // 65530 stored, a 20-byte chunk keeps only 5. Unlike the polled path,
				        // notification chunks have no 22-byte limit.
				        if ((Port.BytesToRead + length) > 65535)
				            length = 65535 - Port.BytesToRead;
				        
                        for (int Index = 0; Index < length; Index++)
				        {
				            Port.RxBuf[Port.RxBufTailIndex] = chunk[Index];

				            Port.RxBufTailIndex++;

				            if (Port.RxBufTailIndex >= RxBufSize)
				                Port.RxBufTailIndex = 0;
				        }
				    }

				    // If there is an event callback registered, notify that we have data.
				    if (Port.DataReceived != null)
				    {
				        try
				        {
				            Port.DataReceived(Port);
				        }
				        catch (Exception e)
				        {
				            Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort NotifyEvent", e, "Exception passing data to host");
				        }
				    }
				}
				else
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort NotifyEvent", "notification from unexpected characteristic");
				}
			}


			public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
			{
				// This is set only on success, so a failed descriptor write lets the wait in
				// RxThread time out and polling stays in use.
				Port.descriptor_written = status == GattStatus.Success;

				Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "descriptor written");
			}

			/// <summary>
			/// A failed write is logged and leaves charact_written false, so the waiting caller
			/// reaches its timeout.
			/// </summary>
			public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
			{
				if (status == GattStatus.Success)
				{
					Port.charact_written = true;

					Galrivan.Mobile.Radio.Diagnostics.Log.Verbose("AndroidBLESerialPort", "characteristic written");
				}
				else
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", "Failed to write to the bluetooth device. Error code: " + status.ToString());
				}
			}

			/// <summary>
			/// Dispatches by characteristic UUID, storing the value into the matching Port field
			/// before raising that read's flag; a non-success status raises no flag, so the waiter
			/// times out.
			/// </summary>
			public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
			{
				if (status == GattStatus.Success)
				{
					byte[] charact_value = characteristic.GetValue();

					Int32 len = charact_value.Length;

					if (characteristic.Uuid.Equals(RadioDataCountCharactUuid))
					{
						//this is the response to the radio data count read

						Port.num_bytes_in_imr_buffer = 0;

						if (len > 0)
						{
							// The count is big-endian: bytes 00 00 01 02 give 258. A shorter value
							// fills from the top, so a single byte 05 gives 0x05000000.
							Port.num_bytes_in_imr_buffer = charact_value[0] << 24;
						}

						if (len > 1)
						{
							Port.num_bytes_in_imr_buffer |= charact_value[1] << 16;
						}

						if (len > 2)
						{
							Port.num_bytes_in_imr_buffer |= charact_value[2] << 8;
						}

						if (len > 3)
						{
							Port.num_bytes_in_imr_buffer |= charact_value[3];
						}

                        if (Port.num_bytes_in_imr_buffer > 0)
                        {
                            Galrivan.Mobile.Radio.Diagnostics.Log.Verbose("AndroidBLESerialPort", "data count: " + Port.num_bytes_in_imr_buffer.ToString());
                        }

						Port.num_bytes_response_rcvd = true;
					}
					else if (characteristic.Uuid.Equals(RadioGetDataCharactUuid))
					{
						//this is the response to the radio data read

						if (len > BLE_uplink_chunk_len) len = BLE_uplink_chunk_len;
						Port.rcvd_data_chunk_len = len;

						System.Array.Copy(charact_value, Port.rcvd_data_chunk, len);

						Galrivan.Mobile.Radio.Diagnostics.Log.Verbose("AndroidBLESerialPort", "rcvd " + charact_value.Length.ToString() + " bytes: " + charact_value.ToHexString(false));

						Port.data_read_response_rcvd = true;
					}
					else if (characteristic.Uuid.Equals(FirmwareRevisionStringUuid))
					{
						//this is the response to the imr firmware version data read

						char[] char_array = new char[len];

						// Array.Copy widens each byte to a char with the same code, so the string
						// is built byte for byte with no UTF-8 decoding; the serial and model
						// strings below are built the same way.
						System.Array.Copy(charact_value, char_array, len);

						Port.firmwareRevision = new string(char_array);

						Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "rcvd firmware revision: " + Port.firmwareRevision);

						Port.firmware_version_resp_rcvd = true;
					}
					else if (characteristic.Uuid.Equals(ModelNumberStringUuid))
					{
						//this is the response to the imr model number info read

						char[] char_array = new char[len];

						System.Array.Copy(charact_value, char_array, len);

						Port.modelNumber = new string(char_array);

						Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "rcvd model number: " + Port.modelNumber);

						Port.model_number_resp_rcvd = true;
					}
					else if (characteristic.Uuid.Equals(SerialNumberStringUuid))
					{
						//this is the response to the imr serial number info read

						char[] char_array = new char[len];

						System.Array.Copy(charact_value, char_array, len);

						Port.serialNumber = new string(char_array);

						Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "rcvd serial number: " + Port.serialNumber);

						Port.serial_number_resp_rcvd = true;
					}
					else if (characteristic.Uuid.Equals(BatteryLevelUuid))
					{
						//this is the response to the imr battery level info read

						Port.batteryLevel = charact_value[0];

						Galrivan.Mobile.Radio.Diagnostics.Log.Information("AndroidBLESerialPort", "rcvd battery level data: " + charact_value.ToHexString(false));

						Port.battery_level_resp_rcvd = true;
					}
					else
					{
						Console.WriteLine("unsupported characteristic read");
					}
				}
				else
				{
					Galrivan.Mobile.Radio.Diagnostics.Log.Error("AndroidBLESerialPort", "Failed to read from bluetooth device. Error code: " + status.ToString());
				}
			}
		}

		/// <summary>
		/// Receives each advertisement during a scan; keeps only devices whose name starts with
		/// IMR, skips addresses already in BTDeviceList and, when a target address is set, any
		/// other address.
		/// </summary>
		class LeScanCallbackClass : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
		{
			private AndroidBLESerialPort Port;

			public LeScanCallbackClass(AndroidBLESerialPort port)
			{
				this.Port = port;
			}

			public void OnLeScan(BluetoothDevice dvc, int rssi, byte[] scan_record)
			{
				if (dvc.Name != null && dvc.Name.StartsWith("IMR"))
				{
					//don't add duplicate discoveries

					bool already_discovered = false;

					if (Port.BTDeviceList.Count > 0)
					{
						foreach (BluetoothDevice dl in Port.BTDeviceList)
						{
							if (dl.Address == dvc.Address)
							{
								already_discovered = true;
								break;
							}
						}
					}

					if (already_discovered == false)
					{
						bool are_we_interested = true;

						if (Port.ScanTargetMACaddr != "")
						{
							if (!dvc.Address.Equals(Port.ScanTargetMACaddr, StringComparison.OrdinalIgnoreCase))
								are_we_interested = false;
						}

						if (are_we_interested == true)
						{
							Port.BTDeviceList.Add(dvc);
							// The device is recorded even without a BLEDeviceDiscovered handler,
							// but the early stop for a target address happens only when a handler
							// is set.
							if (Port.BLEDeviceDiscovered != null)
							{
								Port.BLEDeviceDiscovered(dvc.Name, dvc.Address);
								if (Port.ScanTargetMACaddr != "")
								{
									lock (Port.ScanLockObj)
									{
										Port.ScanTimeoutTickCount = Environment.TickCount;
									}
								}
							}
						}
					}
				}
			}
		}

		#endregion
		// end of private methods	
	}
}
