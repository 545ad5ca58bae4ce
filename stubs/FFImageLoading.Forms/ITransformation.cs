// Stand-in for FFImageLoading's ITransformation: a change applied to a loaded image.
namespace FFImageLoading.Work
{
    /// <summary>A change applied to an image once loaded (see FFImageLoading.Transformations).</summary>
    public interface ITransformation
    {
    }
}
