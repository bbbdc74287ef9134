using UnityEngine;

/// <summary>
/// Sprite button: sends MethodName to Receiver when pressed, and UpMethodName, where set, when
/// released. While disabled it sends nothing.
/// </summary>
public class cs2dButton : MonoBehaviour
{
    public GameObject Receiver;
    public string MethodName;
    public string UpMethodName;

    void OnMouseDown()
    {
        if (enabled)
        {
            Receiver.SendMessage(MethodName);
        }
    }

    void OnMouseUp()
    {
        if (enabled && !string.IsNullOrEmpty(UpMethodName))
        {
            Receiver.SendMessage(UpMethodName);
        }
    }
}
