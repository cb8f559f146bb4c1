/*
 * Runs the player stone's physics and visuals. Each FixedUpdate applies steering, turn-obstacle
 * push-off, downward forces and forward roll, and skips all of this while the body is kinematic.
 * It then clears the per-step contact flags, which collision callbacks raise again during the next
 * physics step. isJumping is set by Jump or by the Invincible status and is cleared only after
 * enough contact time has built up. The TheStoneStatus setter handles death, while other methods
 * swap the visible mesh for invincible, dying or broken copies and run emission colour coroutines
 * guarded by isAnimColor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stone : MonoBehaviour {
	public const int StoneRenderQueue = 3000;
	private const float JumpInterval = 0.3f;//连续跳跃间隔时间
    private const float NotjumpMinAccTime = 0.15f;//无法跳跃的累计接触时间
    public int Index;
    public GameObject DyingStonePrefab;
    public GameObject BrokenStonePrefab;
    public GameObject LogoGo;
    public GameObject EnglishLogoGo;

    public const float InvincibleAnimTime = 1;//钻石碰撞动画时间
    private GameObject InvicibleStone;//画初始无敌动画的钻石
    private GameObject AnimInvicibleStone;//无敌动画时候的钻石，也包含初始无敌状态
    private Animator invicibleAnimator;

    private float NormalStoneScale = 1.0f;

    private Color emissionColor;

    private int status = 0;
    private bool isJumping = false;//可能在场景内飞行
    private float ContactAccTime = 0;//和平面接触的累计时间
    /// <summary>
    /// True unless a layer 9 contact arrived since the last LateFixedUpdate. While true, Steer and
    /// KeepRoll use world axes instead of the surface normal.
    /// </summary>
    private bool NotTouchBlock = true;
    private bool NotTouchAnything = true;
    private bool TurnObstacle = false;//转向障碍（边角上的障碍）
    private Vector3 BlockContactNormal;//最近一个场景块接触的法线
    private StoneStatus stoneStatus = StoneStatus.Normal;
    private GameObject dyingStone;//显示快速损失待机状态的钻石，用来隐藏钻石的
    private GameObject brokenStone;
    /// <summary>
    /// Indexed in parallel with TurnObstacleForcePosition. Both lists are rebuilt on each obstacle
    /// contact.
    /// </summary>
    private List<Vector3> TurnObstacleForceDir = new List<Vector3>();//转向障碍碰撞方向
    private List<Vector3> TurnObstacleForcePosition = new List<Vector3>();//转向障碍碰撞位置
    /// <summary>
    /// Starting at -1 means the first jump can never fall inside JumpInterval.
    /// </summary>
    private float LastJumpTime = -1;//上一次跳跃的时间

    /// <summary>
    /// Keeps to one emission coroutine at a time. OnEnable, Reset and DyingToNormal clear it.
    /// </summary>
    private bool isAnimColor = false;
	private bool isRushing = false;//进入驾驶舱冲刺
    private bool isSlowDown = false;//转弯减速
    private void Start()
    {
        NewInvincibleStone();                                                                                                                                      
    }

    public float GetNormalStoneScale() { return NormalStoneScale; }

    // Use this for initialization
    void Awake()
    {
        // Caches the authored emission colour and scale so that Reset and the colour coroutines
        // can restore them.
        rigidbody.maxAngularVelocity = GameManager.Instance.StoneMaxAngleVelocity;
        emissionColor = renderer.material.GetColor("_Emission");
        NormalStoneScale = transform.localScale.x;
    }

    void OnEnable()
    {
        // Coroutines stop when the object is disabled. Without this reset, an interrupted colour
        // animation would leave its colour and isAnimColor behind.
        renderer.material.SetColor("_Emission", emissionColor);
        isAnimColor = false;
    }

    /// <summary>
    /// Creates both invincible visuals once, unparented and hidden. They get parented to the stone
    /// only while shown, and their renderers use StoneRenderQueue (3000), the same queue as the
    /// dying copy.
    /// </summary>
    void NewInvincibleStone()
    {
        InvicibleStone = (GameObject)Instantiate(PrefabManager.Instance.InvincibleStonePrefab);
        InvicibleStone.transform.localScale = Vector3.one;
        InvicibleStone.SetActive(false);
        Renderer[] renders = InvicibleStone.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer ren in renders)
        {
            ren.material.renderQueue = StoneRenderQueue;
        }

        AnimInvicibleStone = (GameObject)Instantiate(PrefabManager.Instance.AnimInvincibleStonePrefab);
        AnimInvicibleStone.transform.localScale = Vector3.one;
        AnimInvicibleStone.SetActive(false);

        renders = AnimInvicibleStone.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer ren in renders)
        {
            ren.material.renderQueue = StoneRenderQueue;
        }

        invicibleAnimator = AnimInvicibleStone.GetComponent<Animator>();

    }


    void FixedUpdate()
    {
        // A kinematic body, set by EnableRoll(false), gets no forces this step.
        if (rigidbody.isKinematic)
        {
            return;
        }

        if (GameManager.Instance.CanControl)
        {
            float speed = ControllerManager.Instance.GetSteerSpeed();

            Steer(speed);

            // Push-off applies only while steering input is below half the configured steer speed
            // and the stone is slower than SkipSpeed. With a steer speed of 10, for example, input
            // must be under 5.
            if (Mathf.Abs(speed) < DataCenter.Instance.GetSteerSpeed() * 0.5f && TurnObstacle)
            {
                if (rigidbody.velocity.sqrMagnitude < GameManager.Instance.SkipSpeed * GameManager.Instance.SkipSpeed)
                {
                    for (int i = 0; i < TurnObstacleForceDir.Count; ++i)
                    {
                        rigidbody.AddForceAtPosition(TurnObstacleForceDir[i] * GameManager.Instance.SkipForce, TurnObstacleForcePosition[i]);
                    }
                }
            }
        }

        // The extra stick force is left out while jumping or rushing. The constant force below
        // always applies, and Jump accounts for it in its launch speed.
        if (!isJumping && !IsRushing)
        {
            rigidbody.AddForce(-Vector3.up * GameManager.Instance.StickForce);
        }

        rigidbody.AddForce(-Vector3.up * GameManager.Instance.StoneConstForce);

        ControllerManager.Instance.Update();

        KeepRoll();
        // Must run last, because it clears the contact flags; the next step then sees only
        // contacts reported after this one.
        LateFixedUpdate();
    }


    /// <summary>
    /// Pushes the stone forward along the surface. Crossing the normal with forward and back again
    /// projects forward onto the surface, so a flat normal (0,1,0) gives (0,0,1). The force is
    /// applied one radius along the normal from the centre, which also adds rolling torque.
    /// </summary>
    void KeepRoll()
    {
        if (IsDead() || isJumping) return;

        Vector3 normal = BlockContactNormal;
        Vector3 fr = Vector3.Cross(normal, Vector3.forward);
        Vector3 dstForward = Vector3.Cross(fr, normal);
        dstForward.Normalize();

        if (NotTouchBlock)
        {
            dstForward = Vector3.forward;
        }

        float curSpeed = Mathf.Abs(Vector3.Dot(rigidbody.velocity, dstForward));
        Vector3 addForce = GameManager.Instance.ForwardForce * dstForward;

        // When slowing for a turn above speed 5 and not invincible, the forward force is reversed.
        // Otherwise force is added only below the maximum speed, and nothing is added in between.
        if (IsSlowDown && curSpeed > 5 && TheStoneStatus != StoneStatus.Invincible)
        {
            rigidbody.AddForceAtPosition(-addForce, transform.position);
        }
        else if (curSpeed * curSpeed < GetMaxSpeedSqr())
        {
            rigidbody.AddForceAtPosition(addForce, transform.position + GetRadius() * normal);
        }
    }

    //根据碰撞平面方向调整钻石速度，让钻石保持贴着平面运动
    //解决的问题：刚跳跳下来的钻石经常会飘起来高个一个微米再下落。而我们的设计是跳下来就直接贴着平面直行
    void StickOnBlock()
    {
        Vector3 velocity = rigidbody.velocity;
        Vector3 normal = BlockContactNormal;
        //求面和速度夹角
        //1.求速度水平方向
        Vector3 horizontal = new Vector3(velocity.x, 0, velocity.z);
        horizontal.Normalize();
        //2.求水平方向碰撞点
        Vector3 horContactPoint = horizontal * GetRadius() + transform.position;
        // The ray starts 100 units above a point one radius ahead in the horizontal travel
        // direction and casts down against layer 9. The normal therefore comes from the surface
        // ahead; without a hit, the last contact normal is kept.
        horContactPoint.y += 100;
        //3.求这点的面法线方向
        RaycastHit hit;
        bool hitted = Physics.Raycast(new Ray(horContactPoint, -Vector3.up), out hit, float.PositiveInfinity, 1 << 9);
        if (hitted)
        {
            normal = hit.normal;
        }
        // Projects the velocity onto that surface's plane, keeping its magnitude.
        Vector3 right = Vector3.Cross(normal, velocity);
        Vector3 nor_vel = Vector3.Cross(right, normal);
        nor_vel.Normalize();
        float speed = velocity.magnitude;
        Vector3 nor_vec3_vel = nor_vel * speed;

        if (!isJumping)
        {
            velocity.Normalize();
            float cosTmp = Vector3.Dot(nor_vel, velocity);
            // 0.0174532925 converts StickAngle from degrees to radians. Velocity is replaced only
            // when it lies within StickAngle of the surface direction.
            if (cosTmp > Mathf.Cos(GameManager.Instance.StickAngle * 0.0174532925f))
            {
                rigidbody.velocity = nor_vec3_vel;
            }
            else
            {
                Debug.Log("角度:" + Mathf.Acos(cosTmp) * 180 / 3.14f);
            }
        }
    }


    /// <summary>
    /// Squared so KeepRoll can compare it with curSpeed squared. Speed 10 times a block multiplier
    /// of 1.5 gives 225.
    /// </summary>
    float GetMaxSpeedSqr()
    {
        float speed = GameManager.Instance.GetSpeed();
        float blockMul = Scene.Instance.CurrentBlockSpeed;
        speed *= blockMul;
        return speed * speed;
    }

    void stopXVelocity()
    {
        Vector3 angularVelocity = rigidbody.angularVelocity;
        angularVelocity.z = 0;
        rigidbody.angularVelocity = angularVelocity;

        Vector3 velocity = rigidbody.velocity;
        velocity.x = 0;
        rigidbody.velocity = velocity;
    }

    /// <summary>
    /// Pushes sideways toward the signed target speed along the surface-projected x axis. Zero
    /// input targets 0 along +x, which brakes any sideways motion. With input -4 and the stone
    /// moving left at 2, 4 &gt; 2, so force is added toward -x.
    /// </summary>
    public void Steer(float dstSpeed)
    {
        float forceDirection = Mathf.Sign(dstSpeed);
        float dstSpeedAbs = dstSpeed * forceDirection;
        if (dstSpeedAbs < 0.00001f)
        {
            forceDirection = 1;
        }

        Vector3 normal = BlockContactNormal;//表面法线

        Vector3 fr = Vector3.Cross(normal, new Vector3(forceDirection, 0, 0));
        Vector3 dstForward = Vector3.Cross(fr, normal);
        if (NotTouchBlock)
        {
            dstForward = new Vector3(forceDirection, 0, 0);
        }
        dstForward.Normalize();

        float curSpeed = Vector3.Dot(rigidbody.velocity, dstForward);

        Vector3 steerForce = GameManager.Instance.SteerForce * dstForward;
        if (dstSpeedAbs > curSpeed)
        {
            rigidbody.AddForce(steerForce);
        }
        else
        {
            rigidbody.AddForce(-steerForce);
        }

    }


    public void SetIsJumping()
    {
        isJumping = true;
    }

    /// <summary>
    /// Ignored when dead, already jumping, without control, or within JumpInterval of the last jump
    /// in real time. Launch speed is v = sqrt(-2·a·h), where a is gravity plus the constant force
    /// per unit mass. The impulse mass·(v − vy) then leaves the vertical speed at exactly v. With
    /// gravity -9.81, no constant force and height 2, v ≈ 6.26.
    /// </summary>
    public void Jump()
    {
        if (IsDead())
        {
            return;
        }

        if (isJumping)
        {
            return;
        }
        if (!GameManager.Instance.CanControl) return;

        float time = Time.realtimeSinceStartup;
        if (time - LastJumpTime < JumpInterval)
        {
            Debug.Log("忽略连续跳跃");
            return;
        }


        Vector3 velocity = rigidbody.velocity;
        float runSpeedCap = GameManager.Instance.GetRunMultiSpped();
        // Caps forward speed at the run speed before launching.
        if (velocity.z > runSpeedCap)
        {
            velocity.z = runSpeedCap;
            rigidbody.velocity = velocity;
        }


        float jumpInitSpeed = Mathf.Sqrt(-2 * (Physics.gravity.y - GameManager.Instance.StoneConstForce / rigidbody.mass) * DataCenter.Instance.GetJumpHeight());

        float upForce = rigidbody.mass * (jumpInitSpeed - velocity.y);
        rigidbody.AddForce(Vector3.up * upForce, ForceMode.Impulse);
        isJumping = true;
        ContactAccTime = 0;
        LastJumpTime = time;

        MissionManager.Instance.NotifyJump();

        SoundManager.Instance.PlayShortSound(73, gameObject);
    }

    /// <summary>
    /// Landing needs more than 0.15 s of accumulated contact after a jump; eight 0.02 s steps reach
    /// 0.16 and clear isJumping. Only Jump resets ContactAccTime.
    /// </summary>
    void AddContactAccTime(float time)
    {
        if (!isJumping)
        {
            return;
        }

        ContactAccTime += time;
        if (ContactAccTime > NotjumpMinAccTime)
        {
            isJumping = false;
        }
    }

    /// <summary>
    /// Refreshes per-step contact state. Layer 9 adds landing time and stores the first contact
    /// normal. Layer 10 obstacles without a dynamic rigidbody rebuild the push-off lists. Layer 12
    /// adds an upward force.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.layer == 9)
        {
            AddContactAccTime(Time.deltaTime);
            NotTouchBlock = false;
            BlockContactNormal = collision.contacts[0].normal;
        }

        //转向障碍物
        if (collision.gameObject.layer == 10)
        {
            if (collision.rigidbody == null || collision.rigidbody.isKinematic)
            {
                TurnObstacleForceDir.Clear();
                TurnObstacleForcePosition.Clear();
                float ballRadius = GetRadius();
                foreach (ContactPoint cp in collision.contacts)
                {
                    TurnObstacle = true;
                    float innerMul = Vector3.Dot(-cp.normal, Vector3.forward);
                    // Projects forward onto the obstacle plane. Against normal (-1,0,0), forward
                    // (0,0,1) stays unchanged, but against (0,0,-1) it collapses to zero. That is
                    // why a near head-on hit (innerMul above 0.99) uses world right instead.
                    Vector3 dstDir = Vector3.forward + innerMul * cp.normal;
                    if (innerMul > 0.99f)
                    {
                        dstDir = Vector3.right;
                    }
                    dstDir.Normalize();
                    dstDir -= cp.normal;
                    TurnObstacleForceDir.Add(dstDir);
                    // The push is applied one radius along the contact normal from the centre.
                    TurnObstacleForcePosition.Add(transform.position + cp.normal * ballRadius);
                }
            }
        }
        if (collision.gameObject.layer == 12)
        {
            rigidbody.AddForce(GameManager.Instance.ObstacleYForce * Vector3.up);
        }

        NotTouchAnything = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // A contact made while falling counts toward landing time.
        if (rigidbody.velocity.y < 0)
        {
            AddContactAccTime(Time.deltaTime);
        }
        if (collision.gameObject.layer == 9)
        {
            NotTouchBlock = false;
            BlockContactNormal = collision.contacts[0].normal;
            // A pending NeedShake is consumed once: it triggers a camera shake and an effect at
            // the contact point.
            if (Scene.Instance.NeedShake)
            {
                Scene.Instance.NeedShake = false;
                SceneCamera.Instance.ShakeAWhile();
                GameObject obj = PrefabManager.Instance.CreateEffect(3);
                obj.transform.position = collision.contacts[0].point;
            }
        }

        NotTouchAnything = false;
    }

    void OnCollisionExit(Collision collision)
    {
        // Leaving a block while rolling re-projects the velocity onto the surface ahead. This is
        // skipped while jumping or rushing so those motions are not flattened.
        if (collision.gameObject.layer == 9 && !isJumping && !IsRushing)
        {
            StickOnBlock();
        }
    }

    void LateFixedUpdate()
    {
        NotTouchBlock = true;
        NotTouchAnything = true;
        TurnObstacle = false;
    }


    public float GetRadius()
    {
        // Requires a SphereCollider and uses only the x scale, so radius 0.5 at scale 2 gives 1.
        return (collider as SphereCollider).radius * transform.localScale.x;
    }

    public void EnableRoll(bool enable)
    {
        // Turning rolling off makes the body kinematic, which FixedUpdate treats as skip-all. Both
        // directions clear slowdown and rushing.
        rigidbody.isKinematic = !enable;
        rigidbody.useGravity = enable;
        IsSlowDown = false;
        isRushing = false;
    }

    public StoneStatus TheStoneStatus
    {
        get { return stoneStatus; }
        set
        {
            // Setting the current value again does nothing. HopelessDead ends the dying UI first.
            // Either dead state swaps in the dying copy and tells GameManager whether the death is
            // hopeless. Invincible marks the stone as jumping, which turns off stick force,
            // KeepRoll and Jump until contact time clears the flag.
            if (stoneStatus == value)
            {
                return;
            }
            if (value == StoneStatus.HopelessDead)
            {
                UIManager.Instance.gameUI.EndDying();
            }
            stoneStatus = value;
            if (IsDead())
            {
                NormalToDyingStone();
                GameManager.Instance.OnDead(stoneStatus == StoneStatus.HopelessDead);
            }
            if (stoneStatus == StoneStatus.Invincible)
            {
                isJumping = true;
            }
        }
    }

    public void Reset()
    {
        // Stops every coroutine, including colour animations and the invincible delay, before
        // restoring scale, status, visuals, shadow and emission.
        StopAllCoroutines();
        renderer.enabled = true;

        transform.localScale = new Vector3(NormalStoneScale, NormalStoneScale, NormalStoneScale);

        TheStoneStatus = StoneStatus.Normal;
        AnimInvicibleStone.transform.parent = null;
        AnimInvicibleStone.gameObject.SetActive(false);
        InvicibleStone.transform.parent = null;
        InvicibleStone.gameObject.SetActive(false);
        Destroy(dyingStone);
        Destroy(brokenStone);
        PrefabManager.Instance.HideStoneTailEffect();
        isAnimColor = false;
        ShadowProjector.Instance.NotifyChangeStone(this);
        renderer.material.SetColor("_Emission", emissionColor);
    }

    //无敌状态钻石动画
    public void ToInvincible()
    {
        renderer.enabled = false;
        AnimInvicibleStone.transform.parent = transform;
        AnimInvicibleStone.transform.localPosition = Vector3.zero;
        AnimInvicibleStone.transform.localScale = Vector3.one;
        AnimInvicibleStone.SetActive(true);
        invicibleAnimator.speed = 0.5f;
        invicibleAnimator.CrossFade("Invincible", 0, -1, 0);
        //无敌状态等一会才出来，动画播完再出钻石
        StartCoroutine("DelyToNoAnimIncinbleStone");
    }

    IEnumerator DelyToNoAnimIncinbleStone()
    {
        yield return new WaitForSeconds(InvincibleAnimTime);
        AnimInvicibleStone.transform.parent = null;
        AnimInvicibleStone.gameObject.SetActive(false);
        InvicibleStone.transform.parent = transform;

        InvicibleStone.transform.localPosition = Vector3.zero;
        InvicibleStone.transform.localScale = Vector3.one;
        InvicibleStone.SetActive(true);
        ShadowProjector.Instance.NotifyChangeStone(this);
    }

    /// <summary>
    /// Plays the same clip backwards at speed -0.5 from its end. The normal renderer stays hidden
    /// until InvincibleToNormal or Reset.
    /// </summary>
    public void PlayInvincibleToNormalAnimation()
    {
        InvicibleStone.transform.parent = null;
        InvicibleStone.gameObject.SetActive(false);
        AnimInvicibleStone.transform.parent = transform;
        AnimInvicibleStone.transform.localPosition = Vector3.zero;
        AnimInvicibleStone.transform.localScale = Vector3.one;
        AnimInvicibleStone.SetActive(true);
        invicibleAnimator.speed = -0.5f;
        invicibleAnimator.CrossFade("Invincible", 0, -1, 1.0f);
    }

    public void InvincibleToNormal()
    {
        renderer.enabled = true;
        StopCoroutine("DelyToNoAnimIncinbleStone");
        transform.localScale = NormalStoneScale * Vector3.one;
        AnimInvicibleStone.transform.parent = null;
        AnimInvicibleStone.gameObject.SetActive(false);
        InvicibleStone.transform.parent = null;
        InvicibleStone.gameObject.SetActive(false);
        ShadowProjector.Instance.NotifyChangeStone(this);
    }

    /// <summary>
    /// Hides the normal mesh behind a dying copy parented at the stone's origin, so the copy
    /// follows it.
    /// </summary>
    void NormalToDyingStone()
    {
        renderer.enabled = false;
        dyingStone = Instantiate(DyingStonePrefab) as GameObject;
        dyingStone.transform.parent = transform;
        dyingStone.transform.localPosition = Vector3.zero;
        dyingStone.transform.localScale = Vector3.one;
        dyingStone.renderer.material.renderQueue = StoneRenderQueue;

        PrefabManager.Instance.HideStoneTailEffect();
        SoundManager.Instance.PlayDyingMusic(true);
    }
    public void DyingToNormal()
    {
        renderer.enabled = true;
        Destroy(dyingStone);
        Destroy(brokenStone);
        PrefabManager.Instance.ShowStoneTailEffect(true);
        SoundManager.Instance.PlayDyingMusic(false);

        isAnimColor = false;
    }
    /// <summary>
    /// Freezes the stone and puts the broken prefab at its position. Each piece gets an explosion
    /// force of 300 within radius 30.
    /// </summary>
    public void Broken()
    {
        renderer.enabled = false;
        Destroy(dyingStone);
        EnableRoll(false);
        brokenStone = Instantiate(BrokenStonePrefab) as GameObject;
        brokenStone.transform.position = transform.position;
        ShadowProjector.Instance.ShowShadow(false);
        SoundManager.Instance.PlayShortSound(74, gameObject);
        PrefabManager.Instance.CreateEffect(9).transform.position = Position;
        Rigidbody[] rigids = brokenStone.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rigid in rigids)
        {
            rigid.AddExplosionForce(300.0f, transform.position, 30.0f);
        }
        PrefabManager.Instance.HideStoneTailEffect();
    }

    public bool IsDead()
    {
        return stoneStatus == StoneStatus.Dead || stoneStatus == StoneStatus.HopelessDead;
    }

    public void Keep()
    {
        gameObject.GetComponent<DontGoThroughThings>().Keep();
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public void ShowProtectAnimColor()
    {
        if (isAnimColor)
        {
            return;
        }
        // Skipped while any colour animation is running.
        StartCoroutine(AnimateColor(GameManager.Instance.ProtectedTime));

    }

    /// <summary>
    /// Flashes the emission between black and half white. cos(t·30)·0.5+0.5 sweeps from 0 to 1,
    /// giving about 4.8 flashes per second of real time, while the duration counts scaled
    /// deltaTime.
    /// </summary>
    IEnumerator AnimateColor(float animTime)
    {
        float time = 0;
        isAnimColor = true;
        while (time < animTime)
        {
            float mul = Mathf.Cos(Time.realtimeSinceStartup * 30) * 0.5f + 0.5f;
            Color c = 0.5f * mul * Color.white;
            renderer.material.SetColor("_Emission", c);
            time += Time.deltaTime;
            yield return null;
        }
        renderer.material.SetColor("_Emission", emissionColor);
        isAnimColor = false;
    }

    public void PlayCollisionColorAnimation(Color targetColor, float time)
    {
        if (isAnimColor) return;
        StartCoroutine(_PlayCollisionColorAnimation(targetColor, time));
    }

    IEnumerator _PlayCollisionColorAnimation(Color targetColor, float time)
    {
        isAnimColor = true;
        // Passes 2π divided by time, for example about 6.28 for a 1 s animation.
        yield return StartCoroutine(Utility._MakeCollisionColorAnimation(Mathf.PI * 2 / time, gameObject, targetColor));
        isAnimColor = false;
        renderer.material.SetColor("_Emission", emissionColor);
    }

    IEnumerator ShowDeadColorAnim()
    {
        // Asks for a red flash every frame while Dead. Requests are ignored while one is running,
        // so the flashes chain back to back.
        while (TheStoneStatus == StoneStatus.Dead)
        {
            PlayCollisionColorAnimation(new Color(0.4f, 0, 0), 1.0f);
            yield return null;
        }
    }

    //驾驶舱刚体状态
    public bool IsRushing
    {
        get { return isRushing; }
        set { isRushing = value; }
    }

    public bool IsSlowDown
    {
        get { return isSlowDown; }
        set { isSlowDown = value; }
    }

    //显示中文或英文导流logo
    public void ShowLogo(bool show)
    {
        // Does nothing when LogoGo is unassigned. Both logos are hidden first, so at most one is
        // ever shown.
        if (LogoGo != null)
        {
            LogoGo.SetActive(false);
            EnglishLogoGo.SetActive(false);
            if (show)
            {
                if (Utility.IsChineseLanguage())
                {
                    LogoGo.SetActive(true);
                }
                else
                {
                    EnglishLogoGo.SetActive(true);
                }
            }
            ShadowProjector.Instance.NotifyChangeStone(this);
        }
    }
}
