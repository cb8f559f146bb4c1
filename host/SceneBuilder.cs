// The example host's scene: what the game's Unity scene holds, built in code with blank placeholder
// objects (no art). The program and the tests both load the game through SceneBuilder.Build.
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class SceneOptions
{
    public StoneLanguange Language = StoneLanguange.EN;
    // GameDataServer.ServerFileURL: the rank server's address file (RankServer.AddressFileUrl).
    public string ServerFileUrl;
    // The simulated screen the UI is laid out for (Screen.width/height when those are set).
    public int ScreenWidth = 720;
    public int ScreenHeight = 1280;
    // Random's seed, so a typed session replays the same run.
    public int Seed = 1;
}

// What the scene holds, for the program and the tests.
public class BuiltScene
{
    public GameManager GameManager;
    public GameObject UIRoot;
    public int ScreenWidth, ScreenHeight;
}

public static partial class SceneBuilder
{
    public const string UIRootName = "UIRoot";
    const int UILayer = 8;

    // Loads the game's scene in a fresh engine (the PlayerPrefs file stays); the first frames
    // (EngineHost.Step) then run the story intro.
    public static BuiltScene Build(SceneOptions o)
    {
        if (o == null) o = new SceneOptions();
        EngineHost.Reset();
        UnityEngine.Random.InitState(o.Seed);
        BuiltScene scene = new BuiltScene();
        EngineHost.LoadScene(() => BuildObjects(o, scene));
        return scene;
    }

    static void BuildObjects(SceneOptions o, BuiltScene scene)
    {
        scene.ScreenWidth = Screen.width > 0 ? Screen.width : o.ScreenWidth;
        scene.ScreenHeight = Screen.height > 0 ? Screen.height : o.ScreenHeight;
        // Static captions are written in the chosen language (GameManager.Awake sets it as well).
        Localization.language = o.Language.ToString();

        // The server's port is new at each start, so a cached address would be stale.
        if (!string.IsNullOrEmpty(o.ServerFileUrl) && PlayerPrefs.HasKey("ServerURL"))
        {
            PlayerPrefs.DeleteKey("ServerURL");
        }

        SceneConfig sceneConfig = JsonReader.Deserialize<SceneConfig>(Text("SceneConfig").text);

        // The managers. PrefabManager comes first: DataCenter reads its configs on first use.
        GameObject gm = new GameObject("GameManager");
        PrefabManager prefabs = gm.AddComponent<PrefabManager>();
        GameManager game = gm.AddComponent<GameManager>();
        scene.GameManager = game;
        game.BaseInvincibleScore = 50;
        game.InvincibleTime = 6f;
        game.ProtectedTime = 2f;
        game.ContinueGameTime = 5f;
        game.NotControlTime = 1.5f;
        game.CurrentLanuage = o.Language;
        SocialPlatformManager social = gm.AddComponent<SocialPlatformManager>();
        social.SinaWeiboAppKey = "stone-weibo";
        social.FacebookAppKey = "stone-facebook";
        gm.AddComponent<SinaWeiboOpenAPI>();
        GameDataServer server = gm.AddComponent<GameDataServer>();
        server.ServerFileURL = o.ServerFileUrl ?? string.Empty;
        gm.AddComponent<StoneStoreAndroid>();
        AdManager ad = gm.AddComponent<AdManager>();
        ad.AppKey = "stone-ads";
        ad.enableAd = true;
        gm.AddComponent<SafeVarManager>();
        gm.AddComponent<SoundManager>();

        FillPrefabManager(prefabs);

        // The world: track, camera, sky, light, shadow.
        GameObject sceneGo = new GameObject("Scene");
        Scene track = sceneGo.AddComponent<Scene>();
        track.startBlockPosition = new Vector3(0, 0, -20);
        track.stoneStartPosition = new Vector3(0, 1, 0);
        sceneGo.AddComponent<ScenePrebuild>();
        foreach (string blockName in BlockNames(sceneConfig))
        {
            GameObject block = MakeBlock(blockName, sceneConfig);
            EngineHost.MakePrefab(block);
            Resources.Register(blockName, block);
        }

        GameObject camGo = new GameObject("SceneCamera");
        Camera cam = camGo.AddComponent<Camera>();
        cam.fieldOfView = 60;
        SceneCamera sceneCamera = camGo.AddComponent<SceneCamera>();
        sceneCamera.mainCamera = cam;
        sceneCamera.GameCameraRotationX = 25;
        sceneCamera.UICameraRotationX = 10;
        sceneCamera.UICameraLookAtDown = 0.5f;

        GameObject sky = new GameObject("Sky");
        Sky skyScript = sky.AddComponent<Sky>();
        skyScript.MainCamera = cam;
        skyScript.HeightOffset = 0;

        GameObject sun = new GameObject("SunLight");
        SunLight sunLight = sun.AddComponent<SunLight>();
        sunLight.UIDirection = new Vector3(50, -30, 0);
        sunLight.GameDirection = new Vector3(60, 30, 0);

        GameObject shadow = new GameObject("ShadowProjector");
        shadow.AddComponent<ShadowProjector>();

        BuildUI(scene);
    }

    // A config file from Resources/ as the TextAsset the scene assigns.
    static TextAsset Text(string name)
    {
        TextAsset asset = Resources.Load(name) as TextAsset;
        if (asset == null) throw new InvalidOperationException("Resources/" + name + " is missing");
        return asset;
    }

    static IEnumerable<string> BlockNames(SceneConfig config)
    {
        List<string> names = new List<string>();
        names.Add(config.startBlock.BlockPrefabName);
        foreach (BlockConfig b in config.AllBlocks)
        {
            if (!names.Contains(b.BlockPrefabName)) names.Add(b.BlockPrefabName);
        }
        return names;
    }

    // ---- small helpers for building trees ----

    static GameObject Child(GameObject parent, string name, Vector3 localPos)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.layer = parent.layer;
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = localPos;
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        return Child(parent, name, Vector3.zero);
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    static Rigidbody Body(GameObject go, float mass, bool kinematic)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        body.isKinematic = kinematic;
        return body;
    }

    // A blank mesh: a renderer whose material has the colours the game's shaders have.
    static MeshRenderer Mesh(GameObject go)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.material.SetColor("_Emission", Color.black);
        r.material.SetColor("_Color", Color.white);
        return r;
    }
}
