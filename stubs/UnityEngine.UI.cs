// Stand-in for the Unity engine's UI: the input field and text the scripts use.
namespace UnityEngine.UI;

public class InputField : Component
{
    public string text = "";
}

public class Text : Component
{
    public string text;
}
