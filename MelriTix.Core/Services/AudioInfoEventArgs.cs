using System;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// Sent with the audio recorder's StatusChanged.
    /// </summary>
    public class AudioInfoEventArgs : EventArgs
    {
    }
}
