/*
 * Drives a small creature that wanders in short random steps and flees once the stone gets close.
 * The base class enables the animator when the stone is within the scene's animation distance, and
 * that flag gates every move in Update. UpdateEscape runs a Walk → Turn → Run state machine. Each
 * Walk call flags a ground snap that the repeating fixedOnBolck then performs. When the creature
 * breaks, animation and snapping stop and the status leaves every case that moves it.
 */
using UnityEngine;

public class AnimateObject : BaseObject
{
    #region 运动控制
    /// <summary>
    /// Drives the switch in UpdateEscape. LostController, set on breaking, matches no case, so the
    /// creature stops moving.
    /// </summary>
    private HumanStatus status = HumanStatus.Walk;
    private Vector3 currentWalkDir = Vector3.zero;
    private bool needNewWalk = true;
    private const float EscapeDistance = 10;
    /// <summary>
    /// Squared so it compares directly with GetDistanceToStoneSqr: 10 becomes 100, so fleeing
    /// starts inside 10 units.
    /// </summary>
    private const float EscapeDistanceSqr = EscapeDistance * EscapeDistance;
    /// <summary>
    /// Degrees per second passed to transform.Rotate while turning.
    /// </summary>
    private const float TurningSpeed = 400;
    private const float EscapeSpeed = 6;
    private const float WalkSpeed = 0.6f;
    /// <summary>
    /// Sign of forward.x when turning began (+1 or -1). The turn continues until the current sign
    /// differs from it.
    /// </summary>
    private int StartTurningDir;
    /// <summary>
    /// Length in seconds of the current wander step; time counts up toward it.
    /// </summary>
    private float nextWalkTime;
    private float time;
    #endregion
    #region function
    // Use this for initialization
    void Start()
    {

    }
    public override void init()
    {
        // Resets all motion state so a reused creature starts wandering again. The animator stays
        // off until the base class's distance poll switches it on.
        base.init();
        animator.enabled = false;
        animator.speed = 0.2f;
        status = HumanStatus.Walk;
        StartTurningDir = 0;
        currentWalkDir = Vector3.zero;
        needNewWalk = true;
        nextWalkTime = 0;
        time = 0;
    }
    protected override void OnObjectShow()
    {
        // The ground snap starts within a second and repeats every 0.3 s.
        InvokeRepeating("fixedOnBolck", Random.Range(0f, 1f), 0.3f);
        base.OnObjectShow();
    }
    // Update is called once per frame
    void Update()
    {
        // The check on animator.enabled acts as the "stone is near" gate, because the base class
        // enables the animator only within PropAnimDistance.
        if (isShow)
        {
            if (HaveDestroyed)
            {
                return;
            }
            if (animator.enabled)
            {
                UpdateEscape();
            }
        }
    }
    #region 小动物运动相关
    void UpdateEscape()
    {
        if (HaveDestroyed)
        {
            return;
        }
        switch (status)
        {
            case HumanStatus.Walk:
                {
                    // Squared distance; beyond the LOD range the creature stands still in every
                    // state except Turn and Run.
                    float distance = GetDistanceToStoneSqr();
                    if (distance < GetLodDistanceSqr())
                    {
                        if (distance < EscapeDistanceSqr)
                        {
                            status = HumanStatus.Turn;
                            // A forward.x of exactly 0 counts as +1.
                            StartTurningDir = transform.forward.x >= 0 ? 1 : -1;
                            animator.speed = 1.0f; // 惊吓时动画速度变化
                        }
                        else
                        {
                            if (needNewWalk)
                            {
                                needNewWalk = false;
                                // Float overload, so each step lasts anywhere from 0.5 to 2
                                // seconds.
                                nextWalkTime = Random.Range(0.5f, 2);
                                time = 0;
                                currentWalkDir = Vector3.zero;
                                // Integer Random.Range(-1, 2) yields -1, 0 or 1, so the loop
                                // retries until at least one axis is not 0; the direction ends up
                                // among the eight neighbours, diagonals normalized.
                                while (currentWalkDir.sqrMagnitude < 0.0001f)
                                {
                                    currentWalkDir.x = Random.Range(-1, 2);
                                    currentWalkDir.z = Random.Range(-1, 2);
                                }
                                currentWalkDir.Normalize();
                                // The facing is built from the negated step direction, with x
                                // scaled by the scene's flip factor; the movement itself uses the
                                // unflipped currentWalkDir.
                                Vector3 tempVec = -currentWalkDir;
                                tempVec.x *= Scene.Instance.GetFlipX();
                                transform.localRotation = Quaternion.LookRotation(tempVec);
                            }
                            else
                            {
                                // The creature moves 0.6 units per second in world space; at 60
                                // fps that is about 0.01 per frame.
                                Walk(Time.deltaTime * WalkSpeed * currentWalkDir);
                                time += Time.deltaTime;
                                // Once the step time runs out, the next frame picks a new
                                // direction instead of moving.
                                if (time > nextWalkTime)
                                {
                                    needNewWalk = true;
                                }
                            }
                        }
                    }
                }
                break;
            case HumanStatus.Turn:
                {
                    // Rotating about the up axis in the starting sign's direction eventually flips
                    // forward.x, which ends the turn.
                    int nowDir = transform.forward.x >= 0 ? 1 : -1;
                    if (nowDir == StartTurningDir)
                    {

                        transform.Rotate(Vector3.up * StartTurningDir, TurningSpeed * Time.deltaTime);
                    }
                    else
                    {
                        // Run has no exit in this class; the creature keeps running until it is
                        // broken or deactivated.
                        status = HumanStatus.Run;
                        animator.speed = 1.0f;
                    }
                }
                break;
            case HumanStatus.Run:
                {
                    // The creature moves along world +z at 6 units per second, whatever its
                    // facing.
                    Walk(new Vector3(0, 0, Time.deltaTime * EscapeSpeed));
                }
                break;
        }

    }
    #endregion
    /// <summary>
    /// Stops animation and ground snapping before the base class breaks the creature;
    /// LostController keeps UpdateEscape from moving it.
    /// </summary>
    protected override void AddForceBrokenAndFadeOut(bool canHitOther)
    {
        if (animator != null)
        {
            animator.enabled = false;
        }
        needFixOnBlock = false;
        status = HumanStatus.LostController;

        base.AddForceBrokenAndFadeOut(canHitOther);
    }
    protected override bool NotStable()
    {
        // Returning true makes every stone or destroyed-prop hit break the creature and skips the
        // stone's white flash in NotifyStoneCollision.
        return true;
    }
    protected override void FadeIn()
    {
    }
    #endregion
}
