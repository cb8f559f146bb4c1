/// <summary>
/// Prop indices named in code; the value is the index into the prop table and PrefabManager.AllProps.
/// </summary>
public enum PropDefine
{
    Mine = 1,       // Mine.MinePropIndex
    Spikes = 2,     // ThornObject.ThornObjectPropIndex
    Tank = 4,       // Tank.TankPropIndex
    Gold = 9,
    BlackGem = 10,  // Gem.GemPropIndex
    YETIStorm = 43  // BaseObject.YETI
}
