/*
 * Plays music and one-shot sound effects by index into PrefabManager's AllAudioClips. Background
 * tracks live in a dictionary with one AudioSource, on its own GameObject, per index; each is
 * created on first play and destroyed on stop. The named scene methods start, pause and stop
 * particular indices in fixed combinations. One-shot effects get a throwaway GameObject, and the
 * game data's EnableMusic and EnableSound flags gate music and effects respectively.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	public static SoundManager Instance;

	Dictionary<int,AudioSource> AllBackGroundSounds = new Dictionary<int, AudioSource>();
    /// <summary>
    /// Index of the most recently paused track, or -1; EnableBackgroundSound leaves this track
    /// alone, so turning music back on does not restart it.
    /// </summary>
    int lastPausedMusic = -1;

	public SoundManager()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
    {
		
	}

    public void PlayMainUIMusic()
    {
        PlayBackgroundSound(82);
        StopPlayGameMusic();
        StopInvincibleMusic();
    }

    public void StopMainUIMusic()
    {
        StopBackgroundSound(82);
    }

    public void PlayGameMusic()
    {
        PlayBackgroundSound(86);
        StopMainUIMusic();
    }

    public void StopPlayGameMusic()
    {
        StopBackgroundSound(86);
    }

    public void PlayInvincibleMusic()
    {
        // Pausing rather than stopping keeps the source in the dictionary, and marks 86 in
        // lastPausedMusic until PlayBackgroundSound(86) runs again.
        PauseBackgourndSound(86);

        // Started by name so that StopInvincibleMusic can cancel it with StopCoroutine by name,
        // which only stops coroutines started that way. Without this, a stop within the 0.5
        // seconds would still let index 83 start afterwards.
        StartCoroutine("DelayPlayInvincibleMusic");
    }

    IEnumerator DelayPlayInvincibleMusic()
    {
        yield return new WaitForSeconds(0.5f);
        PlayBackgroundSound(83);
    }

    public void StopInvincibleMusic()
    {
        StopCoroutine("DelayPlayInvincibleMusic");
        StopBackgroundSound(83);
    }

    public void PlayDyingMusic(bool playOrStop)
    {
        if (playOrStop)
        {
            PlayBackgroundSound(87);
            PauseBackgourndSound(86);
        }
        else
        {
            StopBackgroundSound(87);
        }
    }

    public void PlayGameEndMusic(bool playOrStop)
    {
        if (playOrStop)
        {
            // The loop flag only matters when a new source is created; an existing source for 88
            // keeps the loop setting it already has.
            PlayBackgroundSound(88,false);
        }
        else
        {
            StopBackgroundSound(88);
        }
    }

    /// <summary>
    /// 在指定坐标播放单次音效
    /// </summary>
    /// <param name="position">播放坐标</param>
    /// <param name="soundIndex">音效序号</param>
    public void PlayShortSound(Vector3 position, int soundIndex)
    {
        if (!DataCenter.Instance.GetGameData().EnableSound)
        {
            return;
        }
        GameObject go = new GameObject();
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = PrefabManager.Instance.AllAudioClips[soundIndex];
        source.rolloffMode = AudioRolloffMode.Linear;
        source.Play();
        // SoundLifeTime checks every 0.5 seconds and destroys this GameObject once the source
        // stops playing, so each one-shot effect removes itself.
        go.AddComponent<SoundLifeTime>();
    }

    /// <summary>
    /// 在指定对象位置播放单次音效
    /// </summary>
    /// <param name="soundIndex">音效序号</param>
    /// <param name="parent">播放音效的对象</param>
	public void PlayShortSound(int soundIndex, GameObject parent)
    {
        if (!DataCenter.Instance.GetGameData().EnableSound)
        {
            return;
        }
        GameObject go = new GameObject();
        go.transform.parent = parent.transform;
        // Parented with a zero local offset so the sound follows the parent object as it moves.
        go.transform.localPosition = Vector3.zero;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = PrefabManager.Instance.AllAudioClips[soundIndex];
        source.rolloffMode = AudioRolloffMode.Linear;
        source.Play();
        go.AddComponent<SoundLifeTime>();
    }

    public void PlayBackgroundSound(int soundIndex)
    {
        PlayBackgroundSound(soundIndex, true);
    }

    /// <summary>
    /// 播放背景音效
    /// </summary>
    /// <param name="soundIndex">Sound index.</param>
    /// <param name="loop">Loop.</param>
    public void PlayBackgroundSound(int soundIndex, bool loop)
    {
        if (AllBackGroundSounds.ContainsKey(soundIndex))
        {
            // Playing the paused track again clears the marker, so EnableBackgroundSound treats it
            // normally from then on. For example, after PlayInvincibleMusic pauses 86,
            // PlayGameMusic plays it here.
            if (soundIndex == lastPausedMusic)
            {
                lastPausedMusic = -1;
            }
            if (DataCenter.Instance.GetGameData().EnableMusic)
            {
                AllBackGroundSounds[soundIndex].Play();
            }
        }
        else
        {
            GameObject go = new GameObject();
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = PrefabManager.Instance.AllAudioClips[soundIndex];
            source.loop = loop;
            if (DataCenter.Instance.GetGameData().EnableMusic)
            {
                source.Play();
            }
            else
            {
                // With music disabled the source is still created and stored, so
                // EnableBackgroundSound(true) can start it later.
                source.Stop();
            }
            AllBackGroundSounds.Add(soundIndex, source);
        }
    }

    public void PauseBackgourndSound(int soundIndex)
    {
        if (AllBackGroundSounds.ContainsKey(soundIndex))
        {
            AllBackGroundSounds[soundIndex].Pause();
            lastPausedMusic = soundIndex;
        }
    }

    /// <summary>
    /// 停止播放背景音效 清空缓存
    /// </summary>
    public void StopBackgroundSound(int soundIndex)
    {
        if (AllBackGroundSounds.ContainsKey(soundIndex))
        {
            // Destroying the GameObject removes its source, and removing the key as well means the
            // next play creates a fresh source with a new loop setting.
            Destroy(AllBackGroundSounds[soundIndex].gameObject);
            AllBackGroundSounds.Remove(soundIndex);
        }
    }

    public void EnableBackgroundSound(bool enable)
    {
        foreach (int key in AllBackGroundSounds.Keys)
        {
            if (lastPausedMusic == key)
            {
                continue;
            }
            if (enable)
            {
                AllBackGroundSounds[key].Play();
            }
            else
            {
                AllBackGroundSounds[key].Pause();
            }
        }
    }

    private void PlayUISound(int soundIndex)
    {
        if (!DataCenter.Instance.GetGameData().EnableSound)
        {
            return;
        }
        GameObject go = new GameObject();
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = PrefabManager.Instance.AllAudioClips[soundIndex];
        source.Play();
        go.AddComponent<SoundLifeTime>();
    }

    /// <summary>
    /// UI点击音效
    /// </summary>
    /// <param name="Open"></param>
    public void PlayOpenUISound(bool Open)
    {
        PlayUISound(Open ? 75 : 76);
    }

    public void PlaySkillUpSound()
    {
        PlayUISound(79);
    }

    public void PlayUnlockSound()
    {
        PlayUISound(79);
    }
}
