namespace MelriTix.Core.ViewModels
{
	/// <summary>
	/// Identifies how items should be fetched in list.
	/// </summary>
	public enum ListItemPickerMode
	{
		/// <summary>
		/// Load the full list, and then re rendered.
		/// </summary>
		LoadTheFullList,

		/// <summary>
		/// Query the backing store for each char entered.
		/// </summary>
		QueryBackingStoreForList,

		/// <summary>
		/// No picking: the list is only shown.
		/// </summary>
		None,

		/// <summary>
		/// Several items can be picked.
		/// </summary>
		Multiple
	}
}
