// Stand-in for Unity's built-in components and services (namespace UnityEngine): physics
// without integration (box colliders, triggers, rays), the camera, audio, particles, screen and
// cursor. Nothing moves unless the host sets it.
using System;

namespace UnityEngine;

/// <summary>An axis-aligned box of the given size centred on its transform.</summary>
public class Collider : Component
{
    public Vector3 size = Vector3.one;
    public bool isTrigger;

    internal bool Overlaps(Collider other)
    {
        Vector3 d = transform.position - other.transform.position;
        for (int k = 0; k < 3; k++)
            if (MathF.Abs(d[k]) >= (size[k] + other.size[k]) / 2f) return false;
        return true;
    }

    /// <summary>Where the ray enters the box, with the normal of that face.</summary>
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        Vector3 c = transform.position, o = ray.origin, d = ray.direction;
        float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
        int axis = 0;
        for (int k = 0; k < 3; k++)
        {
            float h = size[k] / 2f;
            if (MathF.Abs(d[k]) < 1e-9f)
            {
                if (MathF.Abs(o[k] - c[k]) > h) return false;
                continue;
            }
            float t1 = (c[k] - h - o[k]) / d[k], t2 = (c[k] + h - o[k]) / d[k];
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > enter) { enter = t1; axis = k; }
            exit = MathF.Min(exit, t2);
        }
        if (enter > exit || enter < 0f || enter > maxDistance) return false;
        var normal = Vector3.zero;
        normal[axis] = d[axis] > 0f ? -1f : 1f;
        hitInfo = new RaycastHit { point = o + d * enter, normal = normal, distance = enter };
        return true;
    }
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
}

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float drag;
    public RigidbodyConstraints constraints;
}

public class WheelCollider : Component
{
    public float motorTorque, brakeTorque, steerAngle;
}

public class Camera : Behaviour
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

    /// <summary>Orthographic: from the camera's position moved p.x along its right and p.y along its up.</summary>
    public Ray ScreenPointToRay(Vector3 position)
    {
        var r = transform.rotation;
        return new Ray(transform.position + r * Vector3.right * position.x + r * Vector3.up * position.y, r * Vector3.forward);
    }
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool playOnAwake = true;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = clip != null;
}

public static class AudioListener
{
    public static float volume = 1f;
}

public class ParticleSystem : Component { }

public class CanvasGroup : Behaviour
{
    public float alpha = 1f;
}

public class Texture : Object { }

public class Texture2D : Texture
{
    public Texture2D(int width, int height) { }
}

public class AsyncOperation { }

public static class Screen
{
    public static bool lockCursor;
}

public static class Cursor
{
    public static bool visible = true;
}

public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }

/// <summary>The phone's busy indicator; nothing to show here.</summary>
public static class Handheld
{
    public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
    public static void StartActivityIndicator() { }
}
