// Stand-in for NGUI's UIButtonMessage (NGUI not available here): forwards a click to a target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    // Unity delivers messages to disabled behaviours too; as in NGUI, a disabled one ignores them.
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = (target != null) ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
