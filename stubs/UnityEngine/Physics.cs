// Stand-in for the Unity 4.6 engine's physics and camera (UnityEngine), kept plain: box colliders are
// axis-aligned boxes (the transform's rotation is ignored), raycasts hit them on the masked layers, nearest first,
// and a trigger collider that starts to overlap another collider sends OnTriggerEnter(other) to both objects.
// There are no forces or collisions. The camera is orthographic, looking along its transform's forward axis,
// seeing orthographicSize world units above and below the screen's centre.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// Moves the transform at once, while Unity moves a kinematic rigidbody during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders()
        {
            return Host.LiveComponents().OfType<Collider>().Where(c => c.gameObject.activeInHierarchy).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var c in Colliders())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.bounds.IntersectRay(ray, out d)) continue;
                if (d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }

        internal static void CheckTriggers()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed here, whereas Unity sends trigger messages only when
                    // one of the pair has one; OnTriggerStay and OnTriggerExit are never sent.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Tell(a, b);
                    Tell(b, a);
                }
            touching = now;
        }

        private static void Tell(Collider receiver, Collider other)
        {
            if (receiver == null || other == null) return;
            foreach (var mb in receiver.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(mb, "OnTriggerEnter", other);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public Ray ScreenPointToRay(Vector3 p)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            var offset = new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, 0f);
            return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
        }

        /// <summary>Host: where a world point shows on the screen (pixels, y up).</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(Screen.width / 2f + local.x * pixelsPerUnit, Screen.height / 2f + local.y * pixelsPerUnit, local.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable sizes; in Unity they are read-only and report the real screen.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }
}
