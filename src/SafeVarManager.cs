using System.Security.Cryptography;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Tracks every SafeInt it creates and checks them all each frame; at the first inconsistent value
/// it empties the list and calls GameManager.LaunchGame. A value leaves the checks only through
/// DestroySafeVar.
/// </summary>
public class SafeVarManager : MonoBehaviour
{
    List<SafeVar> AllSafeVars = new List<SafeVar>();

    public static SafeVarManager Instance;
    /// <summary>
    /// Instance is set in the constructor, so it exists as soon as Unity constructs the component.
    /// </summary>
    public SafeVarManager()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        bool safe = true;
        foreach (SafeVar tempVar in AllSafeVars)
        {
            if (!tempVar.IsSafe())
            {
                safe = false;
                break;
            }
        }

        if (!safe)
        {
            AllSafeVars.Clear();
            GameManager.Instance.LaunchGame();
        }
    }

    public SafeInt CreateSafeInt()
    {
        SafeInt newSafeInt = new SafeInt();
        AllSafeVars.Add(newSafeInt);
        return newSafeInt;
    }

    public void DestroySafeVar(SafeVar safeVar)
    {
        AllSafeVars.Remove(safeVar);
    }

}
