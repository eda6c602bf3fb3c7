/*
 * Declares directory lookup and creation, whole-file text reads and writes, existence checks,
 * temporary file names and deletion as one interface.
 */
namespace GurLoader.Preferences {
	public interface IFileOperations
	{
		string GetDirectoryName(string fileName);
		bool DirectoryExists(string directory);
		void CreateDirectory(string directory);
		void WriteAllText(string fileName, string data);
		bool FileExists(string fileName);
		string ReadAllText(string fileName);
		string GetTempFileName();
		void DeleteFile(string filename);
	}
}
