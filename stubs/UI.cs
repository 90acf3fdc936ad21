// Stand-in for Unity's UI widgets (namespace UnityEngine.UI): only the values the game sets.
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
}

public class Button : Behaviour
{
    public bool interactable = true;
}

public class Image : Behaviour
{
    public float fillAmount = 1f;
}

public class RawImage : Behaviour
{
    public Texture texture;
}
