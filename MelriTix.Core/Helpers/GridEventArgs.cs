/*
 * Event data pairing an integer position with a Xamarin.Forms view.
 */
using System;

using Xamarin.Forms;

namespace MelriTix.Core.Helpers
{
	public class GridEventArgs :  EventArgs
	{
		public int position { get; set; }
		public View view { get; set; }

		public GridEventArgs()
		{
		}
	}
}
