/*
 * Per-type singleton base. Instance lazily creates a GameObject named "(Singleton) TypeName", adds
 * the component, and keeps it across scene loads. Reading Instance doesn't initialize it;
 * Initialize runs OnInitialize once and then raises Initialized.
 */
using System;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public event Action Initialized;
	
	private static T instance;

	protected bool IsInitialized = false;

	public static T Instance
	{
		get
		{
			// Only this getter sets the field, so a component of T placed in a scene is not
			// returned; a new one is created instead.
			if (Singleton<T>.instance == null)
			{
				GameObject singleton = new GameObject(string.Format("(Singleton) {0}", typeof(T).Name));

				Singleton<T>.instance = singleton.AddComponent<T>();
				DontDestroyOnLoad(singleton);
			}

			return Singleton<T>.instance;
		}
	}

	public void Initialize()
	{
		if (!this.IsInitialized)
		{
			this.OnInitialize();
			// The flag is set only after OnInitialize returns.
			this.IsInitialized = true;

			if (this.Initialized != null) { this.Initialized(); }
		}
	}
	
	protected virtual void OnInitialize() { }
}
