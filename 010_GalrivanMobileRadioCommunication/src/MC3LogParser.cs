/*
 * Turns a recorded radio log into meter reads grouped by endpoint and tagged with a GPS position.
 * ParseForReads pulls the entries through the injected reader and walks them in order, keeping the
 * most recent valid GPRMC fix as the current position. ParseSCMBytes, ParseSCMPlusBytes or
 * Parse100TBytes turns each decodable message into an MC3LogRead. The read is stamped with that
 * position and the entry time, then filed under its endpoint id joined with its market type.
 * Within one endpoint, only one read is kept per position: the one with the higher RSSI. Every GPS
 * sentence is also copied, with its time, into the caller's list.
 */
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class MC3LogParser
    {
        /// <summary>
        /// This field is filled on each ParseForReads call, so every call reads the log again.
        /// </summary>
        private IEnumerable<Mc3LogEntry> m_MC3LogEntries;
        /// <summary>
        /// Indexed by a type number to get the market type string for a read.
        /// </summary>
        private EndpointMarketTypes m_EndpointMarketTypes = new EndpointMarketTypes();
        /// <summary>
        /// Turns the raw bytes of a GPS entry into the text that is then split on commas.
        /// </summary>
        private Func<byte[], string> m_AsciiEncoder;
        private Func<string, IEnumerable<Mc3LogEntry>> m_ReadMC3LogEntries;
        private string m_LogFilePath;
        
        /// <summary>
        /// Reading and text decoding are passed in, so the parser does no file or encoding work
        /// itself. Nothing is read until ParseForReads is called.
        /// </summary>
        public MC3LogParser(string logFilePath, Func<string, IEnumerable<Mc3LogEntry>> readMC3LogEntries, Func<byte[], string> asciiEncoder)
        {
            m_AsciiEncoder = asciiEncoder;
            m_ReadMC3LogEntries = readMC3LogEntries;
            m_LogFilePath = logFilePath;
        }
                
        /// <summary>
        /// Reads are keyed by EndpointIdentifier + MarketType with no separator; for example, id
        /// "123" and market "G" give the key "123G". nmeaSentences may be null, in which case
        /// sentences are not collected. The list itself is never replaced.
        /// </summary>
        public Dictionary<string, List<MC3LogRead>> ParseForReads(ref List<Tuple<DateTime,string>> nmeaSentences)
        {
            m_MC3LogEntries = m_ReadMC3LogEntries(m_LogFilePath);
            
            Dictionary<string, List<MC3LogRead>> mc3LogReadsByEndpoint = new Dictionary<string, List<MC3LogRead>>();
            List<MC3LogRead> virtualMeterReads = null;
            // Position starts at 0, 0, so reads logged before the first valid fix are stamped "0"
            // and "0".
            double latitude = 0;
            double longitude = 0;

            foreach (Mc3LogEntry mc3LogEntry in m_MC3LogEntries)
            {
                MC3LogRead singleRead = null;

                // Sources 1, 3 and 5 are decoded as messages and source 8 as GPS text. Sources 2
                // and 4, and any value not listed, are skipped.
                switch (mc3LogEntry.MessageSource)
                {
                    // We don't do anything with these (yet)
                    case 2:
                    case 4:
                        break;

                    case 1:
                    case 3:
                    case 5:
                        // We're only interested in ERT messages
                        if (mc3LogEntry.Data.Length >= 3 && mc3LogEntry.MessageType == 0x68)
                        {
                             // Each payload copy starts at offset 2 of Data and takes DataLength
                             // bytes. An id not listed here leaves singleRead null, so the entry
                             // is dropped. If Data holds fewer than DataLength + 2 bytes,
                             // Array.Copy throws and the whole parse ends.
                             switch (mc3LogEntry.MessageId)
                             {
                                case 0x19:
                                case 0x80:
                                    byte[] scmMsg = new byte[mc3LogEntry.DataLength];
                                    Array.Copy(mc3LogEntry.Data, 2, scmMsg, 0, scmMsg.Length);
                                    singleRead = ParseSCMBytes(scmMsg);
                                    break;
                                case 0x8A:
                                case 0x94:
                                case 0x9A:
                                    byte[] scmPlusMsg = new byte[mc3LogEntry.DataLength];
                                    Array.Copy(mc3LogEntry.Data, 2, scmPlusMsg, 0, scmPlusMsg.Length);
                                    singleRead = ParseSCMPlusBytes(mc3LogEntry.MessageId, scmPlusMsg);
                                    break;
                                case 0xA5:
                                case 0xA7:
                                case 0xA9:
                                    byte[] _100TMsg = new byte[mc3LogEntry.DataLength];
                                    Array.Copy(mc3LogEntry.Data, 2, _100TMsg, 0, _100TMsg.Length);
                                    singleRead = Parse100TBytes(mc3LogEntry.MessageId, _100TMsg);
                                    break;
                             }

                             if (singleRead != null)
                             {
                                singleRead.TimeOccurred = mc3LogEntry.TimeOccurred;
                                // Positions are stored as current-culture strings, and duplicates
                                // are found by comparing these strings exactly. Two fixes that
                                // differ in any printed digit therefore count as different places.
                                singleRead.Latitude = latitude.ToString();
                                singleRead.Longitude = longitude.ToString();
                                          
                                // Check to see if we've parsed reads for this id already
                                if (mc3LogReadsByEndpoint.TryGetValue(singleRead.EndpointIdentifier + singleRead.MarketType, out virtualMeterReads))
                                {
                                    bool newReading = false;
                                    int listIndex = 0;

                                    // Ensure there's only one read per location
                                    // If there is one, take the one with the higher signal strength
                                    foreach (MC3LogRead read in virtualMeterReads)
                                    {
                                        if (read.Latitude == singleRead.Latitude && read.Longitude == singleRead.Longitude)
                                        {
                                            // Only a strictly greater RSSI replaces the stored
                                            // read, at the same index; a tie keeps the older read.
                                            // For example, if the stored RSSI is -70, a new -65
                                            // replaces it but a new -70 does not. Reads decoded
                                            // without correlator data keep RSSI 0 and are compared
                                            // using that value.
                                            if (singleRead.RSSI > read.RSSI)
                                            {
                                                virtualMeterReads[listIndex] = singleRead;
                                            }

                                            // Either way the read counts as handled, so it is not
                                            // appended below.
                                            newReading = true;
                                            break;
                                        }

                                        listIndex++;
                                    }

                                    // There isn't a match for location, but there is for endpoint, so add it
                                    if (!newReading)
                                    {
                                        // This looks up the same list that TryGetValue returned.
                                        mc3LogReadsByEndpoint[singleRead.EndpointIdentifier + singleRead.MarketType].Add(singleRead);                                    
                                    }
                                }
                                else
                                {
                                    // No match for endpoint, create the first one
                                    virtualMeterReads = new List<MC3LogRead>();
                                    virtualMeterReads.Add(singleRead);
                                    mc3LogReadsByEndpoint.Add(singleRead.EndpointIdentifier + singleRead.MarketType, virtualMeterReads);
                                }
                            }
                        }
                        break;

                    case 8:
                        // Parse GPS Sentence
                        string sentence = m_AsciiEncoder(mc3LogEntry.Data);

                        // Every source-8 entry is copied here, whether or not it holds a valid
                        // fix.
                        nmeaSentences?.Add(new Tuple<DateTime, string>(mc3LogEntry.TimeOccurred, sentence));

                        // Field 0 names the sentence. For RMC, field 2 is the status, fields 3 and
                        // 4 are latitude and N/S, and fields 5 and 6 are longitude and E/W.
                        string[] sentenceParts = sentence.Split(',');
                        
                        switch (sentenceParts[0])
                        {
                            case "$GPGGA":
                                //system time, latitude, longitude, fix quality, speed, heading, date, magnetic heading
                                break;

                            case "$GPRMC":
                                //system time, latitude, longitude, sentence status (A == valid/locked, V == void/acquiring), fix quality, speed, heading, date, magnetic heading
                                
                                if (sentenceParts.Length >= 7 && sentenceParts[2] == "A")
                                {
                                    double lat = 0;
                                    double lon = 0;

                                    // A field that fails to parse leaves 0, which then becomes a
                                    // position of 0 degrees.
                                    double.TryParse(sentenceParts[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lat);
                                    double.TryParse(sentenceParts[5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lon);
                                    
                                    //The lat and long are in the form ddmm.mmmm (degrees followed by minutes)

                                    //1. Chop off the last two digits of the integer part to get just the degrees - same for longitude
                                    double latDegree = Math.Floor(lat / 100);
                                    double lonDegree = Math.Floor(lon / 100);

                                    //2. Get just the minutes, and convert them to a fraction of a degree - same for longitude
                                    double latMinutes = (lat - (latDegree * 100)) / 60;
                                    double lonMinutes = (lon - (lonDegree * 100)) / 60;

                                    //3. Add the two together
                                    lat = latDegree + latMinutes;
                                    lon = lonDegree + lonMinutes;

                                    // Example: "4807.038" with S gives 48 + 7.038 / 60 = 48.1173,
                                    // then -48.1173. "01131.000" with W gives -(11 + 31 / 60) =
                                    // -11.5167.
                                    if (sentenceParts[4] == "S")
                                    {
                                        lat = -lat;
                                    }
                                    if (sentenceParts[6] == "W")
                                    {
                                        lon = -lon;
                                    }

                                    // The fix holds until the next valid RMC sentence. An RMC
                                    // whose status is not A leaves the last position in place.
                                    latitude = lat;
                                    longitude = lon;                                    
                                }            
                                break;
                            
                            default:
                                break;
                        }
                        break;
                }
            }

            return mc3LogReadsByEndpoint;
        }

        private static byte[] ReadBytes(byte[] bytes, int start, int length)
        {
            byte[] data = new byte[length];
            int dataCounter = 0;
            for (int i = start; i < start + length; i++)
            {
                data[dataCounter++] = bytes[i];
            }
            return data;
        }

        /// <summary>
        /// Accepts an 11-byte packet (1+1+1+3+3+2 bytes of header, consumption, id and CRC) or a
        /// 23-byte packet that adds 12 bytes of correlator data; any other length throws. ErtData
        /// derives the id, type, consumption and RSSI values from the raw bytes.
        /// </summary>
        public MC3LogRead ParseSCMBytes(byte[] bytes)
        {
            MC3LogRead mc3LogRead = null;

            if (bytes.Length != 11 && bytes.Length != 23)
            {
                throw new Exception("Invalid SCM bytes");
            }

            using (BinaryReader br = new
               BinaryReader(new MemoryStream(bytes)))
            {
                // SCM
                ErtData ERTData = new ErtData();
                ERTData.MessageId = br.ReadByte();
                ERTData.SpareExtendedERTId = br.ReadByte();
                ERTData.TamperERTType = br.ReadByte();
                ERTData.RawConsumption = br.ReadBytes(3);
                ERTData.ErtId = br.ReadBytes(3);
                ERTData.CRC = br.ReadBytes(2);

                if (bytes.Length == 23)
                {
                    // Correlator data
                    ERTData.Correlation = br.ReadBytes(3);
                    ERTData.PacketDecodeDiags = br.ReadByte();
                    ERTData.DecodeChannelNumber = br.ReadByte();
                    ERTData.CorrelationPeak = br.ReadBytes(2);
                    ERTData.DCRSSI = br.ReadBytes(2);
                    ERTData.RawACRSSI = br.ReadBytes(2);
                    ERTData.DuplicateCount = br.ReadByte();
                }
                           
                mc3LogRead = new MC3LogRead();                
                mc3LogRead.EndpointIdentifier = ERTData.SCM_ERTId.ToString();
                mc3LogRead.EndpointType = (EndpointType)ERTData.SCM_ERTType;

                // Set the market type and reading
                mc3LogRead.MarketType = m_EndpointMarketTypes[ERTData.SCM_ERTType];
                
                // The market lookup above uses the full SCM_ERTType. Types below 0x02 take their
                // reading from SCMConsumptionFor25G instead of SCMConsumption.
                if (ERTData.SCM_ERTType < 0x02)
                {
                    mc3LogRead.RawReading = Convert.ToInt64(ERTData.SCMConsumptionFor25G);
                }
                else
                {
                    mc3LogRead.RawReading = Convert.ToInt64(ERTData.SCMConsumption);
                }
             
                mc3LogRead.PacketType = PacketType.Scm;

                // RSSI is only known when correlator data is present, so an 11-byte packet leaves
                // RSSI at 0.
                if (bytes.Length == 23)
                {
                    mc3LogRead.RSSI = (int)ERTData.ACRSSI_DB;
                }
            }

            return mc3LogRead;
        }
        
        /// <summary>
        /// 0x8A needs 15 bytes (1+1+1+4+4+2+2), or 27 with correlator data. 0x94 and 0x9A need
        /// exactly 36: a 24-byte secured packet (adding a 4-byte time, an attribute byte and a
        /// 4-byte MAC) plus 12 bytes of correlator data. Any other msgId skips the length check.
        /// </summary>
        public MC3LogRead ParseSCMPlusBytes(byte msgId, byte[] bytes)
        {
            MC3LogRead mc3LogRead = null;

            if (msgId == 0x8A)
            {
                if (bytes.Length != 15 && bytes.Length != 27)
                {
                    throw new Exception("Invalid SCM+ bytes");
                }
            }
            else if (msgId == 0x94 || msgId == 0x9A)
            {
                if (bytes.Length != 36)
                {
                    throw new Exception("Invalid Secure or Bad Auth SCM+ bytes");
                }
            }

            MemoryStream ms = new MemoryStream(bytes);
            // SCM+

            ErtData ERTData = new ErtData();

            using (BinaryReader br = new
               BinaryReader(ms))
            {
                ERTData.MessageId = br.ReadByte();
                ERTData.ProtocolId = br.ReadByte();
                ERTData.TamperERTType = br.ReadByte();
                ERTData.ErtId = br.ReadBytes(4);

                if (ERTData.MessageId == 0x94 || ERTData.MessageId == 0x9A)
                {
                    ERTData.SecuredEndpointTime = br.ReadBytes(4);
                    ERTData.SecurityAttributes = br.ReadByte();
                    ERTData.Tamper = br.ReadBytes(2);
                    
                    // 0x9A consumption bytes are skipped, so the reading comes out as zero.
                    if (ERTData.MessageId == 0x9A)
                    {
                        br.ReadBytes(4);
                        ERTData.RawConsumption = new byte[4];
                    }
                    else
                    {
                        ERTData.RawConsumption = br.ReadBytes(4);
                    }
                    
                    ERTData.CBC_MAC = br.ReadBytes(4);
                }
                else
                {
                    ERTData.RawConsumption = br.ReadBytes(4);
                    ERTData.Tamper = br.ReadBytes(2);
                }

                ERTData.CRC = br.ReadBytes(2);

                if (bytes.Length == 27 || bytes.Length == 36)
                {
                    // Correlator given
                    ERTData.Correlation = br.ReadBytes(3);
                    ERTData.PacketDecodeDiags = br.ReadByte();
                    ERTData.DecodeChannelNumber = br.ReadByte();
                    ERTData.CorrelationPeak = br.ReadBytes(2);
                    ERTData.DCRSSI = br.ReadBytes(2);
                    ERTData.RawACRSSI = br.ReadBytes(2);
                    ERTData.DuplicateCount = br.ReadByte();
                }

                mc3LogRead = new MC3LogRead();
                // Tamper is read on every path, so both bytes exist here.
                mc3LogRead.MsbTamper = ERTData.Tamper[0];
                mc3LogRead.LsbTamper = ERTData.Tamper[1];
                mc3LogRead.EndpointIdentifier = ERTData.SCM30_ERTId.ToString();
               
                // EndpointType takes the whole byte, while the market lookup uses only the low
                // nibble; for example, 0x37 gives index 7.
                mc3LogRead.EndpointType = (EndpointType)ERTData.TamperERTType;
                
                // The high nibble tells us what the endpoint type is, but the low nibble only matters for virtual meters
                byte typeIndex = (byte)(ERTData.TamperERTType & 0x0F);
                
                mc3LogRead.MarketType = m_EndpointMarketTypes[typeIndex];

                mc3LogRead.RawReading = Convert.ToInt64(ERTData.Consumption);
                switch (ERTData.MessageId)
                {
                    case 0x8A:
                        mc3LogRead.PacketType = PacketType.Scm_Plus;
                        break;
                    case 0x94:
                        mc3LogRead.PacketType = PacketType.Secure_Scm_Plus;
                        break;
                    case 0x9A:
                        mc3LogRead.PacketType = PacketType.Unauthenticated_Scm_Plus;
                        break;
                }

                // Correlator data, and with it RSSI, is present only in the 27- and 36-byte forms.
                if (bytes.Length == 27 || bytes.Length == 36)
                {
                    mc3LogRead.RSSI = (int)ERTData.ACRSSI_DB;
                }
            }

            return mc3LogRead;
        }
                
        /// <summary>
        /// Needs at least 16 bytes for 0xA5, and at least 23 for 0xA7 or 0xA9; other ids skip the
        /// check. The secured forms carry 5 extra header bytes (a 4-byte time and an attribute
        /// byte) and a 4-byte MAC before the CRC.
        /// </summary>
        public MC3LogRead Parse100TBytes(byte msgId, byte[] bytes)
        {
            MC3LogRead mc3LogRead = null;

            if (msgId == 0xA5)
            {
                if (bytes.Length < 16)
                {
                    throw new Exception("Invalid 100T bytes");
                }
            }    
            else if (msgId == 0xA7 || msgId == 0xA9)
            {
                if (bytes.Length < 23) 
                {
                    throw new Exception("Invalid Secured or Bad Auth 100T bytes");
                }
            }            
            
            MemoryStream ms = new MemoryStream(bytes);
            // 100T
            ErtData ERTData = new ErtData();

            using (BinaryReader br = new BinaryReader(ms))
            {
                ERTData.MessageId = br.ReadByte();
                ERTData.ProtocolId = br.ReadByte();
                ERTData.IdmLength = br.ReadByte();
                ERTData.HammingCode = br.ReadByte();
                ERTData.TamperERTType = br.ReadByte();
                ERTData.ErtId = br.ReadBytes(4);

                if (ERTData.MessageId == 0xA7 || ERTData.MessageId == 0xA9)
                {
                    ERTData.SecuredEndpointTime = br.ReadBytes(4);
                    ERTData.SecurityAttributes = br.ReadByte();
                }

                ERTData.DeviceClass = br.ReadByte();
                ERTData.Tamper = br.ReadBytes(2);

                // Consumption starts as four zero bytes. Only device class 0x02, when the id is
                // not 0xA9, fills bytes 2 and 3 from the packet; in every other case
                // RawConsumption stays all zero.
                ERTData.RawConsumption = new byte[4];

                // A device class outside 0x01 to 0x04 reads neither MAC nor CRC.
                switch (ERTData.DeviceClass)
                {
                    case (0x01): // 0x01 – 8-byte 100T with 4-byte consumption
                    case (0x03): // 0x03 – 8-byte 100T
                    case (0x04): // 0x04 – 64-byte 100T with 4-byte consumption
                        if (ERTData.MessageId == 0xA7 || ERTData.MessageId == 0xA9)
                        {
                            ERTData.CBC_MAC = br.ReadBytes(4);
                        }
                        ERTData.CRC = br.ReadBytes(2);
                        break;

                    case (0x02): // 0x02 – 30-byte 100T with 6-byte consumption
                        // For class 0x02, the 9 bytes after Tamper are skipped except the two that
                        // fill RawConsumption[2] and [3]. With id 0xA9, none of these bytes are
                        // read.
                        if (ERTData.MessageId != 0xA9)
                        {
                            byte[] unknown2 = br.ReadBytes(5);

                            br.Read(ERTData.RawConsumption, 2, 2);

                            byte[] unknown3 = br.ReadBytes(2);
                        }
                        if (ERTData.MessageId == 0xA7 || ERTData.MessageId == 0xA9)
                        {
                            ERTData.CBC_MAC = br.ReadBytes(4);
                        }
                        ERTData.CRC = br.ReadBytes(2);
                        break;
                }

                // This is the same test as bytes.Length == IdmLength + 16. For example, with
                // IdmLength 20, a 36-byte payload is read as carrying correlator data.
                if ((bytes.Length + 2) == (ERTData.IdmLength + 18))
                {
                    // Correlator given
                    ERTData.Correlation = br.ReadBytes(3);
                    ERTData.PacketDecodeDiags = br.ReadByte();
                    ERTData.DecodeChannelNumber = br.ReadByte();
                    ERTData.CorrelationPeak = br.ReadBytes(2);
                    ERTData.DCRSSI = br.ReadBytes(2);
                    ERTData.RawACRSSI = br.ReadBytes(2);
                    ERTData.DuplicateCount = br.ReadByte();
                }

                mc3LogRead = new MC3LogRead();                
                mc3LogRead.EndpointIdentifier = ERTData.SCM30_ERTId.ToString();
                
                mc3LogRead.EndpointType = (EndpointType)ERTData.TamperERTType;

                // The high nibble tells us what the endpoint type is, but the low nibble only matters for virtual meters
                byte typeIndex = (byte)(ERTData.TamperERTType & 0x0F);
                
                mc3LogRead.MarketType = m_EndpointMarketTypes[typeIndex];
                
                mc3LogRead.DeviceClass = ERTData.DeviceClass;

                mc3LogRead.RawReading = Convert.ToInt64(ERTData.Consumption);
                // RSSI is set whether or not correlator data was read above.
                mc3LogRead.RSSI = (int)ERTData.ACRSSI_DB;

                // Only 0xA5 assigns a packet type; the other ids leave PacketType at its default
                // value.
                switch(ERTData.MessageId)
                {
                    case (0xA5):
                        mc3LogRead.PacketType = PacketType.T_BUP;
                        break;
                    case (0xA6):
                        // Unsolicited
                        break;
                    case (0xA7):
                        break;
                    case (0xA8):
                        // Unsolicited
                        break;
                    case (0xA9):
                        break;
                }
            }

            return mc3LogRead;
        }
    }    
}
