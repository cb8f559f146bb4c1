using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List of skill rows plus the first-time guide overlay that lifts guided widgets above a dark
/// background.
/// </summary>
public class SkillUI : MonoBehaviour {

	public SkillItem[] AllSkillItems;
	public GameObject ScrollView;
	
	public GameObject guideBlackBG;
	public GameObject guideObject;
	public GuideArrow guideArrow;
	public int GuideDepthOffset = 30;
	
	List<GameObject> CurrentGuidedObjects = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{

		GameGuideData guideData = DataCenter.Instance.GetGameGuideData();
		// The skill guide runs once: on first opening it points at the first row and the flag is
		// saved.
		if(!guideData.HaveGuideSkill)
		{
			GuideUIObject(AllSkillItems[0].gameObject, true);
			guideData.HaveGuideSkill = true;
			DataCenter.Instance.SaveGameGuideData();
		}
		
		// Rows 3 to 9 are disabled until HaveGuideBuff leaves -1, so at least ten skill items are
		// required.
		for(int i=3;i<10;i++)
		{
			Utility.EnableButton(AllSkillItems[i].gameObject, guideData.HaveGuideBuff != -1);
		}
		if(guideData.HaveGuideBuff == 0 && guideData.HaveGuideSpin == 1)
		{
			// Scrolls the list so row 8 is visible; position and clipOffset move together so the
			// panel clipping matches the moved content.
			ScrollView.transform.localPosition = new Vector3(0,1509,0);
			Vector2 temp = ScrollView.GetComponent<UIPanel>().clipOffset;;
			temp.y = -1237;
			ScrollView.GetComponent<UIPanel>().clipOffset = temp;
			ScrollView.GetComponent<UIScrollView>().UpdateScrollbars(false);
			GuideUIObject(AllSkillItems[8].gameObject, true);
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
		foreach(SkillItem skillItem in AllSkillItems)
		{
			if(skillItem.Refresh())
				result = true;
				
		}
		return result;
	}



	public bool IsFirstSkillCanUpgrade()
	{
		return AllSkillItems[0].Refresh();
	}
	public bool IsFirstBuffCanUpgrade()
	{
		return AllSkillItems[3].Refresh();
	}

	/// <summary>
	/// Raising depth by GuideDepthOffset draws the guided widgets above the black background;
	/// hiding subtracts the same amount. The list keeps each object from being shifted twice.
	/// </summary>
	public void GuideUIObject(GameObject objectToGuide, bool show)
	{
		if(show )
		{
			guideBlackBG.SetActive(true);
			guideObject.SetActive(true);
		}

		// Pause follows show even when the object is already guided or not in the list.
		GameManager.Instance.Pause(show);
		guideArrow.transform.parent.gameObject.SetActive(show);
		UIWidget[] widgets = objectToGuide.GetComponentsInChildren<UIWidget>();
		if(show)
		{
			if(CurrentGuidedObjects.Contains(objectToGuide))
			{
				return ;
			}
			CurrentGuidedObjects.Add(objectToGuide);
			

			guideArrow.trackObject = objectToGuide;
			
			foreach(UIWidget temp in widgets)
			{
				temp.depth += GuideDepthOffset;
			}
		}
		else
		{
			if(!CurrentGuidedObjects.Contains(objectToGuide))
			{
				return ;
			}
			CurrentGuidedObjects.Remove(objectToGuide);
			
			foreach(UIWidget temp in widgets)
			{
				temp.depth -= GuideDepthOffset;
			}
		}
	}
	
	public void HideAllGuide()
	{
		// Each call removes index 0 from the list, so the loop ends once every guided object is
		// restored.
		while(CurrentGuidedObjects.Count > 0)
		{
			GuideUIObject(CurrentGuidedObjects[0],false);
		}
		
		guideBlackBG.SetActive(false);
		guideObject.SetActive(false);
	}
}
