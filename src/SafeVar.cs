using System.Security.Cryptography;

using UnityEngine;

/// <summary>
/// Base type for values checked by SafeVarManager; reports consistent unless overridden.
/// </summary>
public class SafeVar 
{
    public virtual bool IsSafe()
    {
        return true;
    }

}
