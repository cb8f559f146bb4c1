// Stand-in for NGUI's UIButtonMessage (NGUI not available here): forwards a click to a target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    // Unity delivers messages to disabled behaviours too; as in NGUI, a disabled one ignores them.
    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = (target != null) ? target : gameObject;

        if (includeChildren)
        {
            foreach (Transform t in receiver.GetComponentsInChildren<Transform>())
            {
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
