// Stand-in for Unity (not Unity's code): cameras, lights, sound sources, box colliders with
// Physics.Raycast, ambient light settings, renderers and the canvas. Nothing is rendered or
// heard; a sound that plays writes one log line.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>An axis-aligned box around the object: center and size scaled by the object's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Component c in UnityHost.ActiveComponents())
            {
                BoxCollider box = c as BoxCollider;
                if (box == null || !box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // Only position and scale place the box here, and rotation is ignored. Unity's
                // BoxCollider turns with its object.
                Vector3 centre = box.transform.TransformPoint(box.center);
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
                float distance;
                if (Slab(ray, centre, half, out distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Slab(Ray ray, Vector3 centre, Vector3 half, out float distance)
        {
            // near starts at 0, so a ray whose origin is inside a box hits that box at distance 0.
            // Unity's Raycast does not detect colliders that the ray starts inside.
            float near = 0, far = float.PositiveInfinity;
            float[] o = { ray.origin.x - centre.x, ray.origin.y - centre.y, ray.origin.z - centre.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] h = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > h[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    /// <summary>Looks along its forward axis; perspective unless orthographic is set.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in UnityHost.ActiveComponents())
                    if (c is Camera && ((Camera)c).enabled && c.tag == "MainCamera") return (Camera)c;
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>A screen point in view space at depth z: x and y in -1..1 scaled to the view.</summary>
        private Vector3 View(Vector3 screen, float z)
        {
            float x = screen.x / Screen.width * 2 - 1, y = screen.y / Screen.height * 2 - 1;
            float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
            return new Vector3(x * halfHeight * aspect, y * halfHeight, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(transform.position + transform.rotation * View(position, 0), transform.forward);
            // In this stub the perspective ray starts at the camera's position. In Unity it starts
            // on the camera's near clip plane.
            return new Ray(transform.position, transform.rotation * View(position, 1));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * View(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector3 unit = View(new Vector3(Screen.width, Screen.height), local.z);
            return new Vector3((local.x / unit.x + 1) / 2 * Screen.width, (local.y / unit.y + 1) / 2 * Screen.height, local.z);
        }
    }

    public class Light : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play()
        {
            Debug.Log("AudioSource.Play: " + (clip == null ? "(no clip)" : clip.name) + " on " + name);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor;
        public static Color ambientEquatorColor;
        public static Color ambientGroundColor;

        internal static void Reset() { ambientSkyColor = ambientEquatorColor = ambientGroundColor = Color.black; }
    }

    /// <summary>
    /// A screen-space canvas: its RectTransform covers the screen, centred, scaled by its
    /// CanvasScaler to fit the reference height, so the positions under it are screen pixels.
    /// </summary>
    public class Canvas : Behaviour
    {
        internal static void FitAll()
        {
            foreach (Component c in UnityHost.ActiveComponents())
            {
                Canvas canvas = c as Canvas;
                RectTransform rect = c.transform as RectTransform;
                if (canvas == null || rect == null || rect.parent != null) continue;
                UI.CanvasScaler scaler = c.GetComponent<UI.CanvasScaler>();
                float scale = scaler == null ? 1 : Screen.height / scaler.referenceResolution.y;
                rect.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                rect.localScale = new Vector3(scale, scale, scale);
                rect.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            }
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    /// <summary>Draws nothing; material is this renderer's own copy of sharedMaterial, made on first use.</summary>
    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] private bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
        }
    }
}
