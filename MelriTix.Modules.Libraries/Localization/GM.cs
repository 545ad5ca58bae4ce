using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Localization
{
    /// <summary>
    /// Text of a label by its code; the app has no translations, so the default text is shown.
    /// </summary>
    [ContentProperty(nameof(Default))]
    public class GM : IMarkupExtension<string>
    {
        public string Code { get; set; }

        public string Default { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => Default;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
