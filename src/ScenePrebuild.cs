/*
 * Exposes the most recently constructed instance through the static Instance field.
 */
using UnityEngine;

public class ScenePrebuild : MonoBehaviour {
    public static ScenePrebuild Instance;
    public ScenePrebuild()
    {
        Instance = this;
    }
}
