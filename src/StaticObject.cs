using UnityEngine;

/// <summary>
/// Stationary prop whose stability comes from its prop config entry.
/// </summary>
public class StaticObject : BaseObject
{

    // Use this for initialization
    void Start()
    {

    }

    protected override bool NotStable()
    {
        return !MissionManager.Instance.AllProps[prop].IsStable;    
    }
}
