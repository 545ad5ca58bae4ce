/*
 * Resizes image bytes, either to a float or double width and height, or by size and quality.
 */
namespace MelriTix.Core.Helpers
{
    public interface IImageHelper
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
        byte[] ResizeImageAspact(byte[] imageData, double width, double height);
        byte[] ResizeImage(byte[] imageData, int size, int quality);
    }
}
