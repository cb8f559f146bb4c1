/*
 * Rolling mine that stays kinematic until the current stone comes within DistanceAttack, then
 * wakes: a constant downward force acts every frame, and once it has touched a block it is driven
 * along the block surface toward the stone. Collision callbacks keep BlockContactNormal and
 * NotTouchBlock current, Update re-arms NotTouchBlock each frame, and a repeating invoke re-aims
 * currentMoveDir. A normal stone touching it dies; an invincible stone or broken stone scores it,
 * and DestroySelf hands it back to the PropManager pool.
 */
using UnityEngine;

public class Mine : BaseObject
{
    public const int MinePropIndex = 1;
    /// <summary>
    /// Set true at the end of every awake Update and back to false by any block collision callback,
    /// so when RunToStone runs it is true only if no block contact was reported since the previous
    /// frame.
    /// </summary>
    bool NotTouchBlock = false;
    public float MineSpeed = 4.5f;
    public float MaxSpeed = 8.0f;
    /// <summary>
    /// Chosen in init between MineSpeed and MaxSpeed by difficulty; e.g. factor 0.5 gives 4.5 + 0.5
    /// × 3.5 = 6.25. RunToStone stops pushing once the speed along the surface reaches it.
    /// </summary>
    private float currentSpeed;
    public float DistanceAttack = 60f;
    float currentMoveDirUpdateInterval = 0;

    Vector3 currentMoveDir = -Vector3.forward;
    public float MoveDirUpdateInterval = 0.3f;
    public float MoveDirUpdateIntervalMin = 0.05f;


    private const float MineSteerForce = 10000f;
    private const float MineFowardForce = 30000f;
    private const float MineStickForce = 10000f;


    private bool isAwake = false;
    // Use this for initialization
    void Start()
    {

    }

    public override void init()
    {
        base.init();
        isAwake = false;
        EverTouchBlock = false;
        rigidbody.isKinematic = true;
        rigidbody.maxAngularVelocity = GameManager.Instance.StoneMaxAngleVelocity;
        currentSpeed = Mathf.Lerp(MineSpeed, MaxSpeed, GameManager.Instance.GetCurrentDifficultyFactor());
        currentMoveDirUpdateInterval = Mathf.Lerp(MoveDirUpdateInterval, MoveDirUpdateIntervalMin, GameManager.Instance.GetCurrentDifficultyFactor());
    }

    /// <summary>
    /// Set only in OnCollisionEnter with a block; until then RunToStone does nothing, so a mine in
    /// the air just falls.
    /// </summary>
    bool EverTouchBlock = false;


    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.IsPause())
        {
            return;
        }

        Stone stone = GameManager.Instance.CurrentStone;
        if (!isAwake)
        {
            if ((stone.transform.position - transform.position).sqrMagnitude < DistanceAttack * DistanceAttack)
            {
                isAwake = true;
                rigidbody.isKinematic = false;

                //延时启动炸弹
                Invoke("DUDMine", Random.Range(0.5f, 2f));
                // Re-aims at once, then every currentMoveDirUpdateInterval seconds, until
                // PropManager.DestroyProp cancels the invokes.
                InvokeRepeating("UpdateCurrentMoveDir", 0, currentMoveDirUpdateInterval);
            }
        }
        if (isAwake)
        {
            rigidbody.AddForce(-Vector3.up * MineSteerForce);
            RunToStone();
            // Must come after RunToStone so this frame's contact state is used first; the next
            // block callback clears it again.
            LateFixedUpdate();
        }
    }

    void LateFixedUpdate()
    {
        NotTouchBlock = true;
    }
    void RunToStone()
    {
        if (!EverTouchBlock)
        {
            return;
        }
        Stone stone = GameManager.Instance.CurrentStone;
        if (stone.IsDead())
        {
            return;
        }
        Vector3 forward = currentMoveDir;
        Vector3 normalVector = BlockContactNormal;
        if (NotTouchBlock)
        {
            normalVector = Vector3.up;
        }
        // Crossing the normal with the direction and then crossing the result with the normal
        // leaves the part of the direction lying in the surface plane. With normal up and
        // direction (1,0,-1): first cross (-1,0,-1), second (1,0,-1), normalized to
        // (0.707,0,-0.707).
        Vector3 cross2 = Vector3.Cross(normalVector, forward);
        Vector3 tangentVector = Vector3.Cross(cross2, normalVector);
        tangentVector.Normalize();

        float velocityMagnitude = Vector3.Dot(rigidbody.velocity, tangentVector);
        Vector3 verticalBlockVeloctyVector = rigidbody.velocity - velocityMagnitude * tangentVector;
        if (verticalBlockVeloctyVector.sqrMagnitude > 0.001f)
        {
            verticalBlockVeloctyVector.Normalize();
            rigidbody.AddForce(-verticalBlockVeloctyVector * MineStickForce);
        }
        Vector3 forwardForce = MineFowardForce * tangentVector;
        // Drives only while slower than currentSpeed, which caps speed without braking. The force
        // acts at the top of the sphere, so it also creates torque and rolls the mine.
        if (velocityMagnitude < currentSpeed)
        {
            rigidbody.AddForceAtPosition(forwardForce, transform.position + Vector3.up * GetRadius());
        }
    }


    void UpdateCurrentMoveDir()
    {
        // x is +1 when the stone lies to the right and -1 otherwise, including equal x; with z
        // fixed at -1 the aim is always diagonal along -z.
        currentMoveDir.x = GameManager.Instance.CurrentStone.Position.x > transform.position.x ? 1 : -1;
        currentMoveDir.y = 0;
        currentMoveDir.z = -1f;
    }

    /// <summary>
    /// Normal stone: marks it dead and removes the mine without scoring. Invincible: scores first,
    /// then removes. Any other status leaves both untouched.
    /// </summary>
    public override void NotifyStoneCollision(Vector3 collisionPosition)
    {
        Stone stone = GameManager.Instance.CurrentStone;
        if (stone.TheStoneStatus == StoneStatus.Normal)
        {

            GameManager.Instance.CurrentStone.TheStoneStatus = StoneStatus.Dead;
            DestroySelf();
        }
        else if (stone.TheStoneStatus == StoneStatus.Invincible)
        {
            DestroyIt(collisionPosition, false);
            DestroySelf();
        }
        else
        {
            //保护态
        }
    }

    public override void NotifyBrokenStoneCollision()
    {
        DestroyIt(transform.position, false);
        DestroySelf();
    }

    Vector3 BlockContactNormal = Vector3.zero;


    void OnCollisionStay(Collision collision)
    {

        if (collision.gameObject.layer == 9) //Block
        {
            BlockContactNormal = collision.contacts[0].normal;
            NotTouchBlock = false;
        }
        else if (collision.gameObject.layer == 0) //Prop
        {

        }
        else if (collision.gameObject.layer == 13) //Stone
        {
            NotifyStoneCollision(collision.contacts[0].point);
        }
        else if (collision.gameObject.layer == 16) //Boken Stone
        {
            NotifyBrokenStoneCollision();
        }
    }

    /// <summary>
    /// Unlike OnCollisionStay, a block contact here also sets EverTouchBlock, and a normal stone
    /// gets the thorn push along the contact normal before NotifyStoneCollision marks it dead.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 9) //Block
        {
            BlockContactNormal = collision.contacts[0].normal;
            NotTouchBlock = false;
            EverTouchBlock = true;
        }
        else if (collision.gameObject.layer == 13) //Stone
        {
            Stone stone = GameManager.Instance.CurrentStone;
            if (stone.TheStoneStatus == StoneStatus.Normal)
            {
                Thorn.AddDeadForce(-collision.contacts[0].normal);
            }
            NotifyStoneCollision(collision.contacts[0].point);
        }
    }

    void OnCollisionExit(Collision collision)
    {

        if (collision.gameObject.layer == 9) //Block
        {
            StickOnBlock();
        }
    }

    /// <summary>
    /// Projects the velocity onto the plane of the last block normal and, if the velocity already
    /// lies within StickAngle degrees of that direction, replaces it with the projection at full
    /// speed. E.g. StickAngle 30 gives cos 0.866: a dot of 0.9 snaps, 0.8 keeps the velocity.
    /// </summary>
    void StickOnBlock()
    {
        Vector3 velocity = rigidbody.velocity;
        Vector3 normalVector = BlockContactNormal;

        Vector3 forward = new Vector3(velocity.x, 0f, velocity.z);
        forward.Normalize();

        Vector3 forwardPoint = forward * GetRadius() + transform.position;
        forwardPoint.y += 100;
        RaycastHit hitForward;

        Vector3 cross = Vector3.Cross(normalVector, velocity);
        Vector3 tangentVector = Vector3.Cross(cross, normalVector);
        tangentVector.Normalize();
        float velocityMagnitude = velocity.magnitude;
        Vector3 tangentVelocity = tangentVector * velocityMagnitude;

        Vector3 trueVelocity = rigidbody.velocity;
        trueVelocity.Normalize();
        float dot = Vector3.Dot(tangentVector, trueVelocity);
        if (dot > Mathf.Cos((Mathf.PI * GameManager.Instance.StickAngle) / 180))
        {
            rigidbody.velocity = tangentVelocity;
        }
    }

    float GetRadius()
    {
        return (collider as SphereCollider).radius * transform.localScale.x;
    }

    /// <summary>
    /// The HaveDestroyed guard keeps repeated contacts from scoring twice. The shown score is base
    /// × multiplier, e.g. 10 × 3 = 30; both values go to the popup.
    /// </summary>
    protected override void DestroyIt(Vector3 position, bool canHitOther)
    {
        if (HaveDestroyed)
        {
            return;
        }

        int score = GetPropScore();


        int scoreToShow = score * GameManager.Instance.GetCurrentMultipler();


        GameManager.Instance.AddScore(scoreToShow, true);

        UIManager.Instance.gameUI.ShowScore(position, scoreToShow, score);

        MissionManager.Instance.AddMissionDestroyNumber(prop);
        HaveDestroyed = true;


        OnObjectDestroy();
    }


    void DestroySelf()
    {
        var entry = PrefabManager.Instance.CreateEffect(12);
        entry.transform.position = transform.position;
        MakeSound(transform.position);
        PropManager.Instance.DestroyProp(this);
    }

    protected override int GetLayer()
    {
        return 11;
    }

    protected override void FadeIn()
    {
    }

    void DUDMine()
    {
        if (Utility.Probability(BuffManager.Instance.GetDUDMines()))
        {
            DestroySelf();
        }
    }

    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }
}
