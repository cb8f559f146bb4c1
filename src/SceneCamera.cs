/*
 * Drives the scene camera through three modes. Timed blends move between the main-menu pose and
 * the pre-game pose, and they also turn the stone's yaw between 0 and 180 degrees. During play the
 * camera chases the stone with a fixed pitch. A shake, either timed or continuous, adds a
 * random-axis wobble on top of that pitch. Scene.Translate calls Update directly so the camera
 * follows a world shift in the same frame. The blend finish handlers pass control to UIManager.
 */
using UnityEngine;
using System.Collections;

public class SceneCamera : MonoBehaviour
{
    public Camera mainCamera;       //需要在检视面板设置
    public static SceneCamera Instance;
    public float GameCameraRotationX;
    public float UICameraRotationX;
    public float UICameraLookAtDown;

    /// <summary>
    /// Chase distance behind the stone along the camera's view direction.
    /// </summary>
    public float DistanceToTarget = 10f;
    /// <summary>
    /// Offset along currentForward, which points world-up for any pitch between -90 and 90 degrees.
    /// </summary>
    public float LookForward = 4f;
    public float PrepareCameraRotationX = 40;
    public float UICameraDistanceToTarget = 7;

    public float CameraChangeTime = 1;

    public float ShakeFreq = 50;
    public float DyingShakeFreq = 30;
    public float shakeTime = 0.2f;
    public float ShakeAngle = 1;
    public float DyingShakeAngle = 0.1f;

    /// <summary>
    /// Base pitch used by UpdateCameraRotation, by the shake, and by StopShake.
    /// </summary>
    float currentGameCameraRotationX;    //穿梭时使用

    /// <summary>
    /// Remains Vector3.zero until UpdateCameraRotation first runs, so before then LookForward has
    /// no effect.
    /// </summary>
    Vector3 currentForward;

    float updateCameraTime = 0;
    bool enableCameraChange = false;
    bool isChangeToGame = false;

    Vector3 startPosition;
    Quaternion startRotation;
    Vector3 endPosition;
    Quaternion endRotation;

    float stoneStartAngle;
    float stoneEndAngle;

    bool enableShake = false;
    float currentShakeFreq;
    float currentShakeAngle;

    bool needNewRoteAxis = true;
    Vector3 roteAxis;
    float thisRoteTime;
    float currentRoteTime;

    void Start() 
    {
        Instance = this;
        SetMainUICamera();
    }

    /// <summary>
    /// The blend runs first. The chase is skipped while a blend is active, so the two never fight
    /// over the position.
    /// </summary>
    public void Update()
	{
        UpdateChangeCamera();
		//chase
        if(!enableCameraChange && GameManager.Instance.InGame)
        {
            UpdateShake();
            Vector3 StonePosition = GameManager.Instance.CurrentStone.Position;
            Vector3 targetToCamera = -transform.forward * DistanceToTarget;
            Vector3 target = StonePosition + targetToCamera + currentForward * LookForward;
            transform.position = target;        
        }
	}
    
    void UpdateCameraRotation()
    {
        transform.eulerAngles = new Vector3(currentGameCameraRotationX ,0,0);
        UpdateFoward();
    }

    void UpdateFoward()
    {
        // For pitch θ the forward vector is (0, -sinθ, cosθ), and its cross with right is (0,
        // cosθ, 0); normalized, that is world up.
        currentForward = Vector3.Cross(transform.forward, Vector3.right);
        currentForward.Normalize();
    }

    /// <summary>
    /// 渐渐变回来游戏重开始的预备位置
    /// </summary>
    IEnumerator DelayAnimCameraAngle()
    {
        currentGameCameraRotationX = PrepareCameraRotationX;
        yield return new WaitForSeconds(4.0f);
        float time = 0;
        while(time < 2f)
        {
            currentGameCameraRotationX = Mathf.Lerp(PrepareCameraRotationX, GameCameraRotationX, time / 2f);
            UpdateCameraRotation();
            time += Time.deltaTime;
            yield return null;
        }
    }
    
    /// <summary>
    /// 进入游戏前摄像机的改变过程通过插值完成
    /// </summary>
    void UpdateChangeCamera()
    {
        if (!enableCameraChange) { return; }
        updateCameraTime += Time.deltaTime;
        // On the frame the time is exceeded, the end pose and stone angle are set exactly.
        if (updateCameraTime > CameraChangeTime)
        {
            enableCameraChange = false;
            transform.rotation = endRotation;
            transform.position = endPosition;
            GameManager.Instance.CurrentStone.transform.eulerAngles = new Vector3(0, stoneEndAngle, 0);
            if (isChangeToGame)
            {
                OnCameraChangeToGame();
            }
            else
            {
                OnCameraChangeToMianUI();
            }
        }
        else
        {
            float percent = updateCameraTime / CameraChangeTime;
            Vector3 pos = Vector3.Lerp(startPosition, endPosition, percent);
            Quaternion rot = Quaternion.Slerp(startRotation, endRotation, percent);
            transform.rotation = rot;
            transform.position = pos;
            GameManager.Instance.CurrentStone.transform.eulerAngles = new Vector3(0, Mathf.Lerp(stoneStartAngle, stoneEndAngle, percent), 0);
        }
    }
    /// <summary>
    /// 进入游戏，开始插值
    /// </summary>
    public void ChangeToGame()
    {
        enableCameraChange = true;
        isChangeToGame = true;
        updateCameraTime = 0;
        GetUICameraTransform(out startPosition, out startRotation);
        // GetGamePrepareCameraTranform also rotates the camera right away and updates
        // currentForward as a side effect.
        GetGamePrepareCameraTranform(out endPosition, out endRotation);
        stoneStartAngle = 0f;
        stoneEndAngle = 180f;
        
        SunLight.Instance.ChangeToGame();
    }
    /// <summary>
    /// 去往主界面，开始插值
    /// </summary>
    public void ChangeToUI()
    {
        enableCameraChange = true;
        isChangeToGame = false;
        updateCameraTime = 0;
        GetUICameraTransform(out endPosition, out endRotation);
        GetGamePrepareCameraTranform(out startPosition, out startRotation);
        stoneStartAngle = 180f;
        stoneEndAngle = 0f;
        
        SunLight.Instance.ChangeToMainUI();
    }
    /// <summary>
    /// 计算出UI界面时camera的位置和旋转
    /// </summary>
    private void GetUICameraTransform(out Vector3 position, out Quaternion rotation)
    {
        
        rotation = Quaternion.Euler(UICameraRotationX, 0, 0);
        Vector3 lookAt = Scene.Instance.stoneStartPosition;
        lookAt.y -= UICameraLookAtDown;
        position = rotation * -Vector3.forward * UICameraDistanceToTarget + lookAt;
    }

    /// <summary>
    /// 计算出重新进入游戏时Camera的Position和Rotation预备值
    /// </summary>
    private void GetGamePrepareCameraTranform(out Vector3 position, out Quaternion rotation)
    {
         currentGameCameraRotationX = PrepareCameraRotationX;
         UpdateCameraRotation();
         rotation = Quaternion.Euler(PrepareCameraRotationX, 0, 0);
        Vector3 lookAt = Scene.Instance.stoneStartPosition;
        position = rotation * -Vector3.forward * DistanceToTarget + lookAt + currentForward * LookForward;
    }

    private void SetMainUICamera()
    {
        GetUICameraTransform(out startPosition, out startRotation);
        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    /// <summary>
    /// Started by name so that End can stop it with StopCoroutine(string).
    /// </summary>
    public void Begin()
    {
        StartCoroutine("DelayAnimCameraAngle");
    }

    /// <summary>
    /// Stops the pitch animation and any shake, then snaps straight to the UI pose without
    /// blending.
    /// </summary>
    public void End()
    {
        StopCoroutine("DelayAnimCameraAngle");
        enableShake = false;
        SetMainUICamera();
    }

    void OnCameraChangeToGame()
    {
        // A guide value of -1 skips the prepare screen and starts the game directly.
        if (DataCenter.Instance.GetGameGuideData().HaveGuideSpin != -1)
        {
            UIManager.Instance.SwithMainToPrepare();
        }
        else
        {
             UIManager.Instance.StartGame();
        }
    }

    void OnCameraChangeToMianUI()
    {
        UIManager.Instance.SwithPrepareToMain();
    }

    /// <summary>
    /// Each wobble picks a random axis and a length of 0.1 to 0.3 s. Its amplitude decays as the
    /// square root of the remaining fraction; for example, 0.05 s into a 0.2 s wobble the factor is
    /// √0.75 ≈ 0.87. Real time is used, so time scale does not affect it; the skip on pause keeps
    /// the camera still then.
    /// </summary>
    private void UpdateShake()
    {
        if (!enableShake || GameManager.Instance.IsPause())
        {
            return;
        }
        if (needNewRoteAxis){//每次抖动计算新的抖动随机性和时长
            currentRoteTime = Time.realtimeSinceStartup;
            thisRoteTime = Random.Range(0.1f,0.3f);
            roteAxis = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)+0.001f);
            needNewRoteAxis = false;
        }
        else{
            float percent = Time.realtimeSinceStartup - currentRoteTime;
            float currentShake = 1-percent/thisRoteTime;
            if (currentShake < 0)
            {
                currentShake = 0;
            }
            float tempAngle =Mathf.Sin(Time.realtimeSinceStartup*currentShakeFreq)*currentShakeAngle*Mathf.Sqrt(currentShake);
            Quaternion q = Quaternion.AngleAxis(tempAngle, roteAxis);
            // The wobble is applied after the base pitch, so it tilts around the chase
            // orientation.
            transform.rotation = Quaternion.Euler(currentGameCameraRotationX,0,0)*q;
            if (percent > thisRoteTime)
                needNewRoteAxis = true;
            
        }
    }
    /// <summary>
    /// A continuous shake with the dying settings. The timed stop is cancelled so this shake lasts
    /// until StopShake or End.
    /// </summary>
    public void Shake()
    {
        enableShake = true;
        currentShakeFreq = DyingShakeFreq;
        currentShakeAngle = DyingShakeAngle;
        StopCoroutine("ShakeTime");
    }
    /// <summary>
    /// Ignored while any shake is running, so it cannot cut short a continuous shake.
    /// </summary>
    public void ShakeAWhile()
    {
        if (enableShake)
        {
            return;
        }
        currentShakeFreq = ShakeFreq;
        currentShakeAngle = ShakeAngle;
        enableShake = true;
        StartCoroutine("ShakeTime");
    }

    private IEnumerator ShakeTime()
    {
        yield return new WaitForSeconds(shakeTime);
        StopShake();
    }

    /// <summary>
    /// Resets to the plain base pitch so no wobble remains.
    /// </summary>
    public void StopShake()
    {
        enableShake = false;
        transform.rotation = Quaternion.Euler(currentGameCameraRotationX, 0, 0);
    }
}
