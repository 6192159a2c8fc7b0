using System.Runtime.CompilerServices;
using UnityEngine;

namespace RENVEVIA
{
	public static class Assert
	{
		/// <summary>
		/// Logs an error when an inspector reference was left empty or its object was destroyed.
		/// </summary>
		public static void IsAssigned(object reference, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
		{
			// The cast makes Unity's == see a destroyed object as null.
			if (reference == null || (reference is Object unityObject && unityObject == null))
				Debug.LogError("Reference not assigned at " + System.IO.Path.GetFileName(file) + ":" + line);
		}
	}
}
