/*
 * Implements the file operations by passing each call straight to System.IO's Path, Directory and
 * File, so code that takes IFileOperations works against the local disk.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GurLoader.Preferences
{
    [ExcludeFromCodeCoverage]
    public class LocalIOFileOperations : IFileOperations
    {
        public string GetDirectoryName(string fileName)
        {
            return Path.GetDirectoryName(fileName);
        }

        public bool DirectoryExists(string directory)
        {
            return Directory.Exists(directory);
        }

        public void CreateDirectory(string directory)
        {
            // Directory.CreateDirectory also creates missing parent folders, and it does nothing
            // if the folder already exists.
            Directory.CreateDirectory(directory);
        }

        public void WriteAllText(string fileName, string data)
        {
            File.WriteAllText(fileName, data);
        }

        public bool FileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        public string ReadAllText(string fileName)
        {
            return File.ReadAllText(fileName);
        }

        public string GetTempFileName()
        {
            // Path.GetTempFileName creates an empty file on disk and returns its full path.
            return Path.GetTempFileName();
        }

        public void DeleteFile(string filename)
        {
            File.Delete(filename);
        }
    }
}
