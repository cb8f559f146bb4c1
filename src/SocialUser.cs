using UnityEngine;

/// <summary>
/// 	表示社区用户的类
/// </summary>
public class SocialUser
{
    /// <summary>
    /// 本地存储时使用
    /// </summary>
	public long id = -1;
    public string name = string.Empty;

    
    /// <summary>
    /// 临时变量，开始游戏赋值后就不使用了
    /// </summary>
    public string iconURL;
}
