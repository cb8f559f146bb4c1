/*
 * Passes a click on this grid slot, by its page-local Index, to the mission UI.
 */
using UnityEngine;

// 点击后更新主界面显示的物体
public class PropShowButton : PropShow
{
	public int Index;		// 索引

	void OnClickProp()
	{
        UIManager.Instance.missionUI.OnClickProp(Index);
	}
}
