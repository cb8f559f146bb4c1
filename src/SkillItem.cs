/*
 * Shows one upgradeable skill row and handles buying its next level. Refresh picks the level and
 * upgrade table for the row's skill. The first three skills come from the current stone's data,
 * and the rest come from global game data. From these it fills in the title, description, price,
 * currency icon, stars and the affordability marker. Buying may open the shop and waits until it
 * closes. It then charges the price, raises the level, saves, and calls Refresh again to redraw.
 */
using UnityEngine;
using System.Collections;

public class SkillItem : MonoBehaviour {
	
	public Star[] stars;
	public UISprite SkillIcon;
	public UISprite UpgradeButtonSprite;
	public GameObject[] GoldAndGems;
	public UILabel skillTitle;
	public UILabel skillDetail;
	public GameObject canUpdate;
	public UILabel priceLable;
	public GameObject Complete;
	
	public Skill skill;
	/// <summary>
	/// Both fields are set by Refresh and read by the purchase path. nextLevelUpgrade stays null
	/// when the skill is at its top level.
	/// </summary>
	Upgrade nextLevelUpgrade;
	Upgrade curUpgrade;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns whether the next level is affordable right now. It returns false without changing
	/// anything when no stone is selected.
	/// </summary>
	public bool Refresh()
	{
		if(GameManager.Instance.CurrentStone == null)
		{
			return false;
		}
		StoneData stoneData = DataCenter.Instance.GetCurrentStoneData();
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		int stoneIndex = GameManager.Instance.CurrentStone.Index;
		StoneSkillUpgrade stoneUpgrade = DataCenter.Instance.StoneSkillUpdateConfigs[stoneIndex];
		BuffUpgrade buffUpgrade = DataCenter.Instance.BuffUpdateConfig;

		int level = -1;
		Upgrade[] upgrades = null;
		switch(skill)
		{
		case Skill.JumpHeight:
			level = stoneData.JumpLevel; 
			upgrades = stoneUpgrade.Jump;
			break;
		case Skill.SteeringSpeed:
			level = stoneData.SteerLevel;
			upgrades = stoneUpgrade.Steer;
			break;
		case Skill.InvinciDuration:
			level = stoneData.InvinciDurationLevel;
			upgrades = stoneUpgrade.InvinciDuration;
			break;
		case Skill.RapidPowerBar:
			level = gameData.RapidPowerBarLevel;
			upgrades = buffUpgrade.RapidPowerBar;
			break;
		case Skill.LessSpikes:
			level = gameData.LessSpikesLevel;
			upgrades = buffUpgrade.LessSpikes;
			break;
		case Skill.CoinSucker:
			level = gameData.CoinSuckerLevel;
			upgrades = buffUpgrade.CoinSucker;
			break;
		case Skill.InvinciSize:
			level = gameData.InvinciSizeLevel;
			upgrades = buffUpgrade.InvinciSize;
			break;
		case Skill.GemFrequency:
			level = gameData.GemFrequencyLevel;
			upgrades = buffUpgrade.GemFrequency;
			break;
		case Skill.YETIStorm:
			level = gameData.YETIStormLevel;
			upgrades = buffUpgrade.YETIStorm;
			break;
		case Skill.DUDMines:
			level = gameData.DUDMinesLevel;
			upgrades = buffUpgrade.DUDMines;
			break;
		}

		skillTitle.text = Localization.Localize(skill.ToString());

		nextLevelUpgrade = null;
		// Entry level in the table is the current upgrade, and entry level+1 is the next one. A
		// table of length 6 gives maxLevel 5, so levels 0–4 can still be bought.
		curUpgrade = upgrades[level];
		
		int maxLevel = upgrades.Length - 1;
		if(level < maxLevel)
		{
			nextLevelUpgrade = upgrades[level + 1];
			
			showGoldOrGem(nextLevelUpgrade.IsGold);

			Complete.SetActive(false);
			priceLable.text = Utility.GetFormatNumber(nextLevelUpgrade.Number);
			
			// The two sprite names mark whether the button offers an upgrade or shows that the
			// skill is complete.
			UpgradeButtonSprite.spriteName = "右边标签_1";
		}
		else
		{
			GoldAndGems[0].SetActive(false);
			GoldAndGems[1].SetActive(false);
			priceLable.text = string.Empty;
			Complete.SetActive(true);
			
			UpgradeButtonSprite.spriteName = "右边标签_0";
		}

		UpdateStars(maxLevel, level);
		
		string desc = Localization.Localize(skill.ToString() + "Desc");
		// If the localized description contains '%', the increase is scaled by 100, so 0.15 shows
		// as 15.
		bool IsPercent = desc.Contains("%");
		skillDetail.text = string.Format(desc,Utility.Float2Int(curUpgrade.Increase * (IsPercent?100:1)));
		// The character after the first '}' in the description is added to the next-level text.
		// For example, "{0}%" carries its '%' unit over.
		int unitIndex = desc.IndexOf('}')+1;
		if(nextLevelUpgrade != null)
			skillDetail.text += "\n"+string.Format(Localization.Localize("SkillNextDesc") +(unitIndex < desc.Length ? desc[unitIndex].ToString() : ""),nextLevelUpgrade.Increase * (IsPercent?100:1));
		
		
		// The marker is active only when a next level exists and the matching currency covers its
		// price. The return value reads this marker back.
		if(nextLevelUpgrade == null)
			canUpdate.SetActive(false);
		else if(nextLevelUpgrade.IsGold)
			canUpdate.SetActive(gameData.gold.Value >= nextLevelUpgrade.Number);
		else
			canUpdate.SetActive(gameData.gems.Value >= nextLevelUpgrade.Number);

		return canUpdate.activeSelf;
	}


	void AddSkillLevel()
	{
		StoneData stoneData = DataCenter.Instance.GetCurrentStoneData();
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		int stoneIndex = GameManager.Instance.CurrentStone.Index;
		StoneSkillUpgrade stoneUpgrade = DataCenter.Instance.StoneSkillUpdateConfigs[stoneIndex];
		BuffUpgrade buffUpgrade = DataCenter.Instance.BuffUpdateConfig;
		
		switch(skill)
		{
		case Skill.JumpHeight:
			stoneData.JumpLevel ++; 
			break;
		case Skill.SteeringSpeed:
			stoneData.SteerLevel ++;
			break;
		case Skill.InvinciDuration:
			stoneData.InvinciDurationLevel ++;
			break;
		case Skill.RapidPowerBar:
			gameData.RapidPowerBarLevel ++;
			break;
		case Skill.LessSpikes:
			gameData.LessSpikesLevel ++;
			break;
		case Skill.CoinSucker:
			gameData.CoinSuckerLevel ++;
			break;
		case Skill.InvinciSize:
			gameData.InvinciSizeLevel ++;
			break;
		case Skill.GemFrequency:
			gameData.GemFrequencyLevel ++;
			break;
		case Skill.YETIStorm:
			gameData.YETIStormLevel ++;
			break;
		case Skill.DUDMines:
			gameData.DUDMinesLevel ++;
			break;
		}
		DataCenter.Instance.SaveAllData();
		Refresh();

		SoundManager.Instance.PlaySkillUpSound();
		PrefabManager.Instance.CreateUIEffect(0,skillDetail.gameObject);
	}
	/// <summary>
	/// Any guide overlay is hidden first, even when the skill is already at its top level.
	/// </summary>
	void OnBuy()
	{
		UIManager.Instance.guideUI.HideAllGuide();

		if(nextLevelUpgrade == null)
			return ;
		StartCoroutine(_OnBuy());
	}


	/// <summary>
	/// When funds are short, the shop opens and the coroutine waits for it to close. It then checks
	/// the funds again, so a purchase made in the shop can complete the upgrade, while closing the
	/// shop without buying leaves the skill unchanged.
	/// </summary>
	IEnumerator _OnBuy()
	{
		SafeGameData gameData = DataCenter.Instance.GetGameData();
		if(nextLevelUpgrade.IsGold && gameData.gold.Value < nextLevelUpgrade.Number)
		{
			UIManager.Instance.commonUI.ShowShop(true);
		}
		else if(!nextLevelUpgrade.IsGold && gameData.gems.Value < nextLevelUpgrade.Number)
		{
			UIManager.Instance.commonUI.ShowShop(true);
		}

		while(UIManager.Instance.commonUI.ShopVisible)
			yield return null;

		if(nextLevelUpgrade.IsGold)
		{
			if(gameData.gold.Value >= nextLevelUpgrade.Number)
			{
				GameManager.Instance.AddGold(-nextLevelUpgrade.Number);
				// Only the gold path saves the game data here. Both paths then reach
				// AddSkillLevel, which calls SaveAllData.
				DataCenter.Instance.SaveGameData();
				AddSkillLevel();
			}
		}
		else
		{
			if(gameData.gems.Value >= nextLevelUpgrade.Number)
			{
				GameManager.Instance.AddGems(-nextLevelUpgrade.Number);
				AddSkillLevel();
			}
		}
	}


	void showGoldOrGem(bool showGold)
	{
		GoldAndGems[0].SetActive(false);
		GoldAndGems[1].SetActive(false);
		if(showGold)
			GoldAndGems[0].SetActive(true);
		else
			GoldAndGems[1].SetActive(true);
	}

	/// <summary>
	/// One star slot is used per purchasable level, and any extra slots are hidden. For example,
	/// with maxLevel 5 and level 2, stars 0–1 get Show(false), stars 2–4 get Show(true), and stars
	/// 5 and up are deactivated. If maxLevel is above 6, nothing is changed.
	/// </summary>
	void UpdateStars(int maxLevel, int currentLevel)
	{
		if(maxLevel > 6)
			return ;
		for(int i=0;i<stars.Length;i++)
		{
			if(i <= maxLevel - 1)
			{
				stars[i].Show(false);
				if(i >= currentLevel)
					stars[i].Show(true);
			}
			else
			{
				stars[i].gameObject.SetActive(false);
			}
		}
	}
	
}
