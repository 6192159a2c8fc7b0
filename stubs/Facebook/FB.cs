// Stand-in for the Facebook SDK (Facebook.Unity): sign-in/SDK, so Init only marks it initialised. See README.md.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() => Debug.Log("[Facebook] ActivateApp");
	}
}
