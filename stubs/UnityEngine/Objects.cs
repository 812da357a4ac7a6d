// A plain stand-in for the Unity engine, not the engine: objects, components and the script base.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

#pragma warning disable CS0660, CS0661

public class Object
{
    public string name;

    internal bool destroyed;

    /// <summary>
    /// Destroy takes effect at once here and leaves a destroyed component in its object's list,
    /// unlike Unity, which destroys at the end of the current frame and removes the component.
    /// </summary>
    public static void Destroy(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject gameObject)
        {
            gameObject.components.ForEach(component => component.destroyed = true);
            SceneManager.objects.Remove(gameObject);
        }
    }

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b)
    {
        bool aGone = (object)a == null || a.destroyed;
        bool bGone = (object)b == null || b.destroyed;
        return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;

    internal readonly List<Component> components = new List<Component>();

    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    // The new object joins the loaded scene, as in Unity.
    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        SceneManager.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Only the flag changes in this stub, while Unity also calls OnEnable or OnDisable on the
    /// object's scripts.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public bool CompareTag(string tag)
    {
        return this.tag == tag;
    }

    public static GameObject FindGameObjectWithTag(string tag)
    {
        return FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    /// <summary>
    /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return SceneManager.objects.Where(gameObject => gameObject.activeSelf && gameObject.tag == tag).ToArray();
    }

    // Sends a message by name to every script on this object.
    internal void Send(string message, object argument = null)
    {
        foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
        {
            script.Send(message, argument);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform
    {
        get { return gameObject.transform; }
    }

    public string tag
    {
        get { return gameObject.tag; }
        set { gameObject.tag = value; }
    }

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }
}

public class Transform : Component
{
    public Vector3 position { get; set; }
    public Quaternion rotation { get; set; } = Quaternion.LookRotation(new Vector3(0, 0, 1));
    public Vector3 localEulerAngles { get; set; }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class MonoBehaviour : Behaviour
{
    // Coroutines waiting for their time, on scaled game time.
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> timers = new List<(MonoBehaviour, IEnumerator, float)>();

    internal bool started;

    public void Invoke(string methodName, float time)
    {
        StartCoroutine(Invoking(methodName, time, 0));
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        StartCoroutine(Invoking(methodName, time, repeatRate));
    }

    // Calls keep to their schedule, however late a frame comes.
    IEnumerator Invoking(string methodName, float time, float repeatRate)
    {
        float due = Time.time + time;
        do
        {
            yield return new WaitForSeconds(due - Time.time);
            Send(methodName);
            due += repeatRate;
        }
        while (repeatRate > 0);
    }

    // Runs the routine up to its next yield at once, as Unity does.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            // A yield other than WaitForSeconds, such as null, is due at once here, so one yielded
            // during Update resumes within that same frame, unlike Unity, which resumes it on the
            // next frame.
            timers.Add((this, routine, Time.time + (wait == null ? 0 : wait.seconds)));
        }
    }

    // Resumes the routines that are due, and drops those of destroyed scripts.
    internal static void RunTimers()
    {
        foreach ((MonoBehaviour owner, IEnumerator routine, float due) timer in timers.Where(timer => timer.owner == null || timer.due <= Time.time).ToList())
        {
            timers.Remove(timer);
            if (timer.owner != null)
            {
                timer.owner.StartCoroutine(timer.routine);
            }
        }
    }

    // Unity calls its messages by name, private methods included.
    internal void Send(string message, object argument = null)
    {
        MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
    }
}
