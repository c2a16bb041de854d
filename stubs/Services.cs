// Stand-ins for the app store's billing service and the ad service, which are not rebuilt here.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("tests")]

namespace UnityEngine.Purchasing {
	// Answers unpaid; only a test's own call can make it pay.
	public static class AppStore {
		internal static bool paying;
		public static bool Purchase(string sku) {
			Debug.Log("Store: " + sku + (paying ? " bought." : " not paid."));
			return paying;
		}
	}
}

namespace UnityEngine.Advertisements {
	// Showing an ad prints that one was shown.
	public static class Advertisement {
		internal static int shown;
		public static void Show() {
			shown++;
			Debug.Log("An ad was shown.");
		}
	}
}
