/*
 * Creates a GameObject with the given name, adds a DeepLinksNativeHandler to it and marks it
 * DontDestroyOnLoad so it persists across scene loads, then returns it.
 */
using UnityEngine;
using PriveTec.Core;


namespace LocalyticsUnity
{
    public class DeepLinksNativeHandlerFactory : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // Constructs the DeepLinksNativeHandler object
        public static GameObject Construct(string objectName)
        {
            GameObject _gameObject = new GameObject(objectName);
            _gameObject.AddComponent<DeepLinksNativeHandler>();
            DontDestroyOnLoad(_gameObject);
            return _gameObject;
        }
    }
}
