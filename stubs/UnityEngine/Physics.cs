// Stand-in for the Unity engine's camera and physics: a perspective camera's projection and rays,
// and raycasts against sphere colliders.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first active and enabled camera.</summary>
        public static Camera main => Host.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float halfHeight => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float aspect => Screen.width / (float)Screen.height;

        /// <summary>Pixels from the bottom-left; z is the distance in front of the camera, negative behind it.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = p.x / (p.z * halfHeight * aspect), y = p.y / (p.z * halfHeight);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var direction = new Vector3((2 * position.x / Screen.width - 1) * halfHeight * aspect, (2 * position.y / Screen.height - 1) * halfHeight, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>The distance along the ray to the surface, or a negative number when missed.</summary>
        internal virtual float Intersect(Ray ray) { return -1; }
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        /// <summary>A ray that starts inside the sphere does not hit it.</summary>
        internal override float Intersect(Ray ray)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r;
            float discriminant = b * b - c;
            if (c <= 0 || discriminant < 0) return -1;
            return -b - Mathf.Sqrt(discriminant);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance);
        }

        /// <summary>The nearest enabled collider of an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            bool hit = false;
            foreach (var go in Host.objects.Where(o => o.activeInHierarchy).ToArray())
                foreach (var collider in go.GetComponents<Collider>())
                {
                    if (!collider.enabled) continue;
                    float distance = collider.Intersect(ray);
                    if (distance < 0 || distance > nearest) continue;
                    nearest = distance;
                    hit = true;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
                }
            return hit;
        }
    }
}
