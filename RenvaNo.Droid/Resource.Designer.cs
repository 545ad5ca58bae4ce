#pragma warning disable 1591

namespace RenvaNo.Droid {
	
	
	/// <summary>
	///  AUTO-GENERATED CLASS -- DO NOT EDIT
	/// </summary>
	public partial class Resource {

		public partial class Style {

			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}

		public class Xml {

			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml() {
			}
			
			public const int file_paths = 2131230720;
			
			public const int network_security_config = 2131230721;
			
			public const int xamarin_essentials_fileprovider_file_paths = 2131230722;
		}
	}
}
#pragma warning restore 1591
