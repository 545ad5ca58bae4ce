using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelriTix.Core.Options;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using Unity;

namespace MelriTix.Core.Extensions
{
    /// <summary>
    /// Helpers shared by the modules: error printing, image URLs, calls on every module, property
    /// observation and string and Guid conversions.
    /// </summary>
    public static class CoreExtensions
    {
        /// <summary>
        /// Writes the exception to the debug output.
        /// </summary>
        public static void Print(this Exception exception)
        {
            System.Diagnostics.Debug.WriteLine(exception);
        }

        /// <summary>
        /// URL of a stored file by its id, carrying the access token so it can serve as an image
        /// source; size asks for a picture that many pixels wide. Id 0 means no file and gives an
        /// empty string.
        /// </summary>
        public static string ToImageUrl(this long fileId, int? size = null)
        {
            if (fileId == 0)
                return string.Empty;

            var url = $"{LorverelSettings.BackendUrl.TrimEnd('/')}/api/fileApi/get/{fileId}?access_token={LorverelSettings.Token}";
            return size.HasValue ? $"{url}&size={size.Value}" : url;
        }

        /// <summary>
        /// Calls the method on every module built, one after another. A module that fails is
        /// printed and skipped, so the rest still run.
        /// </summary>
        public static async Task ExecuteModulesMethods(this IUnityContainer container, Func<ISheshaModule, Task> method)
        {
            foreach (var moduleType in GetModuleTypes())
            {
                try
                {
                    await method((ISheshaModule)container.Resolve(moduleType));
                }
                catch (Exception ex)
                {
                    ex.Print();
                }
            }
        }

        /// <summary>
        /// Calls the method on every module built and joins the menu items they give, in module
        /// order.
        /// </summary>
        public static async Task<List<MenuItemOptions>> ExecuteModulesMethods(this IUnityContainer container, Func<ISheshaModule, Task<List<MenuItemOptions>>> method)
        {
            var items = new List<MenuItemOptions>();
            foreach (var moduleType in GetModuleTypes())
            {
                try
                {
                    var moduleItems = await method((ISheshaModule)container.Resolve(moduleType));
                    if (moduleItems != null)
                    {
                        items.AddRange(moduleItems);
                    }
                }
                catch (Exception ex)
                {
                    ex.Print();
                }
            }
            return items;
        }

        private static List<Type> GetModuleTypes()
        {
            return ModuleLoader.Modules
                .Where(m => m.ImplementedInterfaces.Contains(typeof(ISheshaModule)))
                .Select(m => m.AsType())
                .ToList();
        }

        /// <summary>
        /// Emits the property's new value each time the source raises PropertyChanged for it.
        /// </summary>
        public static IObservable<P> ToObservable<S, P>(this S source, Expression<Func<S, P>> property) where S : INotifyPropertyChanged
        {
            var propertyName = ((MemberExpression)property.Body).Member.Name;
            var getValue = property.Compile();
            return Observable
                .FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(h => source.PropertyChanged += h, h => source.PropertyChanged -= h)
                .Where(e => e.EventArgs.PropertyName == propertyName)
                .Select(_ => getValue(source));
        }

        /// <summary>
        /// Runs the action on the value unless it is null; an exception from the action is printed
        /// instead of thrown.
        /// </summary>
        public static void TrySafe<T>(this T value, Action<T> action)
        {
            if (value == null)
                return;

            try
            {
                action(value);
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }

        public static string RemoveAllNonAlphaNumericCharacters(this string value)
        {
            return Regex.Replace(value, "[^a-zA-Z0-9]", string.Empty);
        }

        /// <summary>
        /// The Guid as 22 URL-safe base64 characters.
        /// </summary>
        public static string Encode(this Guid guid)
        {
            return Convert.ToBase64String(guid.ToByteArray())
                .Replace("/", "_")
                .Replace("+", "-")
                .Substring(0, 22);
        }

        /// <summary>
        /// True when the text holds an HTML tag.
        /// </summary>
        public static bool IsHtml(this string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"<\s*/?\s*[a-zA-Z][^>]*>");
        }

        /// <summary>
        /// The text without its HTML tags, with entities such as &amp;amp; decoded.
        /// </summary>
        public static string StripHtml(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return WebUtility.HtmlDecode(Regex.Replace(value, "<[^>]*>", string.Empty)).Trim();
        }

        /// <summary>
        /// The Guid the text holds, or Guid.Empty when it holds none.
        /// </summary>
        public static Guid ToGuid(this string value)
        {
            return Guid.TryParse(value, out var guid) ? guid : Guid.Empty;
        }
    }
}
