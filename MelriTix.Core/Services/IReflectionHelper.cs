using System.Collections.Generic;
using System.Reflection;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// Gives the framework assemblies so types can be found by reflection.
    /// </summary>
    public interface IReflectionHelper
    {
        /// <summary>
        /// Returns the list of the framework's assemblies.
        /// </summary>
        List<Assembly> PelrivikAssemblies { get; }
    }
}
