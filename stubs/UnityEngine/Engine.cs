// A plain stand-in for the Unity engine, not the engine: the host's loop, time, input, maths, parts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// The host side: it loads the scene, presses buttons and runs frames.
public static class Engine
{
    // A frame is 1/64 of a second at full speed, a step that adds up without rounding.
    const float Step = 1f / 64;

    public static void Play(Action buildScene)
    {
        SceneManager.builder = buildScene;
        Time.time = 0;
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
        SceneManager.Load();
    }

    // Holds a button or key down for one frame.
    public static void Press(string button)
    {
        Input.pressed = button;
        Frame();
        Input.pressed = null;
    }

    // Runs frames until the given seconds of game time have passed.
    public static void Wait(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end)
        {
            Frame();
        }
    }

    static void Frame()
    {
        Time.deltaTime = Step * Time.timeScale;
        Time.time += Time.deltaTime;
        List<MonoBehaviour> scripts = All<MonoBehaviour>();
        foreach (MonoBehaviour script in scripts.Where(script => script.enabled && !script.started))
        {
            script.started = true;
            script.Send("Start");
        }
        All<NavMeshAgent>().ForEach(agent => agent.Move());
        foreach (MonoBehaviour script in scripts)
        {
            if (script.enabled && script.gameObject.activeSelf)
            {
                script.Send("Update");
            }
        }
        MonoBehaviour.RunTimers();
        Physics.Step();
        if (SceneManager.pending)
        {
            SceneManager.Load();
        }
    }

    internal static List<T> All<T>()
    {
        return SceneManager.objects.Where(gameObject => gameObject.activeSelf).SelectMany(gameObject => gameObject.components.OfType<T>()).ToList();
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1;
}

public enum KeyCode
{
    R
}

// A press lasts one frame, so a button is held just on the frame it goes down.
public static class Input
{
    internal static string pressed;

    public static bool GetButton(string buttonName)
    {
        return pressed == buttonName;
    }

    public static bool GetButtonDown(string buttonName)
    {
        return pressed == buttonName;
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return pressed == key.ToString();
    }
}

public static class Random
{
    static readonly System.Random generator = new System.Random();

    // The upper bound is excluded.
    public static int Range(int minInclusive, int maxExclusive)
    {
        return generator.Next(minInclusive, maxExclusive);
    }
}

public static class Mathf
{
    public static float Round(float f)
    {
        return (float)Math.Round(f);
    }
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Vector3(float x, float y) : this(x, y, 0)
    {
    }

    public void Set(float newX, float newY, float newZ)
    {
        x = newX;
        y = newY;
        z = newZ;
    }

    internal float magnitude
    {
        get { return (float)Math.Sqrt(Dot(this, this)); }
    }

    internal static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
        return new Vector3(a.x * d, a.y * d, a.z * d);
    }
}

// A rotation, held here only as the direction it faces.
public struct Quaternion
{
    internal Vector3 forward;

    public static Quaternion LookRotation(Vector3 forward)
    {
        return new Quaternion { forward = forward };
    }
}

public class AudioSource : Behaviour
{
    public float volume = 1;
    public bool loop;

    // There are no clips here, so a source plays on once started.
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
    }
}

public class Animator : Behaviour
{
    // The parameters that the scripts have set; a trigger reads true once set.
    public readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

    public void SetBool(string name, bool value)
    {
        values[name] = value;
    }

    public void SetTrigger(string name)
    {
        values[name] = true;
    }
}

public class Light : Behaviour
{
}
