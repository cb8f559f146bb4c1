/*
 * Collectible gold: each frame runs the inherited spin and pull-toward-stone step, and on pickup
 * returns to the pool, adds one gold, counts toward the gold mission and flashes the stone yellow.
 */
using UnityEngine;

public class Gold : ValuableObject
{

    public const int GoldPropIndex = 9;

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
        GameManager.Instance.AddGold(1);
        MissionManager.Instance.AddMissionNumber(MissionType.GetGold);
        GameManager.Instance.CurrentStone.PlayCollisionColorAnimation(Color.yellow, 0.3f);
    }
}
