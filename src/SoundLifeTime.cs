using UnityEngine;

/// <summary>
/// 声音生命时间组件
/// 挂载在声音播放的GameOjbect上
/// 播放完成后销毁自身和挂载他的GameObject对象
/// </summary>
public class SoundLifeTime : MonoBehaviour 
{
	/// <summary>
	/// Checks every 0.5 s rather than every frame; a sound lasts at most about half a second past
	/// its end.
	/// </summary>
	void Start()
	{
		InvokeRepeating( "UpdateSound" , 0.5f , 0.5f );
	}

	/// <summary>
	/// 更新间隔，用于播放完成后删除自身
	/// </summary>
	void UpdateSound()
	{
		// Destroys the object only once its AudioSource has stopped; with no AudioSource the
		// object is never removed.
		if( audio != null )
		{
			if( ! audio . isPlaying )
			{
				Destroy( gameObject );
			}
		}
	}
}
