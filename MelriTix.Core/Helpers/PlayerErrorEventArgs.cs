/*
 * EventArgs subclass carrying one error message string, supplied through the constructor.
 */
using System;

namespace MelriTix.Core.Helpers
{
    public class PlayerErrorEventArgs: EventArgs
    {
        public string Message { get; set; }

        public PlayerErrorEventArgs(string message)
        {
            // Stored unchecked, so a null or empty message passes through as given.
            Message = message;
        }
    }
}
