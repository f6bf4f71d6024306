// Stand-in for Unity's UnityEngine (Camera, Ray, RaycastHit, Physics, Collider, Collision, Rigidbody), written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A plain orthographic camera: a screen point (x, y) is the world point (x, y) at the camera's z.</summary>
    public class Camera : Behaviour
    {
        /// <summary>A ray from (x, y, camera z) looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity);
        }

        /// <summary>
        /// The colliders of active objects whose box (size around the transform's position) contains the ray's x, y
        /// and lies ahead of its origin along +z within maxDistance, nearest first.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 o = ray.origin;
            foreach (GameObject go in Runtime.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider collider && !c.destroyed)
                    {
                        Vector3 p = collider.transform.position;
                        Vector3 half = collider.size * 0.5f;
                        bool inside = o.x >= p.x - half.x && o.x <= p.x + half.x && o.y >= p.y - half.y && o.y <= p.y + half.y;
                        if (!inside || p.z + half.z < o.z)
                        {
                            continue;
                        }
                        float distance = p.z - half.z > o.z ? p.z - half.z - o.z : 0;
                        if (distance <= maxDistance)
                        {
                            hits.Add(new RaycastHit { collider = collider, point = new Vector3(o.x, o.y, o.z + distance), distance = distance });
                        }
                    }
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    /// <summary>A box around its transform's position, for raycasts and contacts.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
    }

    /// <summary>Contact data the host passes with OnCollisionEnter.</summary>
    public class Collision
    {
        public Collider collider { get; set; }

        public Rigidbody rigidbody { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }
}
