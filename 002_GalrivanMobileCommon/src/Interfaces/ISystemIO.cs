using System;
using System.IO;
using Galrivan.Mobile.Common.Enumerations;


namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Defines an implementable interface for system input and output.
    /// </summary>
    public interface ISystemIO
    {
        /// <summary>
        /// platform-specific method to create a Stream subclass instance.
        /// </summary>
        /// <param name="path">Path of the file to open</param>
        /// <param name="fileMode">Required file mode.For example, Append, Create, CreateNew, Open, OpenOrCreate or Truncate</param>
        /// <param name="fileAccess">Required file access.For example, ReadWrite, Read or Write</param>
        /// <param name="fileShare">Sharing option.For example, Delete, None, Read, ReadWrite or Write </param>
        /// <returns>A Stream subclass instance, usually a FileStream object, of the indicated file.This object can either read or write to that file</returns>
        Stream CreateStream(string path, Enumerations.FileMode fileMode, Enumerations.FileAccess fileAccess, Enumerations.FileShare fileShare);

        /// <summary>
        /// Obtains a Stream you can use to read a file.
        /// </summary>
        /// <param name="filename">The filename serves as the final element in the implicit path</param>
        /// <returns> Returns a Stream associated with the specified filename.</returns>
        Stream GetReadStream(string filename);

        /// <summary>
        /// Obtains a Stream you can use to write to a file.
        /// </summary>
        /// <param name="filename">The filename serves as the final element in the implicit path</param> 
        /// <param name="append">If the desired file exists, appends or overwritest it</param> 
        /// <returns>Returns a Stream associated with the specified filename.</returns>
        Stream GetWriteStream(string filename, bool append = false);

        /// <summary>
        /// Determines whether the specified directory exists
        /// </summary>
        /// <param name="path">Directory path to search for</param>
        /// <returns>True if the specified folder exists, otherwise false</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Checks for directory existence and makes directory if it doesn't exist
        /// </summary>
        /// <param name="path">Directory path</param>
        /// <returns>Directory path</returns>
        string DirectoryCreate(string path);

        /// <summary>
        /// Determines whether the specified file exists
        /// </summary>
        /// <param name="path">Filepath to search for</param>
        /// <returns>True if path is an existing file otherwise, false.If the caller does not have sufficient permissions to read the specified file, no exception is thrown</returns>
         bool FileExists(string path);

        /// <summary>
        /// Platform agnostic way of copying a file on any platform
        /// </summary>
        /// <param name="source">Source path</param>
        /// <param name="dest"></param>
        void FileCopy(string source, string dest);

        /// <summary>
        /// overloaded method to copy a file overwriting existing files at the destination.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <param name="overwrite"></param>
        void FileCopy(string source, string dest, bool overwrite);

        /// <summary>
        /// Returns the names of files in the specified directory
        /// </summary>
        /// <param name="path">Directory path.</param>
        /// <returns>String array files in directory</returns>
        string[] DirectoryGetFiles(string path);

        /// <summary>
        /// Return an array of filepaths, which are relative to the directory provided in path.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="searchPattern"></param>
        /// <returns> String array of filepaths relative to directory provided </returns>
        string[] DirectoryGetFiles(string path, string searchPattern);

        /// <summary>
        /// Returns the files in the specified directory matching the search pattern, optionally including subdirectories.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="searchPattern"></param>
        /// <param name="allDirectories"></param>
        /// <returns></returns>
        string[] DirectoryGetFiles(string path, string searchPattern, bool allDirectories);

        /// <summary>
        /// The function writes a console.
        /// </summary>
        /// <param name="message">message to be written</param>
        void ConsoleWriteLine(string message);

        /// <summary>
        /// Opens a binary file, reads the contents of the file into a byte array, and then closes the file.
        /// </summary>
        /// <param name="fileName">Name of file to read</param>
        /// <returns>A byte array containing the contents of the file </returns>
        byte[] FileReadAllBytes(string fileName);

        /// <summary>
        /// Removes a specific file.
        /// </summary>
        /// <param name="fileName">The full or relative name of the file to remove.</param>
        void FileDelete(string fileName);

        /// <summary>
        /// moves a file to a specified destination.
        /// </summary>
        /// <param name="source">The full or relative name of the file to move</param>
        /// <param name="dest">The full or relative name of the file destination</param>
        void FileMove(string source, string dest);

        /// <summary>
        /// Gets the date and time a file or directory was created.
        /// </summary>
        /// <param name="fileName">The file or directory for which to obtain creation date-time information.</param>
        /// <returns>A System.DateTime structure set to the creation date and time for the specified file or directory. This value is expressed in local time.</returns>
        DateTime GetFileCreationDateTime(string fileName);
    } 
}
