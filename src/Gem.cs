/*
 * A valuable pickup whose collision adds one gem, counts mission progress and flashes the stone.
 * The first gem also shows a tutorial. The LOD range comes from its own public field.
 */
using UnityEngine;
public class Gem : ValuableObject
{
    public const int GemPropIndex = 10;
    public float LodDistance = 100;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        BaseUpdate();
    }
    protected override void BaseUpdate()
    {
        base.BaseUpdate();       
    }
    protected override void OnCollison()
    {
        base.OnCollison();       
        GameManager.Instance.AddGems(1);
        MissionManager.Instance.AddMissionNumber(MissionType.GetGems);
        GameManager.Instance.CurrentStone.PlayCollisionColorAnimation(new Color(0.55f,0,1), 1);
        if (!DataCenter.Instance.GetGameGuideData().HaveGuideGem)
        {
            CommonGuide.Instance.ShowGuide(Localization.Get("gameTutorial"), "宝石", Localization.Get("gemDesc"), string.Empty);
            // The flag is saved right away, so the tutorial appears only once across sessions.
            DataCenter.Instance.GetGameGuideData().HaveGuideGem = true;
            DataCenter.Instance.SaveGameGuideData();
        }
    }
    protected override float GetLodDistanceSqr()
    {
        // Uses this instance's field instead of the props table: 100 gives 10000.
        return LodDistance * LodDistance;
    }
}
