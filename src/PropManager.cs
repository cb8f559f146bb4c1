/*
 * Singleton that pools prop GameObjects per prop index. GetOrCreateProp reuses the oldest cached
 * instance or instantiates the prefab, recording its original scale for GetPropScale, and calls
 * init either way; DestroyProp stops a prop's invokes and coroutines, deactivates and detaches it,
 * and files it under its index for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropManager
{
    Dictionary<int, List<BaseObject>> CachedProps = new Dictionary<int, List<BaseObject>>();

    private PropManager() { }
    public static PropManager Instance = new PropManager();

    Dictionary<int, Vector3> allPropsScale = new Dictionary<int, Vector3>();

    public Vector3 GetPropScale(int propIndex)
    {
        // Throws KeyNotFoundException until that index has been instantiated once.
        return allPropsScale[propIndex];
    }

    public GameObject GetOrCreateProp(int propIndex)
    {
        if (CachedProps.ContainsKey(propIndex) && CachedProps[propIndex].Count > 0)
        {
            BaseObject baseObject = CachedProps[propIndex][0];
            CachedProps[propIndex].RemoveAt(0);
            // Cached objects destroyed by Unity compare equal to null; they are dropped and the
            // next cached entry is tried.
            if (baseObject == null)
            {
                return GetOrCreateProp(propIndex);
            }
            baseObject.gameObject.SetActive(true);
            ResetProp(baseObject);
            baseObject.init();
            return baseObject.gameObject;
        }
        else
        {
            GameObject newProp = Object.Instantiate(PrefabManager.Instance.AllProps[propIndex]) as GameObject;
            if (!allPropsScale.ContainsKey(propIndex))
            {
                allPropsScale.Add(propIndex, newProp.transform.localScale);
            }
            BaseObject baseObject = newProp.GetComponent<BaseObject>();
            baseObject.init();

            return newProp;
        }
    }

    public void DestroyProp(BaseObject prop)
    {
        prop.CancelInvoke();
        prop.StopAllCoroutines();
        prop.gameObject.SetActive(false);
        prop.gameObject.transform.parent = null;

        if (!CachedProps.ContainsKey(prop.prop))
        {
            CachedProps.Add(prop.prop, new List<BaseObject>());
        }

        CachedProps[prop.prop].Add(prop);
    }

    void ResetProp(BaseObject prop)
    {
        // Mines and props with a broken variant are returned unchanged; for others every child
        // rigidbody becomes kinematic, its collider turns into a trigger for unstable props, and
        // child colliders without a rigidbody are re-enabled.
        if (prop is Mine || MissionManager.Instance.AllProps[prop.prop].BrokenPrefabIndex >= 0)
        {
            return;
        }
        Transform[] allTransforms = prop.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform tempTransform in allTransforms)
        {
            GameObject tempGO = tempTransform.gameObject;
            if (tempGO.rigidbody != null)
            {
                tempGO.rigidbody.isKinematic = true;
                if (tempGO.collider != null && !MissionManager.Instance.AllProps[prop.prop].IsStable)
                {
                    tempGO.collider.isTrigger = true;
                }
            }
            else if (tempGO.collider != null)
            {
                tempGO.collider.enabled = true;
            }
        }
    }
}
