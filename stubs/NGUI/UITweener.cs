// Stand-in for NGUI's UITweener, the base of its tweens (NGUI not available here).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float mFactor;

    // As in NGUI, tweens run on real time, so they go on while the game is paused.
    void Update()
    {
        mFactor += ((duration > 0f) ? 1f / duration : 1000f) * Time.unscaledDeltaTime;
        if (duration == 0f || mFactor > 1f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Reuses the tween already on the object (or adds one) and restarts it from factor 0.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}
