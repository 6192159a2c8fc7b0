// Stand-in for the Facebook SDK (Facebook.Unity): sign-in/SDK, so Init only marks it initialised. See README.md.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() => Debug.Log("[Facebook] ActivateApp");
	}
}
