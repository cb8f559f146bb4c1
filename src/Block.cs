/*
 * Chooses which configured props appear on this terrain piece once the game is running, then
 * builds them a few at a time. _SetAllProps rolls a chance for each ungrouped prop and one chance
 * for each group, and queues the winners in PropsToBuild. A repeating UpdateCreateProps then
 * builds each queued prop that has come within its LOD distance of the current stone, and stops
 * once the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public class Block : MonoBehaviour
{
    public GameObject start;
    public GameObject end;


    public float BlockSpeed = 1.0f;

    List<PropConfig> PropsToBuild = new List<PropConfig>();

    Dictionary<int, Group> AllGroups = new Dictionary<int, Group>();

	// Use this for initialization
	void Awake ()
	{
	}

    void Start()
    {
    }


    public void SetAllProps(List<PropConfig> AllProps)
    {
        StartCoroutine(_SetAllProps(AllProps));
    }

    /// <summary>
    /// Set All Props After Game Start
    /// </summary>
    IEnumerator _SetAllProps(List<PropConfig> AllProps)
    {
        //如果是第一块，先等一帧，防止当生成的属性是按地形高度相对放置，并且该属性的Update里面有地形的高度的情况
        yield return null;
        while (!GameManager.Instance.InGame)
        {
            yield return null;
        }

        PropsToBuild.Clear();
        InitGroups();
        Dictionary<int, List<PropConfig>> groups = new Dictionary<int, List<PropConfig>>();
        bool haveUnlockTank = MissionManager.Instance.IsPropUnlocked((int)PropDefine.Tank);
        //计算每个prop的随机概率
        foreach (var pc in AllProps)
        {
            // Grouped configs skip the per-prop roll and are gathered by group index, so each
            // group gets a single roll below.
            if (pc.GroupIndex >= 0)//将组进行缓存
            {
                if (!groups.ContainsKey(pc.GroupIndex))
                {
                    groups.Add(pc.GroupIndex, new List<PropConfig>());
                }
                groups[pc.GroupIndex].Add(pc);
            }
            else
            {
                bool show = false;
                if (Scene.Instance.UnlockAllProp || MissionManager.Instance.IsPropUnlocked(pc.propIndex))
                {
                    var prop = MissionManager.Instance.AllProps[pc.propIndex];
                    float showProb = prop.BaseProbabilityPrecent;
                    // The chance starts in percent, grows with speed and is then turned into a
                    // fraction. For example, base 20, increase 10 and speed factor 2 give (20 +
                    // 20) / 100 = 0.4, which is cut down to MaxProbability if that is lower.
                    showProb += prop.ProbabilityIncreasePercent * GameManager.Instance.GetCurrentSpeedFactor();
                    showProb /= 100;
                    if (showProb > prop.MaxProbability)
                    {
                        showProb = prop.MaxProbability;
                    }

                    if (pc.propIndex == (int)PropDefine.BlackGem)
                    {
                        // The gem frequency buff raises the chance: 0.4 with a buff value of 0.5
                        // becomes 0.6.
                        showProb *= (1 + BuffManager.Instance.GetGemFrequency());
                    }
                    else if (pc.propIndex == (int)PropDefine.Spikes)
                    {
                        // The spikes buff lowers the chance: 0.4 with a buff value of 0.25 becomes
                        // 0.3.
                        showProb *= (1 - BuffManager.Instance.GetSpikesValue());
                    }
                    else if (pc.propIndex == (int)PropDefine.YETIStorm)
                    {
                        // YETIStorm ignores the computed chance and uses the buff value alone,
                        // which is 0 unless that buff is active this run.
                        showProb = BuffManager.Instance.GetYetiStorm() ;
                    }
                    else if (pc.propIndex == (int)PropDefine.Tank)
                    {
                        // haveUnlockTank is false here only when UnlockAllProp let a locked Tank
                        // through, and in that case its chance is not cut to 30 percent.
                        if (haveUnlockTank)
                        {
                            showProb *= 0.3f;
                        }
                    }

                    if (Scene.Instance.UsePropProbability)
                    {
                        show = Utility.Probability(showProb);
                    }
                    else
                    {
                        show = true;
                    }
                }

                if (show)
                {
                    PropsToBuild.Add(pc);
                }
            }
        }

        foreach (var groupIndex in groups.Keys)
        {
            // AllGroups must hold a child Group for every group index the configs use, or this
            // lookup throws. The roll is made even when the next lines override it.
            bool showGroup = Utility.Probability(AllGroups[groupIndex].GroupProbability);
            if (!Scene.Instance.UsePropProbability)
            {
                showGroup = true;
            }
            if (showGroup)
            {
                var groupPropsConfig = groups[groupIndex];
                foreach (var pc in groupPropsConfig)
                {
                    int pt = pc.propIndex;
                    if (Scene.Instance.UnlockAllProp || MissionManager.Instance.IsPropUnlocked(pt))
                    {
                        PropsToBuild.Add(pc);
                    }
                }
            }
        }
        PropsToBuild.Sort();
        InvokeRepeating("UpdateCreateProps", 0, Scene.Instance.CreatePropInterval);
    }

    void InitGroups()
    {
        AllGroups.Clear();
        var groups = gameObject.GetComponentsInChildren<Group>();
        foreach (var group in groups)
        {
            // Dictionary.Add throws if two child Groups share a GroupIndex.
            AllGroups.Add(group.GroupIndex, group);
        }
    }

    void CreateOneProp(PropConfig propToBuild)
    {

        GameObject prop = PropManager.Instance.GetOrCreateProp(propToBuild.propIndex);
        prop.transform.parent = transform;
        prop.transform.localPosition = new Vector3(propToBuild.positionX, propToBuild.positionY, propToBuild.positionZ);
        prop.transform.localRotation = new Quaternion(propToBuild.rotationX, propToBuild.rotationY, propToBuild.rotationZ, propToBuild.rotationW);
        prop.transform.localScale = PropManager.Instance.GetPropScale(propToBuild.propIndex);
        //把属性加入对应的组中
        if (propToBuild.GroupIndex >= 0)
        {
            var o = prop.GetComponent<BaseObject>();
            AllGroups[propToBuild.GroupIndex].AddObject(o);
            var group = AllGroups[propToBuild.GroupIndex];
            o.SetGroup(group);
        }
    }

    /// <summary>
    /// 分帧创建组件，防止创建组件的时候会让游戏卡顿的情况
    /// </summary>
    void UpdateCreateProps()
    {
        if (PropsToBuild.Count == 0)
        {
            // Stops the timer once everything has been built. Until then it keeps polling, even if
            // no queued prop ever comes into range.
            CancelInvoke("UpdateCreateProps");
            return;
        }

        List<PropConfig> createdPropConfigs = new List<PropConfig>();
        var count = PropsToBuild.Count;

        var stonePosition = GameManager.Instance.CurrentStone.Position;

        for (int i = 0; i < count; i++)
        {
            var propToBuild = PropsToBuild[i];
            // Setting w to 1 makes the matrix apply this block's translation as well as its
            // rotation and scale, turning the local config position into a world point.
            Vector3 propWorldPosition = transform.localToWorldMatrix * new Vector4(propToBuild.positionX, propToBuild.positionY, propToBuild.positionZ, 1);
            float lodDistance = MissionManager.Instance.AllProps[propToBuild.propIndex].LodDistance;

            Vector3 del = stonePosition - propWorldPosition;
            // Comparing squared distances avoids a square root. With LodDistance 50, a prop 40
            // away gives 1600 < 2500 and is built now, while one 60 away waits.
            if (del.sqrMagnitude < lodDistance * lodDistance)
            {
                createdPropConfigs.Add(propToBuild);
                CreateOneProp(propToBuild);
            }
        }

        //remove created props from the list still to build
        for (int i = 0; i < createdPropConfigs.Count; i++)
        {
            // Removal waits for this second loop because removing inside the indexed loop above
            // would shift later entries and skip them.
            PropsToBuild.Remove(createdPropConfigs[i]);
        }
    }
}
