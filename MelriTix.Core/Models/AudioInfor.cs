/*
 * Mutable holder for one audio recording, with its path, total period, status code, raw bytes and
 * an optional stream, all as public fields.
 */
using System.IO;

namespace MelriTix.Core.Models
{
    public class AudioInfor
    {
        public string AudioPath;
        public int AudioTotalPeriod;
        /// <summary>
        /// Holds a RecordingStatuses value as a plain int; nothing here checks that it stays within
        /// 1 to 4.
        /// </summary>
        public int RecordingStatus;
        public byte[] AudioArray;

        /// <summary>
        /// Stream of the audio, if it is available
        /// </summary>
        public Stream AudioStream;

        public AudioInfor() { }

        public enum RecordingStatuses
        {
            IsRecording = 1,
            IsPaused = 2,
            IsRecordingCompleted = 3,
            Error = 4
        }
    }
}
