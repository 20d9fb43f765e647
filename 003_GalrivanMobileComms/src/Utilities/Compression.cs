using System;
using System.IO;
using System.IO.Compression;

using System.Text;

namespace Galrivan.Mobile.Comms.Utilities
{
    /// <summary>
    /// GZip helpers for single buffers and streams, plus zip-archive helpers for reading entries
    /// and adding files.
    /// </summary>
    public class Compression
    {
        public static byte[] Zip(string str)
        {
            return Zip(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// This method takes a zip file in a stream and allows the caller to write a specific file to the output stream.
        /// The caller is responsible for manging their out stream and closing it as desired.
        /// </summary>
        /// <param name="inFolder">Input folder stream.</param>
        /// <param name="outStream">Output stream, not closed when completed. Managed by the caller.</param>
        /// <param name="fileNameToExtract">File to copy from the zip.</param>
        public static void UnzipEntryFromFolderWithClose(Stream inFolder, Stream outStream, string fileNameToExtract)
        {

            // Disposing the archive also closes inFolder, because leaveOpen is not set.
            using (ZipArchive archive = new ZipArchive(inFolder, ZipArchiveMode.Read))
            {

                // GetEntry returns null when the name is absent, and the next line then throws.
                ZipArchiveEntry archiveEntry2 = archive.GetEntry(fileNameToExtract);
                // The entry stream is not disposed here.
                archiveEntry2.Open().CopyTo(outStream);
                outStream.Flush();
            }
        }



        /// <summary>
        /// This method takes a zip file in a stream and allows the caller to write a specific file to the output stream.
        /// The caller is responsible for manging their out stream and closing it as desired.
        /// </summary>
        /// <param name="inFolder">Input folder stream.</param>
        /// <param name="outStream">Output stream, not closed when completed. Managed by the caller.</param>
        /// <param name="fileNameToExtract">File to copy from the zip.</param>
        public static void UnzipEntryFromFolderWithoutClose(Stream inFolder, Stream outStream, string fileNameToExtract)
        {

            // The archive is never disposed, so inFolder stays open for the caller.
            ZipArchive archive = new ZipArchive(inFolder, ZipArchiveMode.Read);

            ZipArchiveEntry archiveEntry2 = archive.GetEntry(fileNameToExtract);
            archiveEntry2.Open().CopyTo(outStream);
            outStream.Flush();
        }

        /// <summary>
        /// Lists entry names without their folder paths, so two files in different folders can give
        /// the same name; the input stream stays open.
        /// </summary>
        public static string[] GetFilesInZipFolder(Stream inFolder)
        {
            string[] files= null;

            ZipArchive archive = new ZipArchive(inFolder, ZipArchiveMode.Read);

            // The array is sized from the entry count, so an empty archive gives an empty array.
            files = new string[archive.Entries.Count];
                  int index = 0;
            foreach(ZipArchiveEntry entry in archive.Entries)
            {
                files[index] = entry.Name;
                ++index;
            }


            return files; 
        }

        public static byte[] Zip(byte[] bytes)
        {
            byte[] output;

            using (var uncompressedClone = new MemoryStream(bytes))
            using (var compressedClone = new MemoryStream())
            {
                // The GZip stream must be disposed before ToArray, or the final compressed block
                // and footer are missing from the output.
                using (var gZipStream = new GZipStream(compressedClone, CompressionMode.Compress))
                {
                    uncompressedClone.CopyTo(gZipStream);
                }
                output = compressedClone.ToArray();
            }
            return output;
        }

        public static void Zip(System.IO.Stream inputStream, System.IO.Stream outputStream)
        {
            // Disposing the GZip stream also closes outputStream.
            using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
            {
                inputStream.CopyTo(gZipStream);
            }
        }

        public static void Unzip(System.IO.Stream inputStream, System.IO.Stream outputStream)
        {
            // Disposing the GZip stream also closes inputStream; outputStream stays open.
            using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
            {
                gZipStream.CopyTo(outputStream);
            }
        }

        public static string UnzipToString(byte[] bytes)
        {
            var uncompressedBytes = Unzip(bytes);
            return Encoding.UTF8.GetString(uncompressedBytes, 0, uncompressedBytes.Length);
        }

        public static byte[] Unzip(byte[] bytes)
        {
            byte[] output;

            using (var compressedClone = new MemoryStream(bytes))
            using (var uncompressedClone = new MemoryStream())
            {
                // Disposing first flushes every decompressed byte into uncompressedClone before it
                // is copied out.
                using (var gZipStream = new GZipStream(compressedClone, CompressionMode.Decompress))
                {
                    gZipStream.CopyTo(uncompressedClone);
                }
                output = uncompressedClone.ToArray();
            }
            return output;
        }

        /// <summary>
        /// outputStream is left open for the caller.
        /// </summary>
        public static void Unzip(byte[] bytes, System.IO.Stream outputStream)
        {
            using (var compressedClone = new MemoryStream(bytes))
            using (var gZipStream = new GZipStream(compressedClone, CompressionMode.Decompress))
            {
                gZipStream.CopyTo(outputStream);
            }
        }


        /// <summary>
        /// Adds a file to an existing zip archive.
        /// </summary>
        /// <param name="zipFileStream">Stream to zip archive.</param>
        /// <param name="inFileStream">File to add to archive.</param>
        /// <param name="fileName">File name used in archive.</param>
        public static void AddToZipArchive(Stream zipFileStream, Stream inFileStream, string fileName)
        {
            // Update mode needs a stream that can be read, written and seeked; leaveOpen keeps
            // zipFileStream usable after the archive is written out on dispose.
            using (var zipArchive = new ZipArchive(zipFileStream, ZipArchiveMode.Update, leaveOpen: true))
            {
                // CreateEntry does not replace an entry of the same name, so adding a name twice
                // leaves two entries.
                var fileInArchive = zipArchive.CreateEntry(fileName);
                using (var entryStream = fileInArchive.Open())
                {
                    inFileStream.CopyTo(entryStream);
                }
            }
        }

    }
}
