/*
 * Implements the platform-neutral file API as thin pass-throughs to System.IO, converting the
 * shared FileMode, FileAccess and FileShare enums by numeric cast. The read and write stream
 * helpers build on CreateStream with exclusive sharing, and DeleteFile simply forwards to
 * FileDelete.
 */
using System;
using System.IO;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using FileMode = Galrivan.Mobile.Common.Enumerations.FileMode;
using FileAccess = Galrivan.Mobile.Common.Enumerations.FileAccess;
using FileShare = Galrivan.Mobile.Common.Enumerations.FileShare;

namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidSystemIO : ISystemIO
    {
        public Stream CreateStream(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            // A cast keeps the numeric value, so each shared enum member must hold the same value
            // as its System.IO counterpart.
            return new FileStream(path, (System.IO.FileMode)fileMode, (System.IO.FileAccess)fileAccess, (System.IO.FileShare)fileShare);
        }

        public string DirectoryCreate(string path)
        {
            // CreateDirectory also succeeds when the directory already exists, returning its full
            // path.
            DirectoryInfo dirInfo = Directory.CreateDirectory(path);
            return dirInfo.FullName;
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public void FileCopy(string source, string dest)
        {
            // Without overwrite, File.Copy throws IOException when the destination already exists.
            File.Copy(source, dest);
        }

        public void FileCopy(string source, string dest, bool overwrite)
        {
            File.Copy(source, dest, overwrite);
        }

        public string[] DirectoryGetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        public string[] DirectoryGetFiles(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public string[] DirectoryGetFiles(string path, string searchPattern, bool allDirectories)
        {
            // With true, the search walks every subdirectory; with false, it is limited to the
            // given folder.
            return Directory.GetFiles(path, searchPattern, allDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public void ConsoleWriteLine(string message)
        {
            Console.WriteLine(message);
        }

        public byte[] FileReadAllBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        public void FileDelete(string fileName)
        {
            File.Delete(fileName);
        }

        public void FileMove(string source, string dest)
        {
            File.Move(source, dest);
        }

        public long GetFileLength(string fileName)
        {
            // FileInfo.Length throws FileNotFoundException when the file does not exist.
            FileInfo info = new FileInfo(fileName);
            return info.Length;
        }

        public Stream GetReadStream(string filename)
        {
            // FileShare.None makes the open exclusive: other opens of the same file fail until
            // this stream is disposed.
            return CreateStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
        }

        public Stream GetWriteStream(string filename, bool append = false)
        {
            if (append)
            {
                // Append positions at the end of the file and creates a missing file; it is valid
                // only with write access, which is what is passed.
                return CreateStream(filename, FileMode.Append, FileAccess.Write, FileShare.None);
            }
            else
            {
                // Create truncates an existing file, so no old tail remains after a shorter write.
                return CreateStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
            }
        }

        public void DeleteFile(string filename)
        {
            FileDelete(filename);
        }

        public DateTime GetFileCreationDateTime(string fileName)
        {
            // Returns local time, not UTC.
            return File.GetCreationTime(fileName);
        }
    }
}
