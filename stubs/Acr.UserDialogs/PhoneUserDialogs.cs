// Stand-in for Acr.UserDialogs' platform dialogs: each dialog is a line on the phone stand-in's
// screen, and questions take the user's queued answer.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Shows alerts, toasts, errors and the one loading indicator through PhoneScreen; confirm and
    /// action sheet answer from PhoneScreen.NextAnswer().
    /// </summary>
    internal class PhoneUserDialogs : IUserDialogs
    {
        private readonly object _lock = new object();
        private bool _loadingShown;

        private class Nothing : IDisposable
        {
            public void Dispose() { }
        }

        private class ProgressDialog : IProgressDialog
        {
            private readonly PhoneUserDialogs _owner;
            public ProgressDialog(PhoneUserDialogs owner) { _owner = owner; }
            public void Dispose() => _owner.HideLoading();
        }

        private static string WithTitle(string title, string message) =>
            string.IsNullOrEmpty(title) ? message : $"{title}: {message}";

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            PhoneScreen.Show("alert", WithTitle(title, message));
            return new Nothing();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        /// <summary>True when the user answers "yes" or the ok text; false for any other answer or none.</summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            okText = okText ?? "Ok";
            PhoneScreen.Show("confirm", $"{WithTitle(title, message)} [{okText} / {cancelText ?? "Cancel"}]");
            var answer = PhoneScreen.NextAnswer();
            return Task.FromResult(answer != null &&
                (answer.Equals("yes", StringComparison.OrdinalIgnoreCase) || answer.Equals(okText, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The button the user answers with, or the cancel text when the answer names none.</summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var choices = (buttons ?? new string[0]).Concat(new[] { destructive, cancel }).Where(b => b != null).ToList();
            PhoneScreen.Show("actionsheet", WithTitle(title, string.Join(" | ", choices)));
            var answer = PhoneScreen.NextAnswer();
            var chosen = answer == null ? null : choices.FirstOrDefault(b => b.Equals(answer, StringComparison.OrdinalIgnoreCase));
            return Task.FromResult(chosen ?? cancel);
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show) ShowLoading(title, maskType);
            return new ProgressDialog(this);
        }

        /// <summary>Shows the loading indicator, unless it is already showing.</summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            lock (_lock)
            {
                if (_loadingShown) return;
                _loadingShown = true;
            }
            PhoneScreen.Show("loading", title ?? "Loading...");
        }

        /// <summary>Hides the loading indicator if it is showing.</summary>
        public void HideLoading()
        {
            lock (_lock)
            {
                if (!_loadingShown) return;
                _loadingShown = false;
            }
            PhoneScreen.Show("loading", "done");
        }

        public void ShowError(string error, int timeoutMilliseconds = 2000)
        {
            PhoneScreen.Show("error", error);
        }

        public void ShowSuccess(string message, int timeoutMilliseconds = 2000)
        {
            PhoneScreen.Show("success", message);
        }

        public IDisposable Toast(string message)
        {
            PhoneScreen.Show("toast", message);
            return new Nothing();
        }
    }
}
