using System;
using System.Collections.Generic;
using System.Reflection;
using Unity;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// The app's container and the modules it has built, for code that has no container injected
    /// or must call every module.
    /// </summary>
    public static class ModuleLoader
    {
        private static readonly List<TypeInfo> _modules = new List<TypeInfo>();

        public static IUnityContainer Container { get; set; }

        /// <summary>
        /// Each module type once, in the order the modules were first built.
        /// </summary>
        public static IEnumerable<TypeInfo> Modules => _modules;

        /// <summary>
        /// Called by each module as it is built; a type already listed is not added again.
        /// </summary>
        public static void AddModule(Type moduleType)
        {
            var typeInfo = moduleType.GetTypeInfo();
            if (!_modules.Contains(typeInfo))
            {
                _modules.Add(typeInfo);
            }
        }
    }
}
