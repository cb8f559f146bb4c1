/*
 * Drives the settings panel. It toggles sound, music and the two-way operator mode held in the
 * saved game data, and saves after each change. It refreshes the matching indicators: forbid
 * overlays, option colours and checkmarks. It also switches between two tab pages. Start syncs
 * every indicator with the stored data and opens the first tab. The enable and disable hooks play
 * the open and close UI sound.
 */
using UnityEngine;

public class SettingUI : MonoBehaviour {

	public GameObject SoundForbid;
	public GameObject MusicForbid;
	public UISprite Op1BG;
	public GameObject Op1OK;
	public UISprite Op2BG;
	public GameObject Op2OK;
	public Color OpSelect;
	public Color OpUnSelect;

	public GameObject[] ButtonsBG;
	public GameObject[] functions;

	// Use this for initialization
	void Start () {

		UpdateButton();
		UpdateOperator();
		OnSetting();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		SoundManager.Instance.PlayOpenUISound(true);
	}
	
	void OnDisable()
	{
		SoundManager.Instance.PlayOpenUISound(false);
	}

	public void SwitchSound()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		gameData.EnableSound = !gameData.EnableSound;

		DataCenter.Instance.SaveGameData();
	}
	void OnSwitchSound()
	{
		SwitchSound();
		UpdateButton();
	}

	public void SwitchMusic()
	{

		SafeGameData gameData = DataCenter.Instance.GetGameData();
		gameData.EnableMusic = !gameData.EnableMusic;
	
		DataCenter.Instance.SaveGameData();
		
		// Unlike the sound toggle, the music toggle takes effect at once by enabling or disabling
		// the background sound.
		if(gameData.EnableMusic)
			SoundManager.Instance.EnableBackgroundSound(true);
		else
			SoundManager.Instance.EnableBackgroundSound(false);
	}
	void OnSwitchMusic()
	{
		SwitchMusic();
		UpdateButton();
	}
	void UpdateButton()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		// Each forbid overlay is active when its setting is off.
		SoundForbid.SetActive(!gameData.EnableSound);
		MusicForbid.SetActive(!gameData.EnableMusic);

	}

	/// <summary>
	/// Does nothing when option 1 is already selected, so the save and the sound only happen on a
	/// real change.
	/// </summary>
	void ClickOp1()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		if(gameData.OperatorMode == 1)
		{
			gameData.OperatorMode = 0;
			DataCenter.Instance.SaveGameData();
			UpdateOperator();
			
			SoundManager.Instance.PlayUnlockSound();
		}
	}
	void ClickOp2()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		if(gameData.OperatorMode == 0)
		{
			gameData.OperatorMode = 1;
			DataCenter.Instance.SaveGameData();
			UpdateOperator();
			
			SoundManager.Instance.PlayUnlockSound();
		}
	}
	void UpdateOperator()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		// Values other than 0 and 1 leave both options' visuals unchanged.
		if(gameData.OperatorMode == 0)
		{
			Op1BG.color = OpSelect;
			Op2BG.color = OpUnSelect;
			
			Op1OK.SetActive(true);
			Op2OK.SetActive(false);
			
		}
		else if(gameData.OperatorMode == 1)
		{
			Op1BG.color = OpUnSelect;
			Op2BG.color = OpSelect;
			
			Op1OK.SetActive(false);
			Op2OK.SetActive(true);
			
		}
	}

	void OnSetting()
	{
		EnableFunctionUI(0);
	}
	
	void OnTeam()
	{
		EnableFunctionUI(1);
	}
	void OnMoreGame()
	{


	}

	/// <summary>
	/// ButtonsBG holds two objects per tab: i*2 for the selected look and i*2+1 for the unselected
	/// look. With index 1, ButtonsBG[2] and [3] show tab 1 as selected, ButtonsBG[0] and [1] show
	/// tab 0 as unselected, and only functions[1] stays active.
	/// </summary>
	void EnableFunctionUI(int index)
	{
		for(int i=0;i<2;i++)
		{
			if(i == index)
			{

				ButtonsBG[i*2].SetActive(true);
				ButtonsBG[i*2+1].SetActive(false);
				functions[i].SetActive(true);
			}
			else
			{

				ButtonsBG[i*2].SetActive(false);
				ButtonsBG[i*2+1].SetActive(true);
				
				functions[i].SetActive(false);
			}
		}
	}
}
