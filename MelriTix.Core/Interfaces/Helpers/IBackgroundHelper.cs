using System;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace MelriTix.Core.Interfaces.Helpers
{
    /// <summary>
    /// Interface that allows developers to code actions that will be managed as background tasks
    /// while the apps is in background.
    /// </summary>
    public interface IBackgroundHelper
    {
        /// <summary>
        /// Enables the InBackground service in the application,
        /// And starts executing the given method.
        /// </summary>
        Task RunInBackgroundModeAsync(Func<Task> action, string name = "BackgroundTaskName");
    }
}
