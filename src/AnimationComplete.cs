using UnityEngine;

/// <summary>
/// Calls MethodName on Receiver when Complete is called, for example from an animation event.
/// </summary>
public class AnimationComplete : MonoBehaviour
{
    public GameObject Receiver;
    public string MethodName;

    public void Complete() 
    {
        //Function to send message to complete object
        Receiver.SendMessage(MethodName);
    }
}
