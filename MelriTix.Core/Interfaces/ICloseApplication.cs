namespace MelriTix.Core.Interfaces
{
	// ReSharper disable once InconsistentNaming
    /// <summary>
    /// Close the application programmatically.
    /// https://stackoverflow.com/questions/33245009/how-do-i-close-the-current-app-using-xamarin-forms
    /// </summary>
	public interface ICloseApplication
	{
		/// <summary>
		/// Platform implementations end the running app when called.
		/// </summary>
		void closeApplication();
	}
}
