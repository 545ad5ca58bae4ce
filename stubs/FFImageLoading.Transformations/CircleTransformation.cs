// Stand-in for FFImageLoading.Transformations' CircleTransformation: crops an image to a circle
// with an optional border. Nothing draws in the stand-in; it carries the settings.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        /// <summary>Border width.</summary>
        public double BorderSize { get; set; }

        /// <summary>Border colour, as "#RRGGBB".</summary>
        public string BorderHexColor { get; set; }
    }
}
