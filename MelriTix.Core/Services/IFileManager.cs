/*
 * Saves and loads files as a stream, bytes or text, and cleans, creates and opens paths; each file
 * call takes a directPath flag that defaults to false.
 */
using System.IO;

namespace MelriTix.Core.Services
{
	public interface IFileManager
    {
        void CleanDir(string  filePath);
        void CreateDir(string filePath);
        /// <summary>
        /// The three SaveFile overloads differ only by content type, and each returns a string.
        /// </summary>
        string SaveFile(string filename, Stream stream, bool directPath = false);
	    string SaveFile(string filename, byte[] buffer, bool directPath = false);
        string SaveFile(string filename, string buffer, bool directPath = false);

        void LoadFileToStream(string filename, Stream stream, bool directPath = false);
        byte[] LoadFileToBufer(string filename, bool directPath = false);
        string LoadFileToString(string filename, bool directPath = false);

        void Open(string filename, bool directPath = false);
    }
}
