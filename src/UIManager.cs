/*
 * Owns references to every UI screen and switches between them. Start registers the static
 * Instance, hides everything and shows the story first. StartUI then opens the main menu. Other
 * methods swap screens and move the scene camera between UI and game views. Every frame,
 * CheckEscape maps the Escape key onto whatever screen or dialog is open. Leaving a running game
 * pauses it during a timed scene fade before ending the game and returning to the main menu.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {

	public MainUI mainUI;
	public PrepareUI prepareUI;
	public GameUI gameUI;
	public CommonUI commonUI;
	public GameEnd gameEnd;
	public SkillUI skillUI;
	public MissionUI missionUI;
	public SettingUI settingUI;
	public GuideUI guideUI;
	public StoryUI storyUI;
	public RankUI rankUI;

	public Camera UICamera;


	public static UIManager Instance;


	public int GuideDepthOffset = 30;
	// Use this for initialization
	void Start () {
		// Instance is only assigned in Start, so other code that reads UIManager.Instance before
		// this runs finds it null.
		Instance = this;
		HideAllUI();
		storyUI.gameObject.SetActive(true);
	}

	public void StartUI()
	{
		HideAllUI();
		guideUI.gameObject.SetActive(true);

		mainUI.Show(true);
		commonUI.gameObject.SetActive(true);
	}
	void HideAllUI()
	{
		commonUI.gameObject.SetActive(false);
		prepareUI.Show(false);
		mainUI.Show(false);
		gameUI.gameObject.SetActive(false);
		skillUI.gameObject.SetActive(false);
		missionUI.gameObject.SetActive(false);
		settingUI.gameObject.SetActive(false);
		guideUI.gameObject.SetActive(false);
		storyUI.gameObject.SetActive(false);
		rankUI.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		CheckEscape();
	}
	
	void PrepareGame()
	{
		mainUI.Show(false);
		SceneCamera.Instance.ChangeToGame();
	}
	


	void ReturnToMain()
	{
		prepareUI.Show(false);
		SceneCamera.Instance.ChangeToUI();
		commonUI.ReturnToMainButton.gameObject.SetActive(false);
	}

	void ReturnFromSkillToMain()
	{
		skillUI.gameObject.SetActive(false);
		mainUI.Show(true);
		commonUI.ReturnToMainButton.gameObject.SetActive(false);
	}
	void ReturnFromMissionToMain()
	{
		missionUI.gameObject.SetActive(false);
		mainUI.Show(true);
		commonUI.ReturnToMainButton.gameObject.SetActive(false);
	}
	
	void ReturnFromRankToMain()
	{
		rankUI.gameObject.SetActive(false);
		mainUI.Show(true);
		commonUI.ReturnToMainButton.gameObject.SetActive(false);

	}
	
	void ReturnFromSettingToMain()
	{
		settingUI.gameObject.SetActive(false);
		mainUI.Show(true);
		commonUI.ReturnToMainButton.gameObject.SetActive(false);

	}

	public void StartGame()
	{
		prepareUI.Show(false);
		gameUI.gameObject.SetActive(true);
		commonUI.ReturnToMainButton.gameObject.SetActive(false);
		
		GameManager.Instance.StartGame();
	}

	public void ShowGameUI(bool show)
	{
		gameUI.gameObject.SetActive(show);
	}
	
	public void SwithUIGameToMain()
	{
		gameUI.gameObject.SetActive(false);
		mainUI.Show(true);
		// The gems and gold display is shown again, after ReturnToMainFromGame hid it.
		UIManager.Instance.commonUI.ShowGemsAndGold(true, true);
	}
	
	public void SwithMainToPrepare()
	{
		prepareUI.Show(true);
		commonUI.ShowReturnToMainButton("ReturnToMain");
	}
	public void SwithPrepareToMain()
	{
		mainUI.Show(true,false);
	}

	/// <summary>
	/// The pause is cleared and the time scale reset, then the coroutine below pauses again for the
	/// fade. The game is only ended after the fade has run.
	/// </summary>
	void ReturnToMainFromGame()
	{
		GameManager.Instance.Pause(false);
		GameManager.Instance.SetTimeScale(1);
		UIManager.Instance.ShowGameUI(false);
		UIManager.Instance.commonUI.ShowGemsAndGold(false, false);
		UIManager.Instance.commonUI.FadeScene();

		StartCoroutine(DelyReturnToMainFromGame());
	}

	IEnumerator DelyReturnToMainFromGame()
	{
		GameManager.Instance.Pause(true);
		SceneCamera.Instance.StopShake();
		// The wait uses wall-clock time, so its length does not depend on Time.timeScale.
		float timeStart = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - timeStart < Scene.Instance.SceneFadeOutTime)
			yield return null;
		
		GameManager.Instance.Pause(false);
		GameManager.Instance.EndGame();
		SoundManager.Instance.PlayMainUIMusic();
		UIManager.Instance.SwithUIGameToMain();
	}

	/// <summary>
	/// The checks run in a fixed priority order, and only the first matching screen or dialog
	/// reacts to a single Escape press. Open dialogs and the shop are closed before any screen is
	/// left.
	/// </summary>
	void CheckEscape()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(DialogUI.Instance.infoDialog.activeSelf)
			{
				DialogUI.Instance.OnCloseInfiDlg();
			}
			else if(commonUI.Shop.activeSelf)
			{
				commonUI.ShowShop(false);
			}
			else if(mainUI.gameObject.activeSelf)
			{
				commonUI.SwitchExitDlg();
			}
			else if(prepareUI.IsShow())
			{
				ReturnToMain();
			}
			else if(gameUI.gameObject.activeSelf)
			{
				//pause
				GameUI tempGameUI = gameUI.gameObject.GetComponent<GameUI>();
				// Escape resumes play when the pause panel is already open, and pauses otherwise.
				if(tempGameUI.PauseUI.activeSelf)
					tempGameUI.OnContinuePlay();
				else
					commonUI.OnPause();
			}
			else if(skillUI.gameObject.activeSelf)
			{
				ReturnFromSkillToMain();
			}
			else if(missionUI.gameObject.activeSelf)
			{
				// An open prop popup on the mission screen is closed first. A second press leaves
				// the screen.
				if(missionUI.ShowProp.activeSelf)
				{
					missionUI.ShowProp.SetActive(false);
				}
				else
				ReturnFromMissionToMain();
			}
			else if(settingUI.gameObject.activeSelf)
			{
				ReturnFromSettingToMain();
			}
			else if(commonUI.InviteFriend.activeSelf)
			{
				commonUI.InviteFriend.SetActive(false);
			}
			else if(rankUI.gameObject.activeSelf && !gameEnd.gameObject.activeSelf)
			{

				ReturnFromRankToMain();
			}

		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("OnApplicationPause:" + pauseStatus.ToString());
		
		// Going to the background pauses the game only while gameplay is on screen.
		if(gameUI.gameObject.activeSelf && pauseStatus)
		{
			commonUI.OnPause();
		}
	}

	void ShowGameHider(string show)
	{
		Debug.Log("ShowGameHider:" + show);
		// bool.Parse accepts only "true" or "false", ignoring case, and throws on any other
		// string.
		mainUI.gameHider.SetActive(bool.Parse(show));
	}
}
