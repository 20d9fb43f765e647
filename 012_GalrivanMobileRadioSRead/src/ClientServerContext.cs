/*
 * Holds the client and server system titles, a timestamp and a message id parsed from a COSEM
 * response; CosemObject uses the titles and timestamp to build the inputs for decryption.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    public class ClientServerContext
    {
        public ClientServerContext(byte[] clientSystemTitle, byte[] serverSystemTitle, byte[] cosemDateTime, uint messageId)
        {
            ClientSystemTitle = clientSystemTitle;
            ServerSystemTitle = serverSystemTitle;
            CosemDateTime = ConvertToDateTime(cosemDateTime);
            MessageId = messageId;
        }

        public byte[] ClientSystemTitle { get; }
        public byte[] ServerSystemTitle { get; }
        public DateTime CosemDateTime { get; }
        public uint MessageId { get; }
        
        private DateTime ConvertToDateTime(byte[] cosemDateTime)
        {
            // The year is big-endian in bytes 0–1, and the month and day are in bytes 2 and 3.
            // Hour, minute and second are in bytes 5, 6 and 7; byte 4 is not read. A null or short
            // array throws, and out-of-range fields make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            int y = (cosemDateTime[0] << 8 | cosemDateTime[1]);
            int mo = (cosemDateTime[2]);
            int d = (cosemDateTime[3]);
            int hr = (cosemDateTime[5]);
            int m = (cosemDateTime[6]);
            int s = (cosemDateTime[7]);
            
            DateTime convertedDateTime = new DateTime(y, mo, d, hr,  m, s);
            return convertedDateTime;
        }
    }
}
