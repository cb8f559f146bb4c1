/*
 * Thorn prop kept on layer 0 and always reported as stable.
 */
using UnityEngine;

public class ThornObject : BaseObject
{
    public const int ThornObjectPropIndex = 2;

    // Use this for initialization
    void Start()
    {

    }

    protected override int GetLayer()
    {
        return 0;
    }


    protected override bool NotStable()
    {
        return false;
    }
}
