#pragma warning disable 1591

namespace Galrivan.Mobile.Radio.SRead {
	
	
	/// <summary>
	///  Auto-generated class that holds references to the resources defined in Resources.xml.
	///  Resources are compiled into an optimized tree to speed up access.  This also prevents
	///  hard-to-find bugs caused by typos in product or library names.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.99")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource() {
		}
		
		/// <summary>
		///  Auto-generated class that holds references to the resources defined in Resources.xml.
		///  Resources are compiled into an optimized tree to speed up access.  This also prevents
		///  hard-to-find bugs caused by typos in product or library names.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.99")]
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
	}
}
