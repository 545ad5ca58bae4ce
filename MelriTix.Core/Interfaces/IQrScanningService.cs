/*
 * Starts a QR scan with placeholder and title text and returns the result string.
 */
using System.Threading.Tasks;

namespace MelriTix.Core.Interfaces
{
    public interface IQrScanningService
    {
        Task<string> ScanAsync(string loadingPlaceholder, string title);
    }
}
