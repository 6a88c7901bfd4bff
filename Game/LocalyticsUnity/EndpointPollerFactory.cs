/*
 * Creates a GameObject with the given name, adds an EndpointPoller, whose Start begins polling,
 * and marks it DontDestroyOnLoad so it persists across scene loads.
 */
using UnityEngine;

namespace LocalyticsUnity
{
    public class EndpointPollerFactory : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // Constructs the EndpointPoller object
        public static GameObject Construct(string objectName)
        {
            GameObject _gameObject = new GameObject(objectName);
            _gameObject.AddComponent<EndpointPoller>();
            DontDestroyOnLoad(_gameObject);
            return _gameObject;
        }
    }
}
