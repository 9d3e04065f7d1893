// Stand-in for the engine's ad service: it shows no ad; a rewarded ad reports that it was watched
// to the end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		internal static bool initialized;

		public static void Initialize(string gameId, bool testMode) {
			initialized = true;
		}

		public static bool IsReady() {
			return initialized;
		}

		public static bool IsReady(string placementId) {
			return initialized;
		}

		public static void Show() {
			// The ad itself: nothing to show here.
		}

		public static void Show(string placementId, ShowOptions options) {
			options.resultCallback(ShowResult.Finished);
		}
	}
}
