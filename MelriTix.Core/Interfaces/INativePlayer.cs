/*
 * Controls a native player and its seekbar; Seek takes seconds, and an event passes a bool when
 * full-screen status changes.
 */
using System;

namespace MelriTix.Core.Interfaces
{
    public interface INativePlayer
    {
        bool IsSeekbarVisible { get; }
        int Duration { get; }
        int CurrentPosition { get; }
        event EventHandler<bool> FullScreenStatusChanged;

        void Play();
        void Pause();
        void Stop();
        void Seek(int seconds);
        void DisplaySeekbar(bool value);
    }
}
