// Stand-in plumbing shared by the stand-ins in stubs/: what a phone would show (alerts, toasts,
// opened links, dialled numbers) and what its user would answer. Not part of any real package.
using System;
using System.Collections.Generic;

namespace StandIn
{
    /// <summary>
    /// The phone's screen and touch as the stand-ins see it: lines shown to the user, the answers
    /// the user gives to questions (confirm, action sheet), and whether the phone is online.
    /// </summary>
    public static class PhoneScreen
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _shown = new List<string>();
        private static readonly Queue<string> _answers = new Queue<string>();

        /// <summary>Raised for each line shown: kind (alert, toast, loading, browser, dialer, map, share, open, log) and text.</summary>
        public static event Action<string, string> Shown;

        /// <summary>False after the user's "offline" command: the network stack and connectivity report no internet.</summary>
        public static bool IsOnline { get; set; } = true;

        /// <summary>Shows a line of the given kind.</summary>
        public static void Show(string kind, string text)
        {
            lock (_lock) _shown.Add($"{kind}: {text}");
            Shown?.Invoke(kind, text);
        }

        /// <summary>Every line shown since the last <see cref="Clear"/>.</summary>
        public static IReadOnlyList<string> Lines
        {
            get { lock (_lock) return _shown.ToArray(); }
        }

        public static void Clear()
        {
            lock (_lock) _shown.Clear();
        }

        /// <summary>Queues the user's answer to the next question (button text, "yes"/"no").</summary>
        public static void Answer(string answer)
        {
            lock (_lock) _answers.Enqueue(answer);
        }

        /// <summary>The next queued answer, or null when the user gave none.</summary>
        public static string NextAnswer()
        {
            lock (_lock) return _answers.Count > 0 ? _answers.Dequeue() : null;
        }
    }
}
