using UnityEngine;

namespace RENVEVIA
{
	/// <summary>
	/// Scene singleton: Instance is the component already in the scene, or a new object holding one.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				// Unity's == null also catches an instance that was destroyed.
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(instance, this))
				instance = null;
		}
	}

	/// <summary>
	/// Singleton that survives scene loads. Init runs once per instance, the first time Instance is read.
	/// </summary>
	public class SingletonPersistent<T> : MonoBehaviour where T : SingletonPersistent<T>
	{
		private static T instance;
		private bool inited;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					// Found first so that a component still inside its own AddComponent/Awake is
					// returned, not created twice.
					T found = FindObjectOfType<T>();
					if (found == null)
						found = new GameObject(typeof(T).Name).AddComponent<T>();
					// A read during that Awake may already have set it up.
					if (instance == null)
					{
						instance = found;
						DontDestroyOnLoad(instance.gameObject);
					}
				}
				SingletonPersistent<T> singleton = instance;
				if (!singleton.inited)
				{
					singleton.inited = true;
					singleton.Init();
				}
				return instance;
			}
		}

		protected virtual void Init()
		{
		}
	}

	/// <summary>
	/// Settings asset with one shared instance, made on first use.
	/// </summary>
	public class SingletonScriptable<T> : ScriptableObject where T : ScriptableObject
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = CreateInstance<T>();
				return instance;
			}
		}
	}
}
