// The example host's placeholder prefabs: stones, props, broken props, blocks, effects and sounds,
// made in code with the game's scripts and colliders and no art.
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public static partial class SceneBuilder
{
    // Prop.propType in Resources/PropConfig.json: which script a prop prefab carries.
    public const int KindMine = 1, KindThorn = 2, KindTank = 3, KindAnimate = 4,
        KindMove = 5, KindRush = 6, KindGold = 7, KindGem = 8;

    /// <summary>
    /// The effect prefabs are indexed 0 to 12; MakeEffect gives each index its script, and
    /// FillPrefabManager makes one prefab per index.
    /// </summary>
    public const int EffectCount = 13;      // PrefabManager.CreateEffect uses 0..12
    public const int AudioClipCount = 89;   // SoundManager uses up to 88
    const int BrokenPropCount = 4;
    // BaseObject.BrokenBigGold clones AllProps[74] for each gold a broken prop gives (GenerateGoldNumber).
    public const int BigGoldPropIndex = 74;

    /// <summary>
    /// Fills the PrefabManager in the order its arrays depend on: configs first, then props, the
    /// big gold, broken props, stones, effects and sound clips. A tank reads a prop made before it,
    /// so props must come before anything that clones them. BuildObjects calls this before the
    /// track blocks are built.
    /// </summary>
    static void FillPrefabManager(PrefabManager pm)
    {
        pm.StoneSkillConfig = new TextAsset[] { Text("StoneSkill0"), Text("StoneSkill1") };
        pm.StoneMissionConfigs = new TextAsset[] { Text("StoneMission0"), Text("StoneMission1") };
        pm.BuffUpdateConfig = Text("BuffUpgrade");
        pm.PropConfig = Text("PropConfig");
        // The props are read from the same PropConfig text the PrefabManager now holds, so prefab
        // i is made from the config's entry i.
        Prop[] props = JsonReader.Deserialize<Prop[]>(pm.PropConfig.text);

        // The array is at least 75 long, so the big gold has a slot even when the config lists
        // fewer props. With 40 config entries, slots 40 to 73 stay null.
        pm.AllProps = new GameObject[Mathf.Max(props.Length, BigGoldPropIndex + 1)];
        for (int i = 0; i < props.Length; i++)
        {
            // Props are made in index order, and each call sees the array filled so far, which
            // MakeProp uses to find the tank's mine.
            pm.AllProps[i] = Prefab(MakeProp(i, props[i], pm.AllProps));
        }
        // This runs after the loop, so the big gold replaces whatever prop the config had at index
        // 74.
        pm.AllProps[BigGoldPropIndex] = Prefab(MakeBigGold());
        pm.BrokenProps = new GameObject[BrokenPropCount];
        for (int i = 0; i < BrokenPropCount; i++)
        {
            // Each broken prop is four pieces, 0.5 units wide and of mass 10, laid out with spread
            // 1.
            pm.BrokenProps[i] = Prefab(MakePieces("BrokenProp" + i, 4, 0.5f, 10, 1f));
        }

        pm.InvincibleStonePrefab = Prefab(MakeModel("InvincibleStone", false));
        pm.AnimInvincibleStonePrefab = Prefab(MakeModel("AnimInvincibleStone", true));
        // The two stones differ only in scale (1 and 1.2) and mass (5000 and 6000). The first
        // argument also becomes the stone's Stone.Index.
        pm.AllStones = new GameObject[] { Prefab(MakeStone(0, 1f, 5000)), Prefab(MakeStone(1, 1.2f, 6000)) };

        pm.AllEffects = new GameObject[EffectCount];
        for (int i = 0; i < EffectCount; i++)
        {
            pm.AllEffects[i] = Prefab(MakeEffect(i));
        }

        pm.AllAudioClips = new AudioClip[AudioClipCount];
        for (int i = 0; i < AudioClipCount; i++)
        {
            // A silent mono clip at 22050 Hz. Its sample count sets the length SoundLength picks:
            // 30 s is 661500 samples and 0.5 s is 11025.
            pm.AllAudioClips[i] = AudioClip.Create("Sound" + i, (int)(SoundLength(i) * 22050), 1, 22050, false);
        }
    }

    /// <summary>
    /// Registers the object as a prefab with the engine and returns the same object, so a build
    /// call can be wrapped inline.
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        EngineHost.MakePrefab(root);
        return root;
    }

    // Music: 81 fly, 82 menu, 83 invincible, 86 run, 87 dying, 88 end of run; the rest are effects.
    static float SoundLength(int index)
    {
        // The blank clips differ only in length: the music indices run 30 seconds, 88 runs 4, and
        // every other index runs half a second.
        switch (index)
        {
            case 81: case 82: case 83: case 86: case 87: return 30f;
            case 88: return 4f;
            default: return 0.5f;
        }
    }

    // ---- stones ----

    static GameObject MakeStone(int index, float scale, float mass)
    {
        GameObject stone = new GameObject("Stone" + index);
        // The layer is set before the Child calls below, because Child copies the parent's layer,
        // so the logo children are on the stone layer too.
        stone.layer = Scene.StoneLayer;
        stone.transform.localScale = Vector3.one * scale;
        // The stone's body starts kinematic, and its 0.05 drag is the only damping set here.
        Body(stone, mass, true).drag = 0.05f;
        Sphere(stone, 1f, false);
        Mesh(stone);
        stone.AddComponent<DontGoThroughThings>();
        Stone script = stone.AddComponent<Stone>();
        script.Index = index;
        // Both logos hang 1.6 units above the stone's centre and start hidden.
        script.LogoGo = Child(stone, "ChineseStoneLogo", new Vector3(0, 1.6f, 0));
        script.EnglishLogoGo = Child(stone, "EnglishStoneLogo", new Vector3(0, 1.6f, 0));
        script.LogoGo.SetActive(false);
        script.EnglishLogoGo.SetActive(false);

        // The dying stone is a separate bare prefab with a mesh only, with no body or collider.
        GameObject dying = new GameObject("DyingStone" + index);
        Mesh(dying);
        script.DyingStonePrefab = Prefab(dying);
        // The broken stone is six 0.6-unit pieces of mass 50. Their spread follows the stone's
        // scale, so the 1.2 stone breaks into a wider ring.
        GameObject broken = MakePieces("BrokenStone" + index, 6, 0.6f, 50, scale);
        // With true, GetComponentsInChildren also returns the root's own Transform and inactive
        // children, so the root and all six pieces move to the broken-stone layer.
        foreach (Transform t in broken.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = Scene.BrokenStone;
        }
        script.BrokenStonePrefab = Prefab(broken);
        return stone;
    }

    // The invincible stone models: a mesh child; the animated one plays "Invincible" on its Animator.
    static GameObject MakeModel(string name, bool animated)
    {
        GameObject root = new GameObject(name);
        // The Animator goes on the root, above the mesh child.
        if (animated) root.AddComponent<Animator>();
        Mesh(Child(root, "Mesh"));
        return root;
    }

    // Pieces that fly apart: a broken prop or the broken stone.
    static GameObject MakePieces(string name, int count, float size, float mass, float spread)
    {
        GameObject root = new GameObject(name);
        for (int i = 0; i < count; i++)
        {
            // Pieces are spaced evenly around a circle; with count 4 the angles are 0, 90, 180 and
            // 270 degrees.
            float angle = i * Mathf.PI * 2 / count;
            // The offset is (cos, 0.5, sin) scaled by half the spread, so piece 0 of a broken prop
            // (spread 1) sits at (0.5, 0.25, 0).
            GameObject piece = Child(root, "Piece" + i, new Vector3(Mathf.Cos(angle), 0.5f, Mathf.Sin(angle)) * 0.5f * spread);
            // The bodies are not kinematic, so physics moves the pieces as soon as a clone exists.
            Body(piece, mass, false);
            Box(piece, Vector3.zero, Vector3.one * size, false);
            Mesh(piece);
        }
        return root;
    }

    // ---- props ----

    static GameObject MakeProp(int index, Prop prop, GameObject[] made)
    {
        // A config name starting with "prop" loses those four letters, so "propBarrel" gives
        // "Barrel". A missing or different name falls back to "Prop" plus the index.
        string name = (prop.Name != null && prop.Name.StartsWith("prop")) ? prop.Name.Substring(4) : "Prop" + index;
        GameObject root = new GameObject(name);
        GameObject mesh = Child(root, "Mesh");
        Mesh(mesh);
        BaseObject script = null;
        // Every branch, the default included, assigns script, which the index assignment after the
        // switch relies on.
        switch (prop.propType)
        {
            case KindMine:
                {
                    Mine mine = root.AddComponent<Mine>();
                    // A mine is a kinematic body of mass 2000 with a solid sphere of radius 0.8.
                    Body(root, 2000, true);
                    Sphere(root, 0.8f, false);
                    script = mine;
                    break;
                }
            case KindThorn:
                {
                    // The thorn's hit box is on a Spikes child carrying Thorn. It is 3 wide, 0.6
                    // high and 1 deep, with its base at the root.
                    script = root.AddComponent<ThornObject>();
                    GameObject spikes = Child(root, "Spikes");
                    Box(spikes, new Vector3(0, 0.3f, 0), new Vector3(3, 0.6f, 1), false);
                    spikes.AddComponent<Thorn>();
                    break;
                }
            case KindTank:
                {
                    Tank tank = root.AddComponent<Tank>();
                    root.AddComponent<Animator>();
                    Body(root, 10000, true);
                    Box(root, new Vector3(0, 1, 0), new Vector3(3, 2, 4), false);
                    // Two markers point out toward negative z: the first 2.5 units out at height
                    // 2, the second 4.5 out at height 2.4.
                    tank.FireFrom = new Transform[] {
                        Child(root, "FireFrom", new Vector3(0, 2, -2.5f)).transform,
                        Child(root, "FireTo", new Vector3(0, 2.4f, -4.5f)).transform };
                    // This reads from props already made, so it is set only when
                    // Mine.MinePropIndex is lower than this tank's index; otherwise it stays null.
                    tank.MinePrefab = made[Mine.MinePropIndex];
                    script = tank;
                    AddStoneCollision(root, tank);
                    break;
                }
            case KindGold:
            case KindGem:
                {
                    // Gold and gem share one build: a mesh and a trigger sphere of radius 0.7,
                    // both 0.8 above the root, on a kinematic body of mass 1.
                    script = prop.propType == KindGold ? (BaseObject)root.AddComponent<Gold>() : root.AddComponent<Gem>();
                    mesh.transform.localPosition = new Vector3(0, 0.8f, 0);
                    Body(root, 1, true);
                    SphereCollider sphere = Sphere(root, 0.7f, true);
                    sphere.center = new Vector3(0, 0.8f, 0);
                    break;
                }
            case KindRush:
                {
                    // A rush prop is a kinematic body of mass 500 with a solid 1.2 by 1.5 by 2 box
                    // resting on its base.
                    RushObject rush = root.AddComponent<RushObject>();
                    Body(root, 500, true);
                    Box(root, new Vector3(0, 0.75f, 0), new Vector3(1.2f, 1.5f, 2f), false);
                    script = rush;
                    break;
                }
            default:
                {
                    // Standing props: unstable ones are triggers the stone smashes, stable ones are solid.
                    if (prop.propType == KindAnimate)
                    {
                        root.AddComponent<Animator>();
                        script = root.AddComponent<AnimateObject>();
                    }
                    else if (prop.propType == KindMove)
                    {
                        script = root.AddComponent<MoveObject>();
                    }
                    else
                    {
                        script = root.AddComponent<StaticObject>();
                    }
                    // Size grows with baseScore, capped at 150: a score of 0 gives 1, 75 gives 2,
                    // and 150 or more gives 3.
                    float size = 1f + Mathf.Min(prop.baseScore, 150) / 75f;
                    Body(root, 1, true);
                    // The box's centre is half its size up, so its base rests at the root. It is a
                    // trigger when the prop is not stable.
                    Box(root, new Vector3(0, size / 2, 0), Vector3.one * size, !prop.IsStable);
                    AddStoneCollision(root, script);
                    break;
                }
        }
        // The script is given its own index into AllProps.
        script.prop = index;
        return root;
    }

    // The gold a broken prop throws out ahead of the stone: a solid ball that lands on the track
    // and is collected when the stone touches it.
    static GameObject MakeBigGold()
    {
        GameObject root = new GameObject("BigGold");
        Mesh(Child(root, "Mesh"));
        // Unlike the props, this body is not kinematic, so the big gold falls under physics.
        Body(root, 5, false);
        Sphere(root, 0.5f, false);
        root.AddComponent<BigGold>();
        return root;
    }

    static void AddStoneCollision(GameObject go, BaseObject parent)
    {
        // Only the tank and the standing props get this component; it points the collider's object
        // at the prop's script.
        go.AddComponent<StoneCollision>().ParentObject = parent;
    }

    // ---- blocks ----

    public const float BlockLength = 60f;
    /// <summary>
    /// The ground, cliff and End marker of every block use these: the track runs 60 along z and is
    /// 16 wide.
    /// </summary>
    public const float BlockWidth = 16f;

    // A block named in SceneConfig: ground on layer 9 with start and end markers, a cliff below it;
    // some names add a gap, a swamp, a faster track, and the groups the config's props use.
    static GameObject MakeBlock(string name, SceneConfig config)
    {
        GameObject root = new GameObject(name);
        Block block = root.AddComponent<Block>();
        block.start = Child(root, "Start", Vector3.zero);
        // End sits one BlockLength ahead of Start along z.
        block.end = Child(root, "End", new Vector3(0, 0, BlockLength));
        // Only this block name changes BlockSpeed.
        if (name == "BlockFast") block.BlockSpeed = 1.3f;

        if (name == "BlockGap")
        {
            // The gap block has no ground from z 28 to 36. A trigger Cliff 8 long, centred at z 32
            // and 2.5 below the surface, fills that hole.
            Ground(root, "Ground", 0, 28);
            Ground(root, "Ground2", 36, BlockLength);
            GameObject gap = Child(root, "GapCliff");
            Box(gap, new Vector3(0, -2.5f, 32), new Vector3(BlockWidth, 2, 8), true);
            gap.AddComponent<Cliff>();
        }
        else
        {
            Ground(root, "Ground", 0, BlockLength);
        }
        if (name == "BlockSwamp")
        {
            GameObject swamp = Child(root, "Swamp");
            // The swamp trigger covers z 20 to 40 across the full width, from the surface up to
            // one unit high.
            Box(swamp, new Vector3(0, 0.5f, 30), new Vector3(BlockWidth, 1, 20), true);
            swamp.AddComponent<Swamp>();
        }

        // Off the sides of the track lies the cliff.
        GameObject cliff = Child(root, "Cliff");
        // This trigger is six track widths (96) across and one block long, spanning y -16 to -8,
        // well below the ground.
        Box(cliff, new Vector3(0, -12, BlockLength / 2), new Vector3(BlockWidth * 6, 8, BlockLength), true);
        cliff.AddComponent<Cliff>();

        // Adds one Group child, with probability 0.6, for each distinct group index that the
        // config's props use in blocks of this name.
        foreach (int groupIndex in GroupsOf(name, config))
        {
            Group group = Child(root, "Group" + groupIndex).AddComponent<Group>();
            group.GroupIndex = groupIndex;
            group.GroupProbability = 0.6f;
        }
        return root;
    }

    static void Ground(GameObject block, string name, float fromZ, float toZ)
    {
        // The layer is set after Child, so only the ground objects are on the block layer and the
        // block root keeps its own.
        GameObject ground = Child(block, name);
        ground.layer = Scene.BlockLayer;
        // A centre at y -1 with height 2 puts the top face at y 0. With fromZ 36 and toZ 60, the
        // box is 24 long and centred at z 48.
        Box(ground, new Vector3(0, -1, (fromZ + toZ) / 2), new Vector3(BlockWidth, 2, toZ - fromZ), false);
        Mesh(ground);
    }

    static List<int> GroupsOf(string blockName, SceneConfig config)
    {
        List<int> groups = new List<int>();
        // This is a copy of AllBlocks, so adding the start block leaves the config unchanged.
        List<BlockConfig> blocks = new List<BlockConfig>(config.AllBlocks);
        blocks.Add(config.startBlock);
        foreach (BlockConfig b in blocks)
        {
            if (b.BlockPrefabName != blockName) continue;
            foreach (PropConfig p in b.AllProps)
            {
                // Negative group indices mean no group and are skipped. An index used in several
                // blocks with the same prefab name is added once.
                if (p.GroupIndex >= 0 && !groups.Contains(p.GroupIndex)) groups.Add(p.GroupIndex);
            }
        }
        return groups;
    }

    // ---- effects ----

    // 0 UI unlock, 1 hit, 2 smash, 3 landing, 4/5 tails, 6 new record, 7/8 flying, 9 broken stone,
    // 10 ring, 11 surroundings, 12 mine blast. One-shot effects remove themselves as particles do.
    static GameObject MakeEffect(int index)
    {
        GameObject effect = new GameObject("Effect" + index);
        // Track effects 4, 5, 7, 8 and 11 get StoneTrackEffect, 10 gets the ring, and 6 stays bare
        // with no lifetime. Every other index is removed by EffectLifetime.
        switch (index)
        {
            case 4: case 5: case 7: case 8: case 11:
                effect.AddComponent<StoneTrackEffect>();
                break;
            case 10:
                effect.AddComponent<StoneRingEffect>();
                break;
            case 6:
                break;
            default:
                effect.AddComponent<EffectLifetime>();
                break;
        }
        return effect;
    }
}

// Stand-in for a one-shot particle effect's end: the effect object goes once its particles would.
public class EffectLifetime : MonoBehaviour
{
    /// <summary>
    /// Seconds from Start until the effect object is destroyed.
    /// </summary>
    public float LifeTime = 2f;

    void Start()
    {
        // The delay counts from the first frame the object is active, so each clone lives its own
        // two seconds.
        Destroy(gameObject, LifeTime);
    }
}
