using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Awake passes the selected member's name to Localization.language, so each member name is the
/// language string used for lookups.
/// </summary>
public enum StoneLanguange
{
	ZH_CN_S,
	ZH_TW,
	EN
}

/// <summary>
/// Acts as the single scene controller. It starts and ends runs and tracks distance, score and the
/// multiplier power bar. It moves the stone between the Normal, Invincible, Protected and flying
/// states, mostly through coroutines started by name so that they can later be stopped by name.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// The energy needed to go from multiplier m to m+1 is m times this value, so with 100 the
	/// steps cost 100, 200, 300 and so on.
	/// </summary>
	public int BaseInvincibleScore;
	public float InvincibleTime;
	public float ProtectedTime;
	public float ContinueGameTime;
	public float NotControlTime;
	public StoneLanguange CurrentLanuage;
	/// <summary>
	/// Set in the constructor, so the most recently constructed instance is the one every other
	/// call reaches.
	/// </summary>
	public static GameManager Instance;
	public float BaseSpeed = 15f;
	public float StoneMaxSpeed = 30f;
	public float StoneMaxAngleVelocity = 7f;
	public float DistanceSpeedMul = 0.001f;
	/// <summary>
	/// StickForce, StoneConstForce and ForwardForce are scaled during the start ramp and then reset
	/// to the values captured in Awake, so edits made at runtime during a run are overwritten.
	/// </summary>
	public float StickForce = 3f * 10000f;
	public float StoneConstForce = 2f * 10000f;
	public float ForwardForce = 10f * 10000f;
	public float DeadForce = 1f * 10000f;
	public float SteerSpeed = 10f;
	public float SteerForce = 10f * 10000f;
	public float SkipForce = 10f * 10000f;
	public float SkipSpeed = 10f;
	public float JumpHeight = 4f;
	public float ObstacleYForce = -300000f;
	public float StickAngle = 45f;
	public float SpeedBaseAngle = 20f;
	public float DestroyForce = 20f;
	public float InvincibleDestroyForce = 50f;
	public float DestroyTorque = 2000f;
	/// <summary>
	/// OnDead offers a continue only while ContinuedTimes is below this count.
	/// </summary>
	public int MaxContinueCount = 3;
	private const float scaleFadeInTime = 0.5f;
	private const float scaleFadeOutTime = 1f;
	/// <summary>
	/// Factor applied by GetSpeed; a timed boost sets it and then puts it back to 1.
	/// </summary>
	private float SpeedMultipler = 1f;
	/// <summary>
	/// The time scale to restore on unpause; SetTimeScale writes here instead of Time.timeScale
	/// while paused.
	/// </summary>
	private float LastTimeScale = 1f;
	private const float CheckStopInterval = 5f;
	private const float CheckStopMinDis = 3f;
	/// <summary>
	/// Forward units per second while flying, and also the z velocity given to the stone when
	/// flight ends.
	/// </summary>
	public float FlySpeed = 25f;
	public int FlyOneMeterScore = 2;
	public int OneGoldFlyMeters = 5;
	private GameObject AudioListenerObject;
	private Stone currentStone;
	/// <summary>
	/// Base values captured in Awake; IncreaseStoneSpeed ramps from zero up to these and finally
	/// restores them.
	/// </summary>
	private float OrigGravity;
	private float OrigStickForce;
	private float OrigConstForce;
	private float OrigForwardForce;
	/// <summary>
	/// Square root of the run distance, refreshed every 0.1 s by InvokeRepeating.
	/// </summary>
	private float CurrentSpeedFactor;
	private float CurrentDifficultyFactor;
	/// <summary>
	/// Recreated on each LaunchGame, so AddScore and ClearScore need LaunchGame to have run first.
	/// </summary>
	private SafeInt score;
	private int CurrentMultipler;
	/// <summary>
	/// Power-bar energy gathered toward the next multiplier step; leftover is carried across steps.
	/// </summary>
	private float ThisInvincibleScore;
	/// <summary>
	/// The upper limit for CurrentMultipler, computed from the mission page at each StartGame.
	/// </summary>
	private int MaxMultipler;
	private Stone normalStone;
	private int ContinuedTimes;
	private bool isPause;
	private float RunDistance;
	private float timeElapsed;
	private int fps = 0;
	private int fpsTemp = 0;
	private bool isFlying;
	/// <summary>
	/// Meters flown since the last gold deduction; reset on every ChangeToFly call.
	/// </summary>
	private int flyMeterPerGold;
	private float checkTime;
	private bool enalbeCheckStop;
	/// <summary>
	/// The run distance at the start of the current stop-check window.
	/// </summary>
	private float checkStopDistance;

	/// <summary>
	/// Registers the instance at construction, earlier than Awake, and marks the game as not
	/// running.
	/// </summary>
	public GameManager()
	{
		GameManager.Instance = this;
		this.InGame = false;
	}

	private void Awake()
	{
		// These originals must be captured before any coroutine scales them, because the speed
		// ramp multiplies from these values.
		this.OrigGravity = Physics.gravity.y;
		this.OrigStickForce = this.StickForce;
		this.OrigConstForce = this.StoneConstForce;
		this.OrigForwardForce = this.ForwardForce;
		Localization.language = this.CurrentLanuage.ToString();
	}

	private void Start()
	{
		// The listener sits on its own object, and Update moves it to the stone every frame so
		// that sound follows the stone.
		this.AudioListenerObject = new GameObject("AudioListener");
		this.AudioListenerObject.AddComponent<AudioListener>();
		// Both factors are refreshed from the run distance ten times a second for the whole
		// session, in and out of a run.
		base.InvokeRepeating("UpdateSpeedFactor", 0f, 0.1f);
		base.InvokeRepeating("UpdateDifficultyFactor", 0f, 0.1f);
	}

	public void LaunchGame()
	{
		// Releases the previous score holder before making a new one, so each launch starts from a
		// fresh SafeInt.
		if (this.score != null)
		{
			SafeVarManager.Instance.DestroySafeVar(this.score);
		}
		this.score = SafeVarManager.Instance.CreateSafeInt();
		this.InGame = false;
		// Game data must be read before the saved stone index is used to spawn the stone.
		DataCenter.Instance.ReadGameData();
		this.NewStone(DataCenter.Instance.GetGameData().StoneIndex);
		UIManager.Instance.commonUI.UpdateGemsAndGoldLabel();
		Scene.Instance.Reset();
		SocialPlatformManager.Instance.Init();
		UIManager.Instance.StartUI();
		SoundManager.Instance.PlayMainUIMusic();
	}

	private void NewStone(int stoneIndex)
	{
		// The new stone is created before the old one is destroyed; the CurrentStone setter then
		// places it at the start position.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.Instance.AllStones[stoneIndex]);
		if (CurrentStone != null)
		{
			UnityEngine.Object.Destroy(CurrentStone.gameObject);
		}
		this.CurrentStone = gameObject.GetComponent<Stone>();
		this.CurrentStone.Index = stoneIndex;
		this.CurrentStone.EnableRoll(false);
		// Stone data is reread after each swap so that it matches the newly spawned stone.
		DataCenter.Instance.ReadStoneData();
		this.ShowStone();
	}

	public void ChangeToNextStone()
	{
		// Wraps around the prefab list: with five stones, index 4 goes to 0.
		int num = (this.CurrentStone.Index + 1) % PrefabManager.Instance.AllStones.Length;
		this.NewStone(num);
		DataCenter.Instance.GetGameData().StoneIndex = num;
		DataCenter.Instance.SaveGameData();
	}

	public Stone CurrentStone
	{
		get
		{
			return this.currentStone;
		}
		set
		{
			this.currentStone = value;
			// Each assignment moves the stone to the scene start point, sets its render queue to
			// 3000 and tells the shadow projector about it, so a null value cannot be assigned.
			this.currentStone.Position = Scene.Instance.stoneStartPosition;
			this.currentStone.renderer.material.renderQueue = 3000;
			ShadowProjector.Instance.NotifyChangeStone(this.currentStone);
		}
	}

	public bool CanControl
	{
		get;
		set;
	}
	
	public bool InGame
	{
		get;
		set;
	}

	/// <summary>
	/// While locked, the stone cannot move sideways or turn about Y and Z. Afterwards all
	/// constraints are lifted, the tail effect is shown unless the stone is flying, and the
	/// stuck-stone check starts.
	/// </summary>
	private IEnumerator DelayControl(float time)
	{
		this.CanControl = false;
		this.CurrentStone.rigidbody.constraints = (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
		yield return new WaitForSeconds(time);
		this.CanControl = true;
		this.CurrentStone.rigidbody.constraints = RigidbodyConstraints.None;
		if (!this.IsFlying())
		{
			PrefabManager.Instance.ShowStoneTailEffect(true);
		}
		this.EnableCheckStop(true);
		yield break;
	}

	/// <summary>
	/// Gravity and the stick and constant forces rise with the square of elapsed real time, and
	/// ForwardForce stays at 0 until the end. With time 4, at 2 s the factor is 0.25, so gravity is
	/// a quarter of normal. Because real time is used, pausing does not slow the ramp.
	/// </summary>
	private IEnumerator IncreaseStoneSpeed(float time)
	{
		float startTime = Time.realtimeSinceStartup;
		float elapsed;
		while ((elapsed = Time.realtimeSinceStartup - startTime) < time)
		{
			float num = elapsed / time;
			num *= num;
			Physics.gravity = new Vector3(0f, num * this.OrigGravity, 0f);
			this.StickForce = num * this.OrigStickForce;
			this.StoneConstForce = num * this.OrigConstForce;
			this.ForwardForce = 0f;
			yield return null;
		}
		Physics.gravity = new Vector3(0f, this.OrigGravity, 0f);
		this.StickForce = this.OrigStickForce;
		this.StoneConstForce = this.OrigConstForce;
		this.ForwardForce = this.OrigForwardForce;
		yield break;
	}

	public void DelayCaontrol(float time)
	{
		// Started by its string name so that EndGame can cancel it with
		// StopCoroutine("DelayControl").
		base.StartCoroutine("DelayControl", time);
	}

	public void StartGame()
	{
		SoundManager.Instance.PlayGameMusic();
		MissionManager.Instance.BeginMission();
		// This must come before ClearScore, because SetCurrentMultipler ignores any value above
		// MaxMultipler, and the reset to 1 relies on it being set.
		this.UpdateMaxMultipler();
		this.CurrentStone.EnableRoll(true);
		this.CurrentStone.TheStoneStatus = StoneStatus.Normal;
		this.ContinuedTimes = 0;
		this.ClearScore();
		this.RunDistance = 0f;
		// InGame is set before the control delay and the guides start, since the guide coroutines
		// check it after their waits.
		this.InGame = true;
		this.isFlying = false;
		this.DelayCaontrol(this.NotControlTime);
		base.StartCoroutine(this.IncreaseStoneSpeed(4f));
		this.GuideHowToPlay();
		UIManager.Instance.gameUI.Clear();
		ShadowProjector.Instance.ShowShadow(true);
		SceneCamera.Instance.Begin();
		this.CurrentStone.ShowLogo(false);
		AdManager.Instance.RequestAD();
		GC.Collect();
	}

	public void EndGame()
	{
		// Flight is ended first so that the stone is again non-kinematic and solid before it is
		// reset.
		if (this.IsFlying())
		{
			this.ChangeToFly(false);
		}
		// Stops a pending control unlock, so control is not re-enabled after the run has ended.
		base.StopCoroutine("DelayControl");
		this.InGame = false;
		this.RunDistance = 0f;
		Scene.Instance.Reset();
		SceneCamera.Instance.End();
		this.ChangeToNormal();
		PrefabManager.Instance.HideStoneTailEffect();
		this.CurrentStone.Reset();
		this.CurrentStone.EnableRoll(false);
		BuffManager.Instance.ClearBuffs();
		// Gold changes made during the run are persisted here, since AddGold does not save.
		DataCenter.Instance.SaveAllData();
		ShadowProjector.Instance.ShowShadow(false);
		SunLight.Instance.ChangeToMainUI();
		this.EnableCheckStop(false);
	}

	public void DeadEndGame()
	{
		this.CurrentStone.Broken();
		UIManager.Instance.ShowGameUI(false);
		UIManager.Instance.commonUI.ShowGemsAndGold(false, false);
		// The stone breaks at once, while the actual end waits for the scene fade.
		base.StartCoroutine("DelayEndGame");
	}

	private IEnumerator DelayEndGame()
	{
		UIManager.Instance.commonUI.FadeScene();
		yield return new WaitForSeconds(Scene.Instance.SceneFadeOutTime);
		// EndGame does not clear the score, so ScoreStatistics and the end screen still read this
		// run's value.
		this.EndGame();
		bool newRecord = this.ScoreStatistics();
		DataCenter.Instance.GetGameGuideData().HavePlayedOneTime = true;
		MissionManager.Instance.AddMissionNumber(MissionType.PlayGame);
		UIManager.Instance.gameEnd.Show(true, score.Value, newRecord);
		SoundManager.Instance.PlayGameEndMusic(true);
		yield break;
	}

	public void SetSpeedMultipler(float speedMultipler, float time)
	{
		// Overlapping calls are not merged: whichever timer ends first sets the multiplier back to
		// 1.
		base.StartCoroutine(this._SetSpeedMultipler(speedMultipler, time));
	}

	private IEnumerator _SetSpeedMultipler(float speedMultipler, float time)
	{
		this.SpeedMultipler = speedMultipler;
		yield return new WaitForSeconds(time);
		this.SpeedMultipler = 1f;
		yield break;
	}

	/// <summary>
	/// At a distance of 10000 the factor is 100, so the speed is 15 + 100 × 0.001 = 15.1; a 2×
	/// boost gives 30.2.
	/// </summary>
	public float GetSpeed()
	{
		float num = this.BaseSpeed;
		num += this.CurrentSpeedFactor * this.DistanceSpeedMul;
		return num * this.SpeedMultipler;
	}

	/// <summary>
	/// Gives the same distance-based speed as GetSpeed, but without the timed boost multiplier.
	/// </summary>
	public float GetRunMultiSpped()
	{
		return this.BaseSpeed + this.CurrentSpeedFactor * this.DistanceSpeedMul;
	}

	private void UpdateSpeedFactor()
	{
		this.CurrentSpeedFactor = Mathf.Sqrt(this.GetRunDistance());
	}

	public float GetCurrentSpeedFactor()
	{
		return this.CurrentSpeedFactor;
	}

	private void UpdateDifficultyFactor()
	{
		// The distance is truncated to whole units before squaring.
		long num = (int)this.GetRunDistance();
		num *= num;
		// Difficulty grows with distance squared and reaches 1 at about 7071 units, since 7071² ≈
		// 5e7; the square is taken in 64 bits, so the clamp below holds it at 1 beyond that.
		this.CurrentDifficultyFactor = (float)num / 5.0E+07f;
		if (this.CurrentDifficultyFactor > 1f)
		{
			this.CurrentDifficultyFactor = 1f;
		}
	}

	public float GetCurrentDifficultyFactor()
	{
		return this.CurrentDifficultyFactor;
	}

	/// <summary>
	/// An invincible stone pushes obstacles away with the larger force.
	/// </summary>
	public float GetDestroyForce()
	{
		if (this.CurrentStone.TheStoneStatus == StoneStatus.Invincible)
		{
			return this.InvincibleDestroyForce;
		}
		return this.DestroyForce;
	}

	private void ClearScore()
	{
		this.score.Value = 0;
		this.InitInvincible();
		// Adding 0 refreshes the score label and the energy bar without changing the score.
		this.AddScore(0, false);
	}

	private void InitInvincible()
	{
		this.SetCurrentMultipler(1);
		this.ThisInvincibleScore = 0f;
	}

	/// <summary>
	/// Energy is the score times the power-bar buff speed. Below the maximum, each step costs
	/// multiplier × BaseInvincibleScore, and reaching multiplier 4, 7, 10 and so on starts
	/// invincibility. The bar shows progress in thirds across each group of three steps. With base
	/// 100 at multiplier 2 holding 100 energy, the bar reads 100/200/3 + 1/3 = 0.5. At the maximum,
	/// one full bar costs multiplier × base × 3.
	/// </summary>
	private void AddInvincibleScore(int Score, bool anim)
	{
		this.ThisInvincibleScore += Score * BuffManager.Instance.GetPowerBarSpeed();
		if (this.CurrentMultipler < this.MaxMultipler)
		{
			bool flag = false;
			while (this.ThisInvincibleScore >= this.CurrentMultipler * this.BaseInvincibleScore)
			{
				this.ThisInvincibleScore -= (float)(this.CurrentMultipler * this.BaseInvincibleScore);
				this.SetCurrentMultipler(this.CurrentMultipler + 1);
				// The flag allows at most one invincibility start per call, even if several steps
				// are crossed at once.
				if (!flag && this.CurrentMultipler - 1 != 0 && (this.CurrentMultipler - 1) % 3 == 0)
				{
					this.BeginInvincible();
					flag = true;
				}
			}
			if (flag)
			{
				// Any energy left over when invincibility starts is discarded.
				this.ThisInvincibleScore = 0f;
				UIManager.Instance.gameUI.ChangeToInvincible();
			}
			else
			{
				float num = this.ThisInvincibleScore / (this.CurrentMultipler * this.BaseInvincibleScore) / 3f;
				num += 0.333333343f * ((this.CurrentMultipler - 1) % 3);
				UIManager.Instance.gameUI.SetEnergy(num, anim);
			}
		}
		else if (this.ThisInvincibleScore >= this.CurrentMultipler * this.BaseInvincibleScore * 3)
		{
			this.BeginInvincible();
			this.ThisInvincibleScore = 0f;
			UIManager.Instance.gameUI.ChangeToInvincible();
		}
		else
		{
			UIManager.Instance.gameUI.SetEnergy(this.ThisInvincibleScore / (this.CurrentMultipler * this.BaseInvincibleScore * 3), anim);
		}
	}

	private void UpdateMaxMultipler()
	{
		int currentMissionPage = MissionManager.Instance.GetCurrentMissionPage();
		// Page 0 gives 4 and page 1 gives 7, so the cap always lands on a step that starts
		// invincibility (one more than a multiple of 3).
		this.MaxMultipler = 4 + currentMissionPage * 3;
	}

	public bool HaveReachMaxMulitipler()
	{
		return this.CurrentMultipler >= this.MaxMultipler;
	}

	private void SetCurrentMultipler(int multipler)
	{
		// A value above the cap is dropped silently, with no mission count and no UI update.
		if (this.MaxMultipler < multipler)
		{
			return;
		}
		this.CurrentMultipler = multipler;
		MissionManager.Instance.AddMissionNumber(MissionType.ScoreMutiplier);
		// The second argument is false exactly on the steps 1, 4, 7 and so on, where a new group
		// of three starts.
		UIManager.Instance.gameUI.UpdateMultipler(this.CurrentMultipler, (this.CurrentMultipler - 1) % 3 != 0);
	}

	public int GetCurrentMultipler()
	{
		return this.CurrentMultipler;
	}

	private void BeginInvincible()
	{
		if (!DataCenter.Instance.GetGameGuideData().HaveGuideInvincible)
		{
			base.StartCoroutine("GuideHowToInvincible");
		}
		// Flight ends before invincibility begins, so the stone is back under physics when it
		// grows.
		if (this.IsFlying())
		{
			this.ChangeToFly(false);
		}
		this.ChangeToInvincible();
		SoundManager.Instance.PlayShortSound(80, this.CurrentStone.gameObject);
		SoundManager.Instance.PlayInvincibleMusic();
		PrefabManager.Instance.ShowStoneTailEffect(false);
		MissionManager.Instance.NotifyInvincible(true);
	}

	public void BuyToInvincible()
	{
		this.BeginInvincible();
		UIManager.Instance.gameUI.ChangeToInvincible();
	}

	/// <summary>
	/// Energy is only gathered while the stone is alive and not invincible; the score itself always
	/// grows.
	/// </summary>
	public void AddScore(int Score, bool anim)
	{
		score.Value += Score;
		if (this.CurrentStone.TheStoneStatus != StoneStatus.Invincible && !this.CurrentStone.IsDead())
		{
			this.AddInvincibleScore(Score, anim);
		}
		MissionManager.Instance.AddMissionScore(Score);
		this.OnSocreChanged();
	}

	private void OnSocreChanged()
	{
		GameUI.Instance.ScoreLabel.text = Utility.GetFormatNumber(this.score.Value);
	}

	private bool ScoreStatistics()
	{
		// Only a strictly higher score counts as a new record.
		if (this.score.Value > DataCenter.Instance.GetGameData().MaxScore.Value)
		{
			DataCenter.Instance.GetGameData().MaxScore.Value = this.score.Value;
			UIManager.Instance.gameUI.UpdateMaxScoreLabel();
			return true;
		}
		return false;
	}

	private void ChangeToInvincible()
	{
		// Does nothing if the stone is already invincible or is dying.
		if (this.CurrentStone.TheStoneStatus == StoneStatus.Invincible || this.CurrentStone.IsDead())
		{
			return;
		}
		TweenScale.Begin(this.CurrentStone.gameObject, 0.5f, BuffManager.Instance.GetInvinciSizeScale() * Vector3.one);
		this.CurrentStone.ToInvincible();
		this.CurrentStone.TheStoneStatus = StoneStatus.Invincible;
		// Both status timers are stopped before the phase timer restarts, so only one timer can
		// change the stone's status.
		base.StopCoroutine("ChangeProtectedToNormal");
		base.StopCoroutine("ChangeToProtected");
		base.StartCoroutine("ChangeToProtected");
		// Gives a 2× speed burst for the first second of invincibility.
		this.SetSpeedMultipler(2f, 1f);
	}

	private IEnumerator ChangeToProtected()
	{
		// The stone shrinks during the final second. With a duration of 8, it grows for 7 s,
		// shrinks for 1 s, and then enters the protected window for ProtectedTime seconds.
		yield return new WaitForSeconds(DataCenter.Instance.GetInvinciDuration() - 1f);
		TweenScale.Begin(this.CurrentStone.gameObject, 1f, this.CurrentStone.GetNormalStoneScale() * Vector3.one);
		this.CurrentStone.PlayInvincibleToNormalAnimation();
		yield return new WaitForSeconds(1f);
		this.OnInvincibleToNormal();
		this._ChangeToProtected();
		yield break;
	}

	private void OnInvincibleToNormal()
	{
		MissionManager.Instance.NotifyInvincible(false);
		PrefabManager.Instance.ShowStoneTailEffect(true);
		SoundManager.Instance.StopInvincibleMusic();
		SoundManager.Instance.PlayGameMusic();
	}

	private void _ChangeToProtected()
	{
		this.CurrentStone.InvincibleToNormal();
		this.ChangetToProtectedStatus();
	}

	public void ChangetToProtectedStatus()
	{
		this.CurrentStone.TheStoneStatus = StoneStatus.Protected;
		this.CurrentStone.ShowProtectAnimColor();
		// Started by name so that ChangeToNormal and ChangeToInvincible can stop it.
		base.StartCoroutine("ChangeProtectedToNormal");
	}

	private IEnumerator ChangeProtectedToNormal()
	{
		yield return new WaitForSeconds(this.ProtectedTime);
		this.CurrentStone.TheStoneStatus = StoneStatus.Normal;
		yield break;
	}

	public void ChangeToNormal()
	{
		if (this.CurrentStone.TheStoneStatus == StoneStatus.Invincible)
		{
			this.CurrentStone.InvincibleToNormal();
		}
		else if (this.CurrentStone.IsDead())
		{
			this.CurrentStone.DyingToNormal();
		}
		// Stops pending timers so that they do not change the status after this reset.
		base.StopCoroutine("ChangeProtectedToNormal");
		base.StopCoroutine("ChangeToProtected");
		SoundManager.Instance.StopInvincibleMusic();
		this.CurrentStone.TheStoneStatus = StoneStatus.Normal;
	}

	private void CopyStone(Stone src, Stone dst)
	{
		// Moves position, both velocities and the index onto the destination stone, then calls
		// Keep on it.
		dst.Position = src.Position;
		dst.rigidbody.velocity = src.rigidbody.velocity;
		dst.rigidbody.angularVelocity = src.rigidbody.angularVelocity;
		dst.Index = src.Index;
		dst.Keep();
	}

	public void AddGold(int gold)
	{
		// Only changes the in-memory value; the save happens at the end of the run.
		DataCenter.Instance.GetGameData().gold.Value += gold;
		UIManager.Instance.commonUI.UpdateGemsAndGoldLabel();
	}

	public void AddGems(int gems)
	{
		DataCenter.Instance.GetGameData().gems.Value += gems;
		UIManager.Instance.commonUI.UpdateGemsAndGoldLabel();
		// Unlike gold, gems are saved at once.
		DataCenter.Instance.SaveGameData();
	}

	/// <summary>
	/// If the player is out of continues or the death is hopeless, the run ends. If the continue
	/// guide has been seen, a priced offer is shown. After the first run but before that guide, the
	/// offer costs 1 and is highlighted by the guide. On the very first run, the game ends
	/// directly.
	/// </summary>
	public void OnDead(bool hopeless)
	{
		if (this.ContinuedTimes < this.MaxContinueCount && !hopeless)
		{
			// This is true for the third continue, which is the last one allowed by the default
			// count of 3.
			bool haveUsedMaxCont = this.ContinuedTimes >= 2;
			if (DataCenter.Instance.GetGameGuideData().HaveGuideContinue)
			{
				// Continue price is 1, 2, 4 for the three continues; the third is the last one.
				GameUI.Instance.ShowContinue((!haveUsedMaxCont) ? ((int)Mathf.Pow(2f, (float)this.ContinuedTimes)) : (this.ContinuedTimes * 2), haveUsedMaxCont);
			}
			else if (DataCenter.Instance.GetGameGuideData().HavePlayedOneTime)
			{
				GameUI.Instance.ShowContinue(1, false);
				UIManager.Instance.guideUI.GuideUIObject(GameUI.Instance.continueGameUI, true);
			}
			else
			{
				this.DeadEndGame();
			}
		}
		else
		{
			this.DeadEndGame();
		}
	}

	public void ContinueGame()
	{
		SoundManager.Instance.PlaySkillUpSound();
		SoundManager.Instance.PlayGameMusic();
		this.ContinuedTimes++;
		this.CurrentStone.DyingToNormal();
		this.CurrentStone.EnableRoll(true);
		// The revived stone gets a protected window before it returns to Normal.
		this.ChangetToProtectedStatus();
	}

	public bool IsPause()
	{
		return this.isPause;
	}

	public void Pause(bool pause)
	{
		// Repeating the current state is ignored, so pausing twice cannot save 0 as the scale to
		// restore.
		if (pause == this.isPause)
		{
			return;
		}
		this.isPause = pause;
		if (pause)
		{
			this.LastTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			SoundManager.Instance.EnableBackgroundSound(false);
		}
		else
		{
			// Background sound comes back on unpause only if music is enabled in the saved
			// settings.
			if (DataCenter.Instance.GetGameData().EnableMusic)
			{
				SoundManager.Instance.EnableBackgroundSound(true);
			}
			Time.timeScale = this.LastTimeScale;
		}
	}

	public void SetTimeScale(float scale)
	{
		if (this.isPause)
		{
			// While paused, the requested scale is stored and applied when the game resumes.
			this.LastTimeScale = scale;
		}
		else
		{
			Time.timeScale = scale;
		}
	}

	private void UpdateRunDistance()
	{
		if (this.InGame)
		{
			Vector3 vector = this.CurrentStone.rigidbody.velocity;
			// Sideways velocity is ignored, so steering does not add distance. A velocity of (5,
			// 0, 20) over 0.02 s adds 0.4 units.
			vector.x = 0f;
			this.AddDistance((vector * Time.deltaTime).magnitude);
		}
	}

	private void AddDistance(float addDistance)
	{
		// Going from 999.6 to 1000.2 crosses a thousand, which triggers the "1000" talk line and
		// one meter callback. Every whole meter crossed in one frame gets its own callback.
		int num = (int)(this.RunDistance / 1000f);
		int num2 = (int)this.RunDistance;
		this.RunDistance += addDistance;
		int num3 = (int)(this.RunDistance / 1000f);
		int num4 = (int)this.RunDistance;
		if (num3 > num)
		{
			GameUI.Instance.Talk((num3 * 1000).ToString() + Localization.Get("meter"));
		}
		while (num4 > num2)
		{
			this.OnRunOneMeter();
			num4--;
		}
	}

	private void OnRunOneMeter()
	{
		MissionManager.Instance.AddMissionNumber(MissionType.RunDistance);
		MissionManager.Instance.AddMissionNumber(MissionType.RunDistanceWithoutJump);
		if (this.IsFlying())
		{
			this.OnFlyOneMeter();
		}
	}

	private void Update()
	{
		// Distance is updated first so that the fly and stop checks see this frame's total.
		this.UpdateRunDistance();
		this.UpdateStoneMainUIAnimation();
		this.UpdateFly();
		this.CheckStop();
		if (this.currentStone != null)
		{
			this.AudioListenerObject.transform.position = this.CurrentStone.Position;
		}
	}

	public float GetRunDistance()
	{
		return this.RunDistance;
	}

	private void UpdateGameInfo()
	{
		// Counts frames and, once per second during a run, shows the frame count, distance and
		// speed.
		this.fpsTemp++;
		this.timeElapsed += Time.deltaTime;
		if (this.timeElapsed > 1f && this.InGame)
		{
			UIManager.Instance.gameUI.FPSAndDistanceLbl.text = string.Concat(new string[]
			{
				this.fps.ToString(),
				" ",
				((int)Instance.GetRunDistance()).ToString(),
				" ",
				((int)this.CurrentStone.rigidbody.velocity.magnitude).ToString()
			});
			this.timeElapsed = 0f;
			this.fps = this.fpsTemp;
			this.fpsTemp = 0;
		}
	}

	/// <summary>
	/// On the main menu the stone swings by 8·cos(2t) degrees, about every π seconds. Its centre is
	/// placed one radius along the rotated up vector from its lowest point, so it rocks about where
	/// it touches the ground.
	/// </summary>
	private void UpdateStoneMainUIAnimation()
	{
		if (!Instance.InGame)
		{
			if (!UIManager.Instance.prepareUI.IsShow())
			{
				if (!(this.CurrentStone == null))
				{
					if (UIManager.Instance.mainUI.gameObject.activeSelf)
					{
						float num = 8f;
						float num2 = Mathf.Cos(Time.realtimeSinceStartup * 2f) * num;
						Quaternion rotation = Quaternion.AngleAxis(num2, Vector3.forward);
						Vector4 vector = rotation * new Vector3(0f, 1f, 0f);
						Vector3 vector2 = vector;
						Vector3 a = Scene.Instance.stoneStartPosition - Vector3.up * this.CurrentStone.GetRadius();
						a += vector2 * this.CurrentStone.GetRadius();
						this.CurrentStone.Position = a;
						this.CurrentStone.transform.localRotation = rotation;
					}
				}
			}
		}
	}

	public void ShowStone()
	{
		if (Instance.InGame)
		{
			return;
		}
		Vector3 endValue = Scene.Instance.stoneStartPosition;
		// The stone starts 4 units above the start point and tweens down to it over 0.4 s.
		endValue.y += 4f;
		this.CurrentStone.Position = endValue;
		this.CurrentStone.ShowLogo(true);
		TweenPosition.Begin(this.CurrentStone.gameObject, 0.4f, Scene.Instance.stoneStartPosition);
	}

	public bool IsFlying()
	{
		return this.isFlying;
	}

	public void ChangeToFly(bool toFly)
	{
		this.isFlying = toFly;
		// While flying, the stone is kinematic and a trigger, so physics neither moves it nor
		// stops it on collisions.
		this.CurrentStone.rigidbody.isKinematic = this.isFlying;
		this.CurrentStone.collider.isTrigger = this.isFlying;
		this.flyMeterPerGold = 0;
		if (toFly)
		{
			this.CurrentStone.TheStoneStatus = StoneStatus.Protected;
			SceneCamera.Instance.Shake();
			SoundManager.Instance.PlayBackgroundSound(81);
			PrefabManager.Instance.CreateFlyEffects();
		}
		else
		{
			UIManager.Instance.gameUI.FlyButton.SetActive(false);
			this.CurrentStone.Keep();
			// On landing the stone gets forward speed and the maximum allowed spin about X, and is
			// marked as jumping.
			this.CurrentStone.rigidbody.velocity = new Vector3(0f, 0f, this.FlySpeed);
			this.CurrentStone.rigidbody.angularVelocity = new Vector3(Physics.maxAngularVelocity, 0f, 0f);
			GameUI.Instance.ShowMissionTarget(false, 1f);
			SceneCamera.Instance.StopShake();
			SoundManager.Instance.StopBackgroundSound(81);
			PrefabManager.Instance.DestroyFlyEffects();
			this.CurrentStone.SetIsJumping();
		}
	}

	private void UpdateFly()
	{
		if (this.isFlying)
		{
			Vector3 position = this.CurrentStone.Position;
			// Flying moves the stone straight along Z by FlySpeed per second and counts that
			// distance, which is how gold and score accrue in flight.
			float num = this.FlySpeed * Time.deltaTime;
			this.AddDistance(num);
			position.z += num;
			RaycastHit raycastHit;
			bool flag = Physics.Raycast(this.CurrentStone.Position, -Vector3.up, out raycastHit, float.PositiveInfinity, 131584);
			if (flag && raycastHit.collider.gameObject.layer != 17)
			{
				// The stone hovers 4 units plus its radius above the ground hit below it; a hit on
				// layer 17 leaves the height unchanged.
				position.y = raycastHit.point.y + this.CurrentStone.GetRadius() + 4f;
			}
			this.CurrentStone.Position = position;
		}
	}

	private void OnFlyOneMeter()
	{
		// Flight score goes through AddScore, so it also fills the energy bar.
		this.AddScore(this.FlyOneMeterScore, false);
		this.flyMeterPerGold++;
		// Every OneGoldFlyMeters meters of flight costs one gold; when no gold is left the flight
		// ends and the stone gets a protected window.
		if (this.flyMeterPerGold >= this.OneGoldFlyMeters)
		{
			this.flyMeterPerGold = 0;
			if (DataCenter.Instance.GetGameData().gold.Value >= 1)
			{
				this.AddGold(-1);
			}
			else
			{
				this.ChangeToFly(false);
				Instance.ChangetToProtectedStatus();
			}
		}
	}

	private void EnableCheckStop(bool enable)
	{
		this.enalbeCheckStop = enable;
		this.checkTime = 0f;
		// Restarts the window from now, with the current distance as the baseline.
		this.checkStopDistance = this.GetRunDistance();
	}

	private void CheckStop()
	{
		// No check is made while the check is disabled, there is no stone, or the stone is dying.
		if (!this.enalbeCheckStop || this.CurrentStone == null || (this.CurrentStone != null && this.CurrentStone.IsDead()))
		{
			return;
		}
		if (this.checkTime > 5f)
		{
			this.checkTime = 0f;
			// Over each window of just over 5 seconds, less than 3 units of progress counts as
			// stuck. Going from 500 to 502 puts the stone back in position.
			if (this.GetRunDistance() - this.checkStopDistance < 3f)
			{
				Scene.Instance.ResetStonePosition();
			}
			this.checkStopDistance = this.GetRunDistance();
		}
		this.checkTime += Time.deltaTime;
	}

	private void GuideHowToPlay()
	{
		if (!DataCenter.Instance.GetGameGuideData().HavePlayedOneTime)
		{
			base.StartCoroutine("GuideHowToSteer");
		}
	}

	private IEnumerator GuideHowToSteer()
	{
		yield return new WaitForSeconds(6f);
		if (!this.InGame)
		{
			yield break;
		}
		// The guide calls OnEndHowToSteer by name when closed, which chains on to the jump guide.
		CommonGuide.Instance.ShowGuide(Localization.Get("gameTutorial"), "控制", Localization.Get("gameControlTutorial"), "OnEndHowToSteer");
		yield break;
	}

	private void OnEndHowToSteer()
	{
		base.StartCoroutine("GuideHowToJump");
	}

	private IEnumerator GuideHowToJump()
	{
		yield return new WaitForSeconds(6f);
		if (this.InGame)
		{
			CommonGuide.Instance.ShowGuide(Localization.Get("gameTutorial"), "跳跃", Localization.Get("gameJumpTutorial"), string.Empty);
		}
		yield break;
	}

	private IEnumerator GuideHowToInvincible()
	{
		GameGuideData gd = DataCenter.Instance.GetGameGuideData();
		if (!gd.HaveGuideInvincible)
		{
			yield return new WaitForSeconds(2f);
			if (this.InGame)
			{
				CommonGuide.Instance.ShowGuide(Localization.Get("gameTutorial"), "变身", Localization.Get("gameInvinciTutorial"), string.Empty);
			}
			// The guide is marked as seen and saved even if the run ended during the wait, so it
			// will not be shown later.
			gd.HaveGuideInvincible = true;
			DataCenter.Instance.SaveGameGuideData();
		}
		yield break;
	}
}
