// Stand-in for the optical service, the program installed on the phone that drives the optical probe (not this
// project's): an exported bound service. One call: the probe parameters (the shared contract,
// Galrivan.Mobile.Services.Reading, as DataContract XML) in, the OpticalProbeResult out. The probe is held to
// the meter described by the file PHONE_OPTICAL_METER names ("key=value" lines: DeviceID, TIM, Password,
// Readings (one per channel, comma separated), Demand). The answer is worked out from that meter and the
// parameters; its error codes: 01 no probe (no PHONE_OPTICAL_METER or no such file: the probe port does not
// open), 02 the meter is not of the TIM asked for, 03 the password is refused, 04 the meter's device id is not
// the expected one while a mismatch is honoured ('P'). A read appends the meter's record to the HHF file named by
// LoadProfileFileName: "H,deviceid,yyyyMMddHHmmss,channels" then "C,channel,reading" for each channel. A demand
// reset sets the meter's Demand to 0 in its file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Galrivan.Mobile.Services.Reading;

namespace Galrivan.Stubs.OpticalService
{
    [Service(Name = ClassName, Exported = true)]
    public class OpticalProbeService : Service
    {
        public const string PackageName = "galrivan.mobile.opticalservice";
        public const string ClassName = PackageName + ".OpticalProbeService";

        public override IBinder OnBind(Intent intent) => new Stub();

        sealed class Stub : Binder
        {
            const string Descriptor = PackageName + ".IOpticalProbeService";

            public Stub() { AttachInterface(null, Descriptor); }

            protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
            {
                if (code != InterfaceConsts.FirstCallTransaction) return base.OnTransact(code, data, reply, flags);
                data.EnforceInterface(Descriptor);
                var parameters = (OpticalProbeParameters)Read(typeof(OpticalProbeParameters), data.ReadString());
                var result = Probe(parameters);
                reply.WriteNoException();
                reply.WriteString(Write(result));
                return true;
            }
        }

        static OpticalProbeResult Probe(OpticalProbeParameters p)
        {
            string file = Environment.GetEnvironmentVariable("PHONE_OPTICAL_METER");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                p.OpenReturnCode = "01";
                return Failed(p, "01", "Open");
            }
            var meter = File.ReadAllLines(file).Select(line => line.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2)
                .ToDictionary(kv => kv[0].Trim(), kv => kv[1].Trim());
            string Value(string key) => meter.TryGetValue(key, out var v) ? v : string.Empty;

            p.LocalSetupReturnCode = "00";
            if (!string.IsNullOrEmpty(p.TIMName) && p.TIMName != "ANY" && p.TIMName != Value("TIM"))
            {
                p.SetupReturnCode = "02";
                return Failed(p, "02", "Setup");
            }
            p.SetupReturnCode = "00";
            if (!string.IsNullOrEmpty(p.PasswordID) && p.PasswordID != Value("Password"))
            {
                p.OpenReturnCode = "03";
                return Failed(p, "03", "Open");
            }
            p.DeviceID = Value("DeviceID");
            p.TIMName = Value("TIM");
            if (!string.IsNullOrEmpty(p.ExpectedDeviceID) && p.ExpectedDeviceID != p.DeviceID && p.MeterIDMismatchIndicator == 'P')
            {
                p.OpenReturnCode = "04";
                return Failed(p, "04", "Open");
            }
            p.OpenReturnCode = "00";
            p.DeviceDateTime = DateTime.Now;
            string[] readings = Value("Readings").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).ToArray();
            p.NumberOfChannels = readings.Length;
            if (p.StatusCheckFlag) p.StatusCheckReturnCode = "00";
            if (p.VisualReadFlag || p.TOURegisterReadFlag)
            {
                var record = new StringBuilder();
                record.Append("H," + p.DeviceID + "," + p.DeviceDateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "," + readings.Length + "\r\n");
                for (int channel = 1; channel <= readings.Length; channel++)
                    record.Append("C," + channel + "," + readings[channel - 1] + "\r\n");
                File.AppendAllText(p.LoadProfileFileName, record.ToString());
                if (p.TOURegisterReadFlag) p.TOURegisterReadReturnCode = "00";
            }
            if (p.ResetDemandFlag)
            {
                File.WriteAllLines(file, meter.Select(kv => kv.Key + "=" + (kv.Key == "Demand" ? "0" : kv.Value)));
                p.ResetDemandReturnCode = "00";
            }
            p.CloseReturnCode = "00";
            p.ErrorCode = "00";
            return new OpticalProbeResult { Parameters = p, Code = 0 };
        }

        static OpticalProbeResult Failed(OpticalProbeParameters p, string errorCode, string function)
        {
            p.ErrorCode = errorCode;
            p.ErrorFunctionRequest = function;
            p.ErrorFromSession = true;
            return new OpticalProbeResult { Parameters = p, Code = int.Parse(errorCode, CultureInfo.InvariantCulture) };
        }

        static object Read(Type type, string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
                return new DataContractSerializer(type).ReadObject(reader);
        }

        static string Write(object value)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            return text.ToString();
        }
    }
}
