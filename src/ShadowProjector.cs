/*
 * Keeps an inert copy of the current stone, drawn with a shadow material. Each frame the copy
 * takes the stone's rotation and moves to where a ray from the stone along the sun's forward
 * direction meets layer 9.
 */
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
    public Material renderStone2Shadow;
    public static ShadowProjector Instance;
    GameObject shadowStone = null;
    bool show;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        var stone = GameManager.Instance.CurrentStone;
        if (stone != null && shadowStone != null)
        {
            Vector3 currentStonePosition = stone.Position;
            RaycastHit hit;

            // The mask 1 << 9 hits only layer 9.
            // With no ground along the ray, the shadow stays where it was.
            bool hasHit = Physics.Raycast(new Ray(currentStonePosition, SunLight.Instance.transform.forward), out hit, float.PositiveInfinity, 1 << 9);
            shadowStone.transform.rotation = stone.transform.rotation;
            if (hasHit) shadowStone.transform.position = hit.point;
        }
    }

    public void NotifyChangeStone(Stone currentStone)
    {
        if (shadowStone != null)
        {
            Destroy(shadowStone);
        }
        // The copy's Stone and DontGoThroughThings scripts and its collider are disabled so it
        // neither plays nor collides. It takes the last visibility passed to ShowShadow.
        shadowStone = Instantiate(currentStone.gameObject) as GameObject;
        shadowStone.SetActive(show);
        shadowStone.GetComponent<Stone>().enabled = false;
        shadowStone.GetComponent<DontGoThroughThings>().enabled = false;
        shadowStone.collider.enabled = false;

        // Inactive children are included so that hidden parts also get the shadow material.
        var renderers = shadowStone.GetComponentsInChildren<Renderer>(true);
        foreach (var r in renderers)
        {
            r.sharedMaterial = renderStone2Shadow;
        }
    }

    public void ShowShadow(bool show)
    {
        if (shadowStone != null)
        {
            shadowStone.SetActive(show);
            // The flag is kept only when a copy exists, so calling this before the first stone
            // change leaves later copies hidden.
            this.show = show;
        }
    }
}
