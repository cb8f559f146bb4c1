/*
 * Scene singleton holding prefab, config and audio references and spawning effects by index.
 * CreateEffect instantiates a new copy each call; UI effects are also given a render queue and
 * parented. The stone's tail, ring, invincible-tail and environment effects are created lazily and
 * then only toggled, while the fly effects take their place: CreateFlyEffects hides them, and
 * DestroyFlyEffects destroys the fly effects and shows the normal tail again.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    public GameObject[] AllProps;
    public GameObject[] BrokenProps;
    public GameObject[] AllStones;
    public GameObject InvincibleStonePrefab;
    public GameObject AnimInvincibleStonePrefab;

    public TextAsset[] StoneSkillConfig;

    public TextAsset BuffUpdateConfig;
    public TextAsset[] StoneMissionConfigs;
    public TextAsset PropConfig;
    public TextAsset StoneTalk;
    public TextAsset propSets;

    public AudioClip[] AllAudioClips;
    public GameObject[] AllEffects;

    public static PrefabManager Instance;

    private GameObject normalStoneTailEffect;
    private GameObject normalStoneRingEffect;
    private GameObject invincibleStoneTailEffect;
    private GameObject EnvEffect;

    GameObject flyEffect;
    GameObject flySpeedEffect;

    void Awake()
    {
        // Set in Awake so other scripts can use Instance from their Start; a second PrefabManager
        // would replace it.
        Instance = this;
    }

    void Start()
    {

    }

    public GameObject CreateEffect(int index)
    {
        GameObject effect = Instantiate(AllEffects[index]) as GameObject;
        return effect;
    }

    public GameObject CreateUIEffect(int index, GameObject parent, int renderQueue)
    {
        GameObject effect = CreateEffect(index);
        SetParticleSystemRenderQueue(effect, renderQueue);
        effect.transform.parent = parent.transform;
        effect.transform.localPosition = new Vector3(0, 0, -5);
        return effect;
    }

    public GameObject CreateUIEffect(int index, GameObject parent)
    {
        return CreateUIEffect(index, parent, 3100);
    }

    /// <summary>
    /// Destroyed Unity objects compare equal to null, so any of the four effects is recreated if it
    /// was destroyed.
    /// </summary>
    void createTailEffectIfNeed()
    {
        if (normalStoneTailEffect == null)
        {
            normalStoneTailEffect = CreateEffect(4);
        }
        if (normalStoneRingEffect == null)
        {
            normalStoneRingEffect = CreateEffect(10);
            SetParticleSystemRenderQueue(normalStoneRingEffect, 3001);
        }


        if (invincibleStoneTailEffect == null)
        {
            invincibleStoneTailEffect = CreateEffect(5);
        }

        if (EnvEffect == null)
        {
            EnvEffect = CreateEffect(11);
        }
    }

    public void ShowStoneTailEffect(bool isNormal)
    {
        createTailEffectIfNeed();
        normalStoneTailEffect.SetActive(isNormal);
        normalStoneRingEffect.SetActive(isNormal);
        invincibleStoneTailEffect.SetActive(!isNormal);
        EnvEffect.SetActive(true);
    }

    public void HideStoneTailEffect()
    {
        // Creating first lets Hide run before any Show without a null reference.
        createTailEffectIfNeed();
        normalStoneTailEffect.SetActive(false);
        normalStoneRingEffect.SetActive(false);
        invincibleStoneTailEffect.SetActive(false);
        EnvEffect.SetActive(false);
    }

    /// <summary>
    /// Reading material gives each renderer its own material instance before the queue is set. The
    /// second loop also reaches the particle renderers, since they are Renderers too.
    /// </summary>
    void SetParticleSystemRenderQueue(GameObject particleSystem, int queue)
    {
        ParticleSystem[] allParticleSystems = particleSystem.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem tempSystem in allParticleSystems)
        {
            tempSystem.renderer.material.renderQueue = queue;
        }

        Renderer[] allRenderers = particleSystem.GetComponentsInChildren<Renderer>();
        foreach (Renderer tempRenderer in allRenderers)
        {
            tempRenderer.material.renderQueue = queue;
        }
    }

    public void CreateFlyEffects()
    {
        flyEffect = CreateEffect(8);
        SetParticleSystemRenderQueue(flyEffect, 3001);
        flySpeedEffect = CreateEffect(7);
        HideStoneTailEffect();
    }

    public void DestroyFlyEffects()
    {
        Destroy(flyEffect);
        Destroy(flySpeedEffect);
        ShowStoneTailEffect(true);
    }
}
