/*
 * A place entry with settable description and subtitle text.
 */
namespace MelriTix.Core.Services.Location
{
    public interface IPlaceResult
    {
        string Description { get; set; }
        string Subtitle { get; set; }
    }
}
