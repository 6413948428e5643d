// Stand-in for Unity's UI, which can't run here.
namespace UnityEngine.UI;

/// <summary>
/// onClick stands for the listeners that a scene file wires to the button.
/// </summary>
public class Button : MonoBehaviour
{
    public System.Action onClick;
}

public class Image : MonoBehaviour
{
    public Sprite sprite;
}

public class Text : MonoBehaviour
{
    public string text;
}
