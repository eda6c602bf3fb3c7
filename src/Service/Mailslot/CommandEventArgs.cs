using System;

namespace GurLoader.Service.Mailslot
{
    /// <summary>
    /// Carries the text of a message taken from the mailslot.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
