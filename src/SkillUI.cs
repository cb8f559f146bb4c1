/*
 * Holds the skill rows, refreshes them together and reports whether any can be upgraded. When
 * enabled, it also runs the one-time skill and buff guides based on saved guide flags.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List of skill rows; the first-time guides go through UIManager's GuideUI overlay.
/// </summary>
public class SkillUI : MonoBehaviour {

	public SkillItem[] AllSkillItems;
	public GameObject ScrollView;
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{

		GameGuideData guideData = DataCenter.Instance.GetGameGuideData();
		if(!guideData.HaveGuideSkill)
		{
			UIManager.Instance.guideUI.GuideUIObject(AllSkillItems[0].gameObject, true);
			guideData.HaveGuideSkill = true;
			DataCenter.Instance.SaveGameGuideData();
		}
		
		// Rows 3 to 9 are enabled only when HaveGuideBuff is not -1, so a value of -1 locks those
		// rows.
		for(int i=3;i<10;i++)
		{
			Utility.EnableButton(AllSkillItems[i].gameObject, guideData.HaveGuideBuff != -1);
		}
		// The buff guide runs once, when HaveGuideBuff is 0 and HaveGuideSpin is 1. It sets the
		// scroll view's position and its panel clip offset together so that row 8 is in view,
		// updates the scrollbars, points the guide at that row, and stores 1.
		if(guideData.HaveGuideBuff == 0 && guideData.HaveGuideSpin == 1)
		{
			ScrollView.transform.localPosition = new Vector3(0,1509,0);
			Vector2 temp = ScrollView.GetComponent<UIPanel>().clipOffset;;
			temp.y = -1237;
			ScrollView.GetComponent<UIPanel>().clipOffset = temp;
			ScrollView.GetComponent<UIScrollView>().UpdateScrollbars(false);
			UIManager.Instance.guideUI.GuideUIObject(AllSkillItems[8].gameObject, true);
			guideData.HaveGuideBuff = 1;
			DataCenter.Instance.SaveGameGuideData();
		}
		SoundManager.Instance.PlayOpenUISound(true);
	}
	void OnDisable()
	{
		SoundManager.Instance.PlayOpenUISound(false);
	}

	public bool Refresh()
	{
		SkillItem[] AllSkillItems = this.AllSkillItems;
		
		bool result = false;
		// Every row is refreshed with no early exit, so all rows are redrawn even after one
		// reports true.
		foreach(SkillItem skillItem in AllSkillItems)
		{
			if(skillItem.Refresh())
				result = true;
				
		}
		return result;
	}



	/// <summary>
	/// Uses a row's Refresh to test whether it can be upgraded, which also redraws that row. Row 0
	/// is the first skill and row 3 is the first buff.
	/// </summary>
	public bool IsFirstSkillCanUpgrade()
	{
		return AllSkillItems[0].Refresh();
	}
	public bool IsFirstBuffCanUpgrade()
	{
		return AllSkillItems[3].Refresh();
	}

}
