// A plain stand-in for the Unity engine's physics and navigation, not the engine: spheres, straight walks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
    public float radius = 0.5f;
}

public class CharacterController : Collider
{
}

public class Rigidbody : Component
{
    public void MovePosition(Vector3 position)
    {
        transform.position = position;
    }

    public void MoveRotation(Quaternion rot)
    {
        transform.rotation = rot;
    }
}

public class Collision
{
    public GameObject gameObject { get; internal set; }
}

public struct LayerMask
{
    static readonly string[] names = { "Default", "Empujable" };

    public static int NameToLayer(string layerName)
    {
        return Array.IndexOf(names, layerName);
    }

    public static int GetMask(params string[] layerNames)
    {
        return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }
}

public static class Screen
{
    public static int width = 1280;
    public static int height = 720;
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction * (1 / direction.magnitude);
    }
}

public struct RaycastHit
{
    public Collider collider;
}

public class Camera : Behaviour
{
    // There is no lens here: every screen point looks along where the camera faces.
    public Ray ScreenPointToRay(Vector3 pos)
    {
        return new Ray(transform.position, transform.rotation.forward);
    }
}

public static class Physics
{
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    // The nearest enabled collider on the mask's layers within the distance; a ray passing by gets NaN.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = new RaycastHit();
        foreach (Collider collider in Colliders().Where(collider => (layerMask & 1 << collider.gameObject.layer) != 0))
        {
            Vector3 toCentre = collider.transform.position - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            float across = Vector3.Dot(toCentre, toCentre) - along * along;
            float distance = along - (float)Math.Sqrt(collider.radius * collider.radius - across);
            if (distance >= 0 && distance <= maxDistance)
            {
                maxDistance = distance;
                hitInfo.collider = collider;
            }
        }
        return hitInfo.collider != null;
    }

    // Trigger enter and stay, and collision enter where a Rigidbody takes part, to both objects.
    internal static void Step()
    {
        List<Collider> colliders = Colliders();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        foreach (Collider self in colliders)
        {
            foreach (Collider other in colliders.Where(other => other != self && (other.transform.position - self.transform.position).magnitude < other.radius + self.radius))
            {
                now.Add((self, other));
                bool first = !touching.Contains((self, other));
                // Unlike Unity, no OnTriggerExit is ever sent, and trigger messages go out even
                // when neither object has a Rigidbody or CharacterController, which Unity needs
                // for them.
                if (self.isTrigger || other.isTrigger)
                {
                    if (first)
                    {
                        self.gameObject.Send("OnTriggerEnter", other);
                    }
                    self.gameObject.Send("OnTriggerStay", other);
                }
                else if (first && (self.GetComponent<Rigidbody>() != null || other.GetComponent<Rigidbody>() != null))
                {
                    self.gameObject.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
                }
            }
        }
        touching = now;
    }

    static List<Collider> Colliders()
    {
        return Engine.All<Collider>().Where(collider => collider.enabled).ToList();
    }
}

public class NavMeshAgent : Behaviour
{
    public float speed = 3.5f;

    Vector3 destination;
    bool hasPath;

    public bool SetDestination(Vector3 target)
    {
        destination = target;
        hasPath = true;
        // This stub always reports success, where Unity's SetDestination returns false when the
        // request cannot be made.
        return true;
    }

    // The distance left on the ground, exactly 0 once arrived.
    public float remainingDistance
    {
        get { return Way().magnitude; }
    }

    Vector3 Way()
    {
        Vector3 way = destination - transform.position;
        way.y = 0;
        return way;
    }

    // Stands on the destination once it is within a frame's step.
    internal void Move()
    {
        float step = speed * Time.deltaTime;
        float left = remainingDistance;
        if (!hasPath || left == 0)
        {
            return;
        }
        if (left <= step)
        {
            transform.position = new Vector3(destination.x, transform.position.y, destination.z);
        }
        else
        {
            // Unlike a Unity NavMeshAgent, which accelerates and follows the baked NavMesh, this
            // one moves at full speed from the first frame.
            transform.position += Way() * (step / left);
        }
    }
}
