// Stand-in for Unity's scene components: Camera (perspective rays and screen points), Canvas,
// Mesh, MeshFilter, MeshRenderer, Material, AudioSource, AudioClip, and the box colliders that
// Physics.Raycast hits. Nothing is drawn or heard: there is no renderer and no sound device.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical, in degrees.</summary>
        public float fieldOfView = 60;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), camera => camera.gameObject.tag == "MainCamera");

        /// <summary>From the camera through a screen point in pixels (origin bottom left); the camera looks along its own +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x / Screen.width * 2 - 1) * tan * aspect, (position.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>The inverse of ScreenPointToRay; z is the depth along the camera's view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * tan * aspect) + 1) * 0.5f * Screen.width, (local.y / (local.z * tan) + 1) * 0.5f * Screen.height, local.z);
        }
    }

    /// <summary>Keeps its object at the screen's centre, so the UI under it is placed from there.</summary>
    public class Canvas : MonoBehaviour
    {
        private void Awake() => Update();

        private void Update() => transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; private set; } = new Vector3[0];
        public int[] triangles { get; private set; } = new int[0];
        public Color[] colors { get; private set; } = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            colors = new Color[0];
        }

        public void SetVertices(System.Collections.Generic.List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(System.Collections.Generic.List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetColors(System.Collections.Generic.List<Color> inColors) => colors = inColors.ToArray();
    }

    public class MeshFilter : Component
    {
        private Mesh ownMesh;

        /// <summary>Each filter has its own mesh, as Unity's mesh property makes one.</summary>
        public Mesh mesh => ownMesh ?? (ownMesh = new Mesh());
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Behaviour
    {
        private Material ownMaterial;

        public Material material => ownMaterial ?? (ownMaterial = new Material());
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of that many samples.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        /// <summary>The stand-in's own record of how often Play was called.</summary>
        public int playCount;

        public void Play() => playCount++;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public abstract class Collider : Behaviour
    {
        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Where the ray enters the box, through its world position and rotation.</summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            var origin = inverse * (ray.origin - transform.position) - center;
            var direction = inverse * ray.direction;
            float near = 0;
            float far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Math.Abs(direction[i]) < 1e-8f)
                {
                    if (Math.Abs(origin[i]) > half)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - origin[i]) / direction[i];
                float t2 = (half - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest collider of an active scene object that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.MaxValue;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && collider.Intersect(ray, out float distance) && distance < nearest)
                {
                    nearest = distance;
                    hit = new RaycastHit { collider = collider, point = ray.GetPoint(distance) };
                }
            }
            return hit.collider != null;
        }
    }
}
