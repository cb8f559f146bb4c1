/*
 * Holds the shared life cycle of a level prop placed around the current stone. init can run again
 * on a reused object: it clears flags and pending invokes, applies the layer, restores material
 * and scale, and starts two repeating invokes. CheckCanDestroy deactivates the prop once it falls
 * behind the stone, and OnUpdateEnableAnimator polls until the stone is near. The three Notify
 * methods decide whether a hit calls DestroyIt. DestroyIt spawns residents and gold, breaks or
 * launches the object, awards score and mission progress, and sets HaveDestroyed so later hits are
 * ignored. Subclasses change behaviour through the virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseObject : MonoBehaviour
{
    #region 固定ID
    public const int YETI = 43; // 怪物寒冰巨兽的ID
    #endregion

    /// <summary>
    /// Index into MissionManager.Instance.AllProps, which supplies score, LOD distance, broken
    /// prefab, death sound and gold count.
    /// </summary>
    public int prop; // 道具ID
    /// <summary>
    /// Each entry is an index into PrefabManager.Instance.AllProps that BrokenResident instantiates
    /// when the prop breaks.
    /// </summary>
    public int[] residents; // 附属内容，如建筑上的小动物为附属内容。被附属内容保证在Prefabs.AllProps的前部分，在ID前加Resident标记
    #region 动画控制组件
    protected Animator animator;
    #endregion
    #region 渲染相关
    const float UpdateGraphicsInterval = 0.06f;
    protected GameObject MeshRendererGO;
    /// <summary>
    /// Captured only on the first init; _FadeIn scales back up to it.
    /// </summary>
    Vector3 MeshRenderOriginalScale;
    const float FadeInTime = 0.5f;
    private const float HitMaxAngle = 20f;
    /// <summary>
    /// Components, scale and material are read only on the first init. Later inits reuse them, so a
    /// renderer caught mid scale-in is not taken as the original size.
    /// </summary>
    private bool haveInit = false; // 道具加载时是在KeepingObject.Caching()时初始化
    private Material originalMaterial;
    #endregion
    #region 信号状态
    protected bool isShow = false;
    /// <summary>
    /// Set at the end of DestroyIt and checked by every Notify method and by subclass updates, so a
    /// prop scores only once.
    /// </summary>
    protected bool HaveDestroyed = false;
    #endregion
    #region function_虚函数
    /*
* inherit from MonoBehavior
*/
    #region 初始化
    public virtual void init()
    {
        HaveDestroyed = false;
        isShow = false;
        group = null;
        // Clears invokes left over from a previous use before InitGraphics starts them again, so
        // repeating calls don't pile up.
        base.CancelInvoke();
        InitGraphics();
        initLayer();
        if (animator != null)
        {
            animator.enabled = false;
        }
        haveInit = true;
    }
    void initLayer()
    {
        // Every child Transform gets the layer from GetLayer, which is 10 by default.
        int nLayer = GetLayer();
        Transform[] trans = base.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            tran.gameObject.layer = nLayer;
        }
    }
    void InitGraphics()
    {
        // The first Renderer found on this object or its children is the one scaled and toggled,
        // so the prefab needs at least one.
        MeshRendererGO = base.gameObject.GetComponentInChildren<Renderer>().gameObject;
        if (!haveInit)
        {
            animator = base.gameObject.GetComponent<Animator>();
            MeshRenderOriginalScale = MeshRendererGO.transform.localScale;
            originalMaterial = MeshRendererGO.renderer.sharedMaterial;
        }
        // Puts the captured material back on each init.
        MeshRendererGO.renderer.sharedMaterial = originalMaterial;
        ShowAllRender(true);
        // Runs once immediately, then every 3 seconds.
        InvokeRepeating("CheckCanDestroy", 0, 3);
        FadeIn();
    }
    void ShowAllRender(bool show)
    {
        // Only a true value starts the show hook and the animator poll; false just hides the
        // renderer.
        isShow = show;
        MeshRendererGO.renderer.enabled = show;
        if (show)
        {
            OnObjectShow();
            if (animator != null)
            {
                InvokeRepeating("OnUpdateEnableAnimator", 0, UpdateGraphicsInterval);
            }
        }
    }
    protected virtual void OnObjectShow() { }
    void OnUpdateEnableAnimator()
    {
        // The poll cancels itself once the squared distance is inside PropAnimDistance squared,
        // for example 20 → 400, so the animator is enabled exactly once.
        float distance = GetDistanceToStoneSqr();
        float AnimDistance = Scene.Instance.PropAnimDistance;
        if (distance < AnimDistance * AnimDistance)
        {
            base.CancelInvoke("OnUpdateEnableAnimator");
            animator.enabled = true;
        }
    }
    protected virtual float GetLodDistanceSqr()
    {
        // Squared so callers can compare with GetDistanceToStoneSqr without a square root; Gem
        // overrides this with its own field.
        float lodDistance = MissionManager.Instance.AllProps[prop].LodDistance;
        return lodDistance * lodDistance;
    }
    protected float GetDistanceToStoneSqr()
    {
        return (transform.position - GameManager.Instance.CurrentStone.Position).sqrMagnitude;
    }
    void UpdateGraphics()
    {
        float distance = GetDistanceToStoneSqr();
        if (distance < GetLodDistanceSqr())// 简单avoid面
        {
            ShowAllRender(true);
            InvokeRepeating("CheckCanDestroy", 0, 3);
            base.CancelInvoke("UpdateGraphics");
            FadeIn();
        }
    }
    #endregion
    #region 缩放
    // 重写该函数进行画面效果
    protected virtual void FadeIn()
    {
        // Runs on this MonoBehaviour, so the coroutine stops if the object is deactivated.
        base.StartCoroutine(_FadeIn());
    }
    /**************缩放效果 开始***************/
    IEnumerator _FadeIn()
    {
        Vector3 startingScale = new Vector3(0.01f, 0.01f, 0.01f);
        Vector3 endingScale = MeshRenderOriginalScale;
        MeshRendererGO.transform.localScale = startingScale;

        // Uses real time, so the scale-in ignores Time.timeScale. At 0.25 s an original scale of 1
        // lerps to 0.505.
        float localStartingTime = Time.realtimeSinceStartup;
        float elapsedTime;
        while ((elapsedTime = Time.realtimeSinceStartup - localStartingTime) < FadeInTime)
        {
            MeshRendererGO.transform.localScale = Vector3.Lerp(startingScale, endingScale, elapsedTime / FadeInTime);
            yield return null;
        }
        // The loop exits just short of FadeInTime, so the exact original scale is set here.
        MeshRendererGO.transform.localScale = endingScale;
    }
    /***************缩放效果 结束***************/
    #endregion
    #region 死亡惊悚效果
    /// <summary>
    /// 飞出去
    /// </summary>
    /// <param name="canHitOther"></param>
    protected virtual void AddForceBrokenAndFadeOut(bool canHitOther)
    {
        GameObject objDestroy = base.gameObject;
        // A non-negative index means a broken-prefab copy is spawned at the same pose and this
        // prop is handed to DestroyProp; otherwise the object itself gets the physics below.
        int nPreIndex = MissionManager.Instance.AllProps[prop].BrokenPrefabIndex;
        bool bInstantiated = true;
        if (nPreIndex >= 0) // 需要碎的时候，复制对象，销毁原对象。原对象碎片不考虑
        {
            objDestroy = Instantiate(PrefabManager.Instance.BrokenProps[nPreIndex]) as GameObject;
            objDestroy.transform.position = base.gameObject.transform.position;
            objDestroy.transform.rotation = base.gameObject.transform.rotation;
            // The world scale is taken from the matrix because the copy is spawned without a
            // parent.
            objDestroy.transform.localScale = Utility.GetScale(base.gameObject.transform.localToWorldMatrix);
            PropManager.Instance.DestroyProp(this);
            // bInstantiated stays true only when the prop itself is faded out, and it is passed to
            // Scene.Instance.FadeOutObject.
            bInstantiated = false;
        }
        // 开启碎片的碰撞和物理属性
        Transform[] objDTransArr = objDestroy.GetComponentsInChildren<Transform>();
        foreach (Transform objT in objDTransArr)
        {
            if (objT.collider != null)
            {
                objT.collider.enabled = true;
                objT.collider.isTrigger = false;
            }
            if (objT.rigidbody != null)
            {
                // Layer 14 when the pieces may hit other props, 15 otherwise.
                objT.gameObject.layer = canHitOther ? 14 : 15;
                objT.rigidbody.isKinematic = false;
                // The launch angle lies within 20° of +z in the xz plane: 90° gives (0,0,1), and
                // 70° gives about (0.34,0,0.94).
                float rad = Random.Range(70f, 110f) * Mathf.Deg2Rad;
                Vector3 dir = new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad));
                if (canHitOther)
                {
                    objT.rigidbody.angularDrag = 0;
                    objT.rigidbody.drag = 0;
                    objT.rigidbody.AddForce(dir * GameManager.Instance.GetDestroyForce(), ForceMode.Impulse);
                    Vector3 v = new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
                    // Integer Random.Range(-1, 2) can give all zeros; the 0.01 offset keeps
                    // Normalize from yielding a zero torque.
                    v.x += 0.01f;
                    v.Normalize();
                    objT.rigidbody.AddTorque(v * GameManager.Instance.DestroyTorque, ForceMode.Impulse);
                }
                else
                {
                    // Without canHitOther, pieces get half the force, keep their drag and get no
                    // torque.
                    objT.rigidbody.AddForce(dir * GameManager.Instance.DestroyForce * 0.5f, ForceMode.Impulse);
                }
            }
        }
        Scene.Instance.FadeOutObject(objDestroy, bInstantiated);
    }

    // 小动物小金粒的产生方案
    private void BrokenResident()
    {
        if (residents == null)
        {
            return;
        }
        foreach (int nPropIndex in residents)
        {
            GameObject smallAni = Instantiate(PrefabManager.Instance.AllProps[nPropIndex]) as GameObject;
            smallAni.GetComponent<BaseObject>().enabled = false;
            smallAni.GetComponent<StoneCollision>().enabled = false;
            smallAni.transform.position = transform.position;
            smallAni.rigidbody.isKinematic = false;
            smallAni.collider.isTrigger = false;
            Vector3 v = new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(0.4f, 0.7f), Random.Range(0.4f, 0.7f));
            smallAni.rigidbody.AddForce(v * GameManager.Instance.GetDestroyForce(), ForceMode.Impulse);
            smallAni.rigidbody.AddTorque(Vector3.right * GameManager.Instance.DestroyTorque, ForceMode.Impulse);

            Scene.Instance.FadeOutObject(smallAni, false);
        }
    }

    private void BrokenBigGold()
    {
        // Gold is placed one unit outside the stone's radius, along a mostly +z direction tilted
        // up by at most 0.3 before normalizing. For radius 1 and v ≈ (0,0,1), it lands 2 units
        // ahead of the stone.
        int nNumber = MissionManager.Instance.AllProps[prop].GenerateGoldNumber;
        if (nNumber > 0)
        {
            Vector3 posSc = GameManager.Instance.CurrentStone.Position;
            float nScale = GameManager.Instance.CurrentStone.GetRadius();
            for (int i = 0; i < nNumber; ++i)
            {
                GameObject gold = Instantiate(PrefabManager.Instance.AllProps[74]) as GameObject;
                Vector3 v = new Vector3(Random.Range(-0.02f, 0.02f), Random.Range(0.0f, 0.3f), 1);
                v.Normalize();
                gold.transform.parent = Scene.Instance.transform;
                Vector3 pos = posSc + (nScale + 1) * v;
                gold.transform.position = pos;
                gold.rigidbody.AddForce(v * 25.0f, ForceMode.Impulse);
                gold.rigidbody.AddTorque(Vector3.up * 100, ForceMode.Impulse);
            }
        }
    }

    /// <summary>
    /// 道具本身
    /// </summary>
    /// <returns></returns>
    protected virtual int GetLayer()
    {
        // Applied to every child by initLayer.
        return 10;
    }

    /// <summary>
    /// 每个道具都可以选择碎的时候是否需要发生碰撞
    /// </summary>
    /// <returns></returns>
    protected virtual bool NotStable()
    {
        // With false, stone hits break the prop only while the stone is Invincible, and hits from
        // destroyed props do nothing.
        return false;
    }
    #endregion
    #region 销毁需求
    // 销毁对象-子函数
    protected virtual void DestroyIt(Vector3 position, bool canHitOther)
    {
        if (HaveDestroyed)
        {
            return;
        }
        // Residents and gold spawn before AddForceBrokenAndFadeOut, which may hand this prop to
        // DestroyProp. The score is baseScore times the multiplier: base 5 with multiplier 3 adds
        // 15 and shows both numbers.
        BrokenResident();
        BrokenBigGold();
        AddForceBrokenAndFadeOut(canHitOther);
        int nScore = GetPropScore();
        int finalScore = nScore * GameManager.Instance.GetCurrentMultipler();
        GameManager.Instance.AddScore(finalScore, true);
        UIManager.Instance.gameUI.ShowScore(position, finalScore, nScore);

        MissionManager.Instance.AddMissionDestroyNumber(prop);
        HaveDestroyed = true;
        OnObjectDestroy();
    }
    protected virtual void OnObjectDestroy()
    {
        if (animator != null)
        {
            animator.enabled = false;
        }
    }
    protected int GetPropScore()
    {
        return MissionManager.Instance.AllProps[prop].baseScore;
    }
    #endregion
    #endregion
    #region function_API
    #region 组相关
    Group group;
    public void SetGroup(Group group)
    {
        // Cleared again by init.
        this.group = group;
    }
    public virtual Group GetGroup()
    {
        return group;
    }
    #endregion 组相关
    #region 碰撞接口单次 
    /// <summary>
    /// 向道具告知发生碰撞
    /// </summary>
    /// <param name="collisionPosition">发生碰撞的位置</param>
    public virtual void NotifyStoneCollision(Vector3 collisionPosition)
    {
        if (HaveDestroyed)
        {
            return;
        }
        Stone theStone = GameManager.Instance.CurrentStone;
        // A destroying hit uses canHitOther true and effect 2, and the stone flashes white only
        // for stable props. A non-destroying hit flashes the prop and uses effect 1. Sound plays
        // in both cases.
        if (theStone.TheStoneStatus == StoneStatus.Invincible || NotStable())
        {
            DestroyIt(collisionPosition, true);
            if (!NotStable())
            {
                theStone.PlayCollisionColorAnimation(Color.white, 1);
            }
            PlayCollisionEffect(true, collisionPosition);
        }
        else
        {
            MakeCollisionColorAnimation();
            PlayCollisionEffect(false, collisionPosition);
        }
        MakeSound(collisionPosition);
    }

    protected void MakeSound(Vector3 position)
    {
        SoundManager.Instance.PlayShortSound(position, MissionManager.Instance.AllProps[prop].DeathSoundIndex);
    }

    /// <summary>
    /// 被已经销毁的道具碰撞
    /// </summary>
    public virtual void NotifyDestroyedPropCollision()
    {
        // Only unstable props break here, with canHitOther false, so their pieces get layer 15 and
        // half force.
        if (HaveDestroyed)
        {
            return;
        }
        if (NotStable())
        {
            DestroyIt(transform.position, false);
        }
        else
        {

        }
        MakeSound(transform.position);
    }
    /// <summary>
    /// 被已经碎裂的岁月石碰撞
    /// </summary>
    public virtual void NotifyBrokenStoneCollision()
    {
        // A broken stone destroys any prop, whatever its stability.
        if (HaveDestroyed)
        {
            return;
        }
        MakeSound(transform.position);
        DestroyIt(transform.position, false);
    }
    #endregion
    #endregion
    #region function_Tools

    #region 碰撞效果
    protected void PlayCollisionEffect(bool canDestroy, Vector3 collisionPos)
    {
        GameObject effect = PrefabManager.Instance.CreateEffect(canDestroy ? 2 : 1);
        effect.transform.position = collisionPos;
    }

    protected virtual bool CanCapture()
    {
        return false;
    }
    // 碰撞闪烁效果-协程
    protected void MakeCollisionColorAnimation()
    {
        StartCoroutine(Utility._MakeCollisionColorAnimation(Mathf.PI * 10, gameObject, Color.white));
    }
    #endregion
    protected void Walk(Vector3 walkVec)
    {
        // Moves in world space and flags the next fixedOnBolck to snap the object to the ground.
        Vector3 targetPos = transform.position + walkVec;
        transform.position = targetPos;
        needFixOnBlock = true;
    }
    protected bool needFixOnBlock = false;
    protected void fixedOnBolck()
    {
        if (!needFixOnBlock)
        {
            return;
        }
        RaycastHit hit;
        Vector3 posTp = transform.position;
        posTp.y += 100;
        // Casts down from 100 units above against layer 9 only; on a hit the object sits at the
        // hit point.
        bool hasHit = Physics.Raycast(new Ray(posTp, -Vector3.up), out hit, Mathf.Infinity, 1 << 9);
        if (hasHit)
        {
            transform.position = hit.point;
        }
        // The flag is cleared even on a miss, so nothing retries until the next Walk.
        needFixOnBlock = false;
    }
    protected Vector3 normalVectorToStone;
    protected void updateNormalVectorToStone()
    {
        // Falls back to -forward while the stone is dead.
        if (GameManager.Instance.CurrentStone.IsDead())
        {
            normalVectorToStone = -Vector3.forward;
            return;
        }
        normalVectorToStone = GameManager.Instance.CurrentStone.Position - transform.position;
        // The z component is forced non-positive before normalizing: stone (0,0,10) minus prop at
        // the origin gives (0,0,10), which becomes (0,0,-1).
        if (normalVectorToStone.z > 0)
        {
            normalVectorToStone.z *= -1;
        }
        normalVectorToStone.Normalize();
    }
    //没被销毁的情况下如果落后岁月石太远即消失，保证一张图中道具量的上限
    private void CheckCanDestroy()
    {
        Stone currentStone = GameManager.Instance.CurrentStone;
        if (currentStone!=null)
        {
            // Anything more than 5 units behind the stone in z is deactivated; stone z 20 and prop
            // z 14 differ by 6.
            if (currentStone.Position.z - transform.position.z > 5)
            {
                gameObject.SetActive(false);
            }
        }
        
    }
    #endregion
}
