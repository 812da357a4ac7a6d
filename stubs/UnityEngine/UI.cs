// A plain stand-in for the Unity engine's interface parts, not the engine.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Slider : Component
{
    public float value;
}
