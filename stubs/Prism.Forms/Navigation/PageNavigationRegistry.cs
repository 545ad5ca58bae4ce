// Stands in for Prism.Forms' page registry: the page type behind each navigation name.
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        /// <summary>Records the page type under the name; a later registration of the name replaces it.</summary>
        public static void Register(string name, Type pageType)
        {
            _pages[name] = pageType;
        }

        /// <summary>The page type registered under the name, or null.</summary>
        public static Type GetPageType(string name)
        {
            return _pages.TryGetValue(name, out var type) ? type : null;
        }
    }
}
