using UnityEngine;

namespace Runtime
{
	/// <summary>
	/// A component of which one lives, on its own object kept across scenes, made on first use.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
					instance.OnSingletonCreate();
				}
				return instance;
			}
		}

		public virtual void OnSingletonCreate()
		{
		}
	}
}
