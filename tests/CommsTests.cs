/*
 * Round-trips data through the comms library: a TransferCommand through Message bytes, and text
 * through the Compression helpers, both directly and as an entry in a zip archive held in memory.
 */
using System;
using System.IO;
using System.Text;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Comms.Utilities;
using Xunit;

namespace Galrivan.Tests
{
    public class CommsTests
    {
        [Fact]
        public void MessageEnvelopeCarriesItsPayloadAndTypeThroughBytes()
        {
            var command = new TransferCommand { FileName = "route_42.zip", Length = 1234, Start = 200 };
            var bytes = new Message(command).ToBytes();

            var back = Message.FromBytes(bytes);
            Assert.True(back.IsObjectOfType(typeof(TransferCommand)));
            var copy = Message.FromBytes<TransferCommand>(bytes);
            // IsCompressed is never set on the command, yet it must read true after the round
            // trip.
            Assert.Equal(("route_42.zip", 1234L, 200L, true), (copy.FileName, copy.Length, copy.Start, copy.IsCompressed));
            // Asking for the payload as the wrong type (Ping) must throw InvalidOperationException
            // rather than give null.
            Assert.Throws<InvalidOperationException>(() => back.GetObject<Ping>());
        }

        [Fact]
        public void CompressionRoundTripsTextAndZipEntries()
        {
            // 200 copies of the 9-character "route 42;" make 1800 ASCII characters, and the zipped
            // bytes must be fewer than that.
            string text = string.Concat(System.Linq.Enumerable.Repeat("route 42;", 200));
            byte[] zipped = Compression.Zip(text);
            Assert.True(zipped.Length < text.Length);
            Assert.Equal(text, Compression.UnzipToString(zipped));

            using (var archive = new MemoryStream())
            {
                Compression.AddToZipArchive(archive, new MemoryStream(Encoding.UTF8.GetBytes(text)), "reads.txt");
                // The stream is rewound before each read so the zip helpers start from the
                // beginning of the archive.
                archive.Position = 0;
                Assert.Equal(new[] { "reads.txt" }, Compression.GetFilesInZipFolder(archive));
                archive.Position = 0;
                var entry = new MemoryStream();
                // The entry's bytes are copied into entry, and the next check decodes them as
                // UTF-8 to compare them with the original text.
                Compression.UnzipEntryFromFolderWithoutClose(archive, entry, "reads.txt");
                Assert.Equal(text, Encoding.UTF8.GetString(entry.ToArray()));
            }
        }
    }
}
