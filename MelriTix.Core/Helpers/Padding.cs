namespace MelriTix.Core.Helpers
{
    /// <summary>
    /// Padding helpers for views; the home grid's view model imports the name.
    /// </summary>
    public static class Padding
    {
    }
}
