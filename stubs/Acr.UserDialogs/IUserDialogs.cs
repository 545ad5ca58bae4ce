// Stand-in for Acr.UserDialogs' IUserDialogs, IProgressDialog and MaskType.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    /// <summary>A loading dialog; disposing it hides it.</summary>
    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        void ShowError(string error, int timeoutMilliseconds = 2000);
        void ShowSuccess(string message, int timeoutMilliseconds = 2000);
        IDisposable Toast(string message);
    }
}
