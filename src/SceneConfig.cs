/*
 * Serializable scene layout data. It holds a start block and a block list, and each block names a
 * prefab and lists its props with position, quaternion rotation, scale and group.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SceneConfig
{
    public BlockConfig startBlock;
    public BlockConfig[] AllBlocks;
    public List<int> FistShowBlockIndex = new List<int>();
}

[System.Serializable]
public class BlockConfig
{
    public string BlockPrefabName;
    public List<PropConfig> AllProps = new List<PropConfig>();
}
[System.Serializable]
public class PropConfig : System.IComparable
{
    public int propIndex;
    public float positionX;
    public float positionY;
    public float positionZ;

    public float rotationX;
    public float rotationY;
    public float rotationZ;
    public float rotationW;

    public float scaleX;
    public float scaleY;
    public float scaleZ;

    /// <summary>
    /// Defaults to -1 when no group is set.
    /// </summary>
    public int GroupIndex = -1;

    /// <summary>
    /// Sorts props by ascending positionZ, so a prop at z 2 comes before one at z 5.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropConfig other = obj as PropConfig;
        if (positionZ > other.positionZ)
        {
            return 1;
        }
        else if (positionZ == other.positionZ)
        {
            return 0;
        }
        return -1;
    }
}
