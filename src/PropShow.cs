/*
 * Shows one prop prefab as a display model inside a box. It clones the prop, turns off its
 * behaviour and physics, fits its largest side to the box and centres it, and paints it black when
 * locked. Unlocked props spin slowly in Update. The background marks each prop as locked, unlocked
 * or the current mission.
 */
using UnityEngine;

/// <summary>
/// 显示道具模型及其背景.
/// </summary>
public class PropShow : MonoBehaviour
{
    public BoxCollider propContainer;   // 物体容器
    public GameObject[] Backgrounds_lock_unlock_current;    // 背景
    private GameObject prop;            // 显示的物体
    private float time;                 // 计时
    private bool locked = true;         // 是否被锁定

	void Start()
	{
        time = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
        // Rotation runs on real time, so it continues while Time.timeScale is 0, at 20 degrees per
        // second.
        if (!locked)
        {
            float deltaTime = Time.realtimeSinceStartup - time;
            propContainer.transform.Rotate(Vector3.up, deltaTime * 20f);
            time = Time.realtimeSinceStartup;
        }
	}

    // 显示物品
    public void Show(int propIndex, bool locked, int MissionIndex)
    {
        // The previous clone is removed before each show, so only one model exists at a time.
        if (prop != null)
        {
            // The material copies made for a locked prop's silhouette are not destroyed with it.
            if (this.locked) foreach (Renderer r in prop.GetComponentsInChildren<Renderer>()) Destroy(r.material);
            Destroy(prop);
        }

        ShowBackground(MissionIndex, locked);
        this.locked = locked;
        // The spin counts from now, not from when the last unlocked prop was shown.
        time = Time.realtimeSinceStartup;

        // An index out of range leaves the slot empty, with the background and lock state already
        // set.
        if (propIndex >= PrefabManager.Instance.AllProps.Length)
        {
            return;
        }

        prop = Instantiate(PrefabManager.Instance.AllProps[propIndex]) as GameObject;
        // Turns off the prop's own behaviour so the clone only displays.
        prop.GetComponent<BaseObject>().enabled = false;
        prop.GetComponentInChildren<Renderer>().enabled = true;
        Animator anime = prop.GetComponentInChildren<Animator>();
        if (anime != null)
        {
            anime.enabled = true;
        }

        Bounds bound = Utility.GetCombineRenderBound(prop);
        Vector3 scale = bound.size;
        Vector3 oldScale = prop.transform.localScale;
        Vector3 boundCenter = bound.center;

        prop.transform.parent = propContainer.gameObject.transform;
        // The largest bound side is scaled to the box width: a prop 4 units tall in a 2-unit box
        // is halved.
        float maxScale = Mathf.Max(Mathf.Max(scale.x, scale.y), scale.z);
        float scaleRate = propContainer.size.x / maxScale;
        prop.transform.localScale = oldScale * scaleRate;
        prop.transform.localPosition = Vector3.zero;

        // The bound is measured again after scaling. Its centre, in the box's local space, is
        // subtracted so the model sits on the box origin.
        Vector3 newBoundCenter = Utility.GetCombineRenderBound(prop).center;
        Vector3 deltaPos = propContainer.transform.worldToLocalMatrix * new Vector4(newBoundCenter.x, newBoundCenter.y, newBoundCenter.z, 1);
        prop.transform.localPosition -= deltaPos;

        Transform[] allTransforms = prop.GetComponentsInChildren<Transform>();
        foreach (Transform t in allTransforms)
        {
            // Physics is frozen and colliders are off, so the display copy neither moves nor
            // collides; each child also goes to layer 8.
            if (t.rigidbody != null)
            {
                t.rigidbody.isKinematic = true;
            }
            if (t.collider != null)
            {
                t.collider.enabled = false;
            }

            t.gameObject.layer = 8;
        }

        // A locked prop becomes a still black silhouette: animation is off, and each colour
        // property that exists is set to black. Reading r.material gives each renderer its own
        // copy, so the prefab's shared materials stay unchanged.
        if (locked)
        {
            Animator anim = prop.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.enabled = false;
            }

            Renderer[] renders = prop.GetComponentsInChildren<Renderer>();
            foreach (var r in renders)
            {
                if (r.material.HasProperty("_Color"))
                {
                    r.material.SetColor("_Color", Color.black);
                }
                if (r.material.HasProperty("_SpecColor"))
                {
                    r.material.SetColor("_SpecColor", Color.black);
                }
                if (r.material.HasProperty("_ReflectColor"))
                {
                    r.material.SetColor("_ReflectColor", Color.black);
                }
                if (r.material.HasProperty("_Emission"))
                {
                    r.material.SetColor("_Emission", Color.black);
                }

            }
        }
        propContainer.enabled = false;
    }

    // 清除
    public void Clear()
    {
        Destroy(prop);
    }

    /// <summary>
    /// Background 0 means unlocked, 1 locked and 2 the current mission; once all missions are
    /// complete every slot uses 0.
    /// </summary>
    void ShowBackground(int MissionIndex, bool locked)
    {
        foreach (var obj in Backgrounds_lock_unlock_current)
        {
            obj.SetActive(false);
        }

        if (MissionManager.Instance.AllMissionCompleted())
        {
            Backgrounds_lock_unlock_current[0].SetActive(true);
            return;
        }

        if (MissionIndex == MissionManager.Instance.GetCurrentMission().Index)
        {
            Backgrounds_lock_unlock_current[2].SetActive(true);
        }
        else if (!locked)
        {
            Backgrounds_lock_unlock_current[0].SetActive(true);
        }
        else
        {
            Backgrounds_lock_unlock_current[1].SetActive(true);
        }
    }
}
