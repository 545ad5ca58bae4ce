/*
 * Starts and stops audio recording, reports status through an event, and releases recorder
 * resources.
 */
using System;

namespace MelriTix.Core.Services
{
    public interface IAudioRecorderService
    {
        event EventHandler<AudioInfoEventArgs> StatusChanged;

        void StartRecording();

        void StopRecording();

        void ReleaseAudioRecorderRecourses();
    }
}
