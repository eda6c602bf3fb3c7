// Stand-in for a Windows mailslot server: the slot is a folder named after it in the system's
// temporary folder (mailslot/<name>), and each file dropped into it is one message.
using System;
using System.IO;
using System.Linq;

namespace MailSlot
{
    public class MailslotServer : IDisposable
    {
        private readonly string folder;

        public MailslotServer(string name)
        {
            folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mailslot", name)).FullName;
        }

        /// <summary>
        /// Takes the oldest waiting message out of the slot; null when none waits.
        /// </summary>
        public string GetNextMessage()
        {
            FileInfo oldest = new DirectoryInfo(folder).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name, StringComparer.Ordinal).FirstOrDefault();
            if (oldest == null)
            {
                return null;
            }
            string message = File.ReadAllText(oldest.FullName);
            oldest.Delete();
            return message;
        }

        /// <summary>
        /// Closing the slot drops the messages still waiting in it.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }
}
