using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// 发送给数据中心的数据
/// </summary>
public class RankRequestData {
    /// <summary>
    /// Stays -1 only until _GetAllServerData fills it with the logged-in user ID or the stored game
    /// ID. A guest with no game ID stops before any request is built, so -1 is never sent from that
    /// path.
    /// </summary>
    public long id = -1;
    public int score;
    public short platform;
    /// <summary>
    /// Filled from the keys of the friend dictionary, so it is empty for guests and when fetching
    /// the friend list times out.
    /// </summary>
    public List<long> friendIDs = new List<long>();
}

/// <summary>
/// 数据中心发过来的数据
/// </summary>
public class RankData {
    /// <summary>
    /// A count of free spins. GetRank adds it to FreeSpins and then sets it to zero, but only when
    /// ShowUI is true; otherwise the count stays in the cached data.
    /// </summary>
    public int GiftFromFriends;
    public List<int> WorldRankScore = new List<int>();
    public List<int> WorldRank = new List<int>();
    public List<int> FriendRankScore = new List<int>();
    public List<long> FriendID = new List<long>();
}

/// <summary>
/// 石头赛跑服务器交互工具
/// </summary>
public class GameDataServer : MonoBehaviour {
    /// <summary>
    /// Assigned in the constructor, so it points at whichever component was constructed last.
    /// </summary>
    public static GameDataServer Instance;
    public string ServerFileURL;
    private RankData lastRankData;
	/// <summary>
	/// Keyed by the exact URL string. Entries are never removed, so the cache grows with each
	/// distinct image URL for the life of this component.
	/// </summary>
	private Dictionary<string,Texture> CachedTextures=new Dictionary<string, Texture>();
	private const float DefaultTimeOut=20;
    private const string ServerURLKey = "ServerURL";
    private const string LastGetServerURLTimeKey="LastGetServerURLTime";
    private const string GameIDKey = "GameID";
    /// <summary>
    /// 服务器地址
    /// </summary>
    private string ServerURL;
    /// <summary>
    /// Only read when ServerURL is non-null, and LoadServerURL overwrites it whenever a URL was
    /// saved, so the initial "now" matters only for a URL set in the inspector-free default path.
    /// </summary>
    private DateTime LastGetServerURLTime=DateTime.Now;
	private bool isRequestingData;
    /// <summary>
    /// -1 means "not known yet"; GetGameID keeps re-reading PlayerPrefs while it is -1.
    /// </summary>
    private int gameID=-1;
	
    /// <summary>
    /// 当前是否正在请求服务器，如果正在请求就等待可以设为false做临界处理
    /// </summary>
	public bool IsRequestingData
	{
		get
		{
			return isRequestingData;
		}
		set
		{
			isRequestingData=value;
			// Every path that finishes a rank request must set this to false, or the loading
			// indicator stays on screen.
			DialogUI.Instance.ShowLoading(isRequestingData);
		}
	}
    public GameDataServer() {
        Instance = this;
    }
    /// <summary>
    /// 获取上次从服务器获取的数据
    /// </summary>
    public RankData GetLastRankData() {
        return lastRankData;
    }
    void Start() {
        LoadServerURL();
    }
	
	#region private 方法
	/// <summary>
	/// Polls once per frame against real time, which ignores Time.timeScale, and gives up after
	/// timeOut seconds without aborting the request. Callers must check isDone: with timeOut 20 and
	/// the request still pending at 20.01 s, the loop breaks, isDone is false and the caller treats
	/// it as a failure.
	/// </summary>
	IEnumerator ProcessWWW(WWW www,float timeOut)
	{		
		float beginTime=Time.realtimeSinceStartup;
		while(!www.isDone)
		{
			yield return null; 
			if((Time.realtimeSinceStartup-beginTime)>timeOut)
			{
				break;
			}
		}
	}
    /// <summary>
    /// 读取本地保存的服务器地址及其获取时间
    /// </summary>
    private void LoadServerURL() {
        // The time key is read only when the URL key exists. SaveURL writes both together, and the
        // text comes from DateTime.ToString, so it is parsed back with the same culture rules.
        if (PlayerPrefs.HasKey(ServerURLKey)) {
            ServerURL = PlayerPrefs.GetString(ServerURLKey);
            LastGetServerURLTime = DateTime.Parse(PlayerPrefs.GetString(LastGetServerURLTimeKey));
		}
    }
    /// <summary>
    /// 存储
    /// </summary>
    private void SaveURL() {
        if (ServerURL != null)
        {
            PlayerPrefs.SetString(ServerURLKey, ServerURL);
            PlayerPrefs.SetString(LastGetServerURLTimeKey, LastGetServerURLTime.ToString());
        }
    }

    /// <summary>
    /// 获取服务器地址，超过24小时就重新获取
    /// </summary>
    private IEnumerator GetServerURL(bool showUI) {
        // Refetch when there is no URL or it is older than 1440 minutes. For example, a URL
        // fetched 25 hours ago gives 1500 minutes, which is more than 1440, so it is fetched
        // again. On failure the old ServerURL is kept.
        if (ServerURL == null || (DateTime.Now - LastGetServerURLTime).TotalMinutes > 60*24) {
			WWW www = new WWW(ServerFileURL);
			yield return StartCoroutine (ProcessWWW(www,DefaultTimeOut));
			// The response body becomes the base address verbatim, and callers append paths such
			// as "/stonerank" to it.
			if(www.isDone && www.error==null){				
				ServerURL=www.text;
				LastGetServerURLTime=DateTime.Now;
				SaveURL();
				Debug.Log(ServerURL);
			}else if(showUI){
                // A timeout leaves error null and reaches the second branch. Both branches show
                // the same dialog, and only the error case logs.
                if (www.error != null) {
                    Debug.Log(www.error);
                    DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));
                } else {
                    DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));
                }
			}
            
        }
    }

    /// <summary>
    /// 通过服务器获取联网排名
    /// </summary>
    private IEnumerator GetRank(RankRequestData rankRequestData,bool ShowUI) {
        
        // The request is serialized to JSON, encrypted with StringSecret and sent as the raw query
        // string. The reply is decrypted the same way below.
        string url = ServerURL + "/stonerank?" + StringSecret.Encrypt(JsonWriter.Serialize(rankRequestData));
        WWW www = new WWW(url);
		yield return StartCoroutine (ProcessWWW(www,DefaultTimeOut));
		// Cleared before parsing, so the loading indicator is gone before any gift or error dialog
		// appears.
		IsRequestingData=false;
        if (www.isDone && www.error == null) {
            try {
                lastRankData = JsonReader.Deserialize<RankData>(StringSecret.Decrypt(www.text));
                // A reply with GiftFromFriends 3 adds 3 free spins, shows the dialog, zeroes the
                // cached count and saves the game data.
                if (ShowUI && lastRankData.GiftFromFriends > 0) {
                    DataCenter.Instance.GetGameData().FreeSpins.Value += lastRankData.GiftFromFriends;
                    DialogUI.Instance.ShowInfoDialog(string.Format(Localization.Get("friendSendYouGift"), lastRankData.GiftFromFriends.ToString()));
					lastRankData.GiftFromFriends=0;
					DataCenter.Instance.SaveGameData();
				}
				Debug.Log(www.text);
			} catch (Exception e) {
				Debug.Log(e.Message);
                if(ShowUI)
                DialogUI.Instance.ShowInfoDialog(Localization.Get( "connectServerError"));
            }
        } else {
            if (ShowUI) {
                if (www.error != null) {
                    Debug.Log(www.error);
                    DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));
                } else {
                    DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));
                }
            }                
		}
    }

    private IEnumerator _GetAllServerData(bool showUI) {
        // If the very first fetch fails, ServerURL stays null and the else branch clears the
        // request flag.
        yield return StartCoroutine(GetServerURL(showUI));
        if (ServerURL != null) {

			Dictionary<long,SocialUser> friendList=null;
			SocialUser  MyInfo =null;
			
			SocialPlatformManager.Instance.CheckAuthTimeOut();
			long userID;
			if(SocialPlatformManager.Instance.HaveLogined())
			{
				SocialPlatformManager.Instance.CheckExpired();
				userID=SocialPlatformManager.Instance.GetUserID();
				friendList=SocialPlatformManager.Instance.GetFriendsInfo();
				if(friendList!=null)
				{
					Debug.Log("存在friendList："+friendList.Count);
				}
				MyInfo=SocialPlatformManager.Instance.GetMyInfo();
				if(MyInfo!=null)
				{
					Debug.Log("存在MyInfo");
				}
				// One start time serves both waits, so the friend list and the player's own info
				// share a single 20-second budget. If the friend list takes 15 s, MyInfo gets only
				// about 5 s more.
				float beginGetFriendTime=Time.realtimeSinceStartup;
				if(friendList==null)
				{
					SocialPlatformManager.Instance.StartGetFriendList();					
					// Each pass polls, yields a frame, then checks the deadline. On timeout an
					// empty dictionary is substituted, which ends the loop.
					while(friendList==null)
					{
						friendList=SocialPlatformManager.Instance.GetFriendsInfo();
						yield return null;
						if((Time.realtimeSinceStartup-beginGetFriendTime)>DefaultTimeOut)
						{
							friendList=new Dictionary<long, SocialUser>();
						}
					}
				}
				if(MyInfo==null)
				{
					SocialPlatformManager.Instance.StartGetMyInfo();					
					while(MyInfo==null)
					{						
						MyInfo=SocialPlatformManager.Instance.GetMyInfo();
						yield return null;
						if((Time.realtimeSinceStartup-beginGetFriendTime)>DefaultTimeOut)
						{
							// On timeout an empty user is substituted so the loop ends.
							MyInfo=new SocialUser();
						}
					}
				}
             			
			}else{ //游客，好友信息和自己信息是空的，但是游客必须获取GameID
                friendList = new Dictionary<long, SocialUser>();
                MyInfo = new SocialUser();
                // A guest uses the stored game ID, asks the server for one if none exists, then
                // reads it again. If it is still -1, the flag is cleared and no rank request is
                // made.
                userID = GetGameID();
                if (userID == -1) {
                    yield return StartCoroutine(_getGameID());
                }
                userID = GetGameID();
                if (userID == -1) {
                    IsRequestingData = false;
                    yield break;
                }
            }
            RankRequestData rankRequestData = new RankRequestData();
            rankRequestData.id = userID;
            rankRequestData.score = DataCenter.Instance.GetGameData().MaxScore.Value;
            rankRequestData.platform = SocialPlatformManager.Instance.GetSocialPlatformID();
            rankRequestData.friendIDs.AddRange(friendList.Keys);
            yield return StartCoroutine(GetRank(rankRequestData, showUI));
        } else {
			IsRequestingData=false;
		}
    }

    /// <summary>
    /// 获取游戏ID
    /// </summary>
    private int GetGameID() {
        // -1 is also the PlayerPrefs default, so a missing key leaves gameID at -1 and PlayerPrefs
        // is read again on the next call.
        if (gameID == -1) {
            gameID = PlayerPrefs.GetInt(GameIDKey, -1);
        }
        return gameID;
    }
    /// <summary>
    /// 设置游戏ID
    /// </summary>
    private void SetGameID(int gameid) {
        gameID = gameid;
        PlayerPrefs.SetInt(GameIDKey, gameid);
 }

	#endregion
	
	#region public 方法
    /// <summary>
    ///  获取游戏排名数据及礼物
    /// </summary>
    /// <param name="showUI">是否显示弹出框</param>
	public void GetAllServerData(bool showUI)
	{
		// Only one rank request runs at a time. The flag is set here, before the coroutine starts,
		// and is cleared by the coroutine's exit paths.
		if(IsRequestingData)//如果正在请求，则停止新的请求
		{			
			return;
		}
		IsRequestingData=true;
		StartCoroutine (_GetAllServerData (showUI));
	}

    /// <summary>
    /// 手机本地ID到服务器取ID来记录
    /// </summary>
    private IEnumerator _getGameID() {
        // Relies on ServerURL having been set by the caller; this method does not refresh it. The
        // reply body must be plain integer text, or int.Parse throws and the error dialog is
        // shown.
        string url = ServerURL + "/getid?ID";
        WWW www = new WWW(url);
		yield return StartCoroutine (ProcessWWW(www,DefaultTimeOut));
		if(www.isDone && www.error==null){
            try {
                SetGameID(int.Parse(www.text));
            } catch (Exception e) {
                DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));
                Debug.Log(e.Message);
            }
		}else{
            DialogUI.Instance.ShowInfoDialog(Localization.Get("connectServerError"));          
		}
    }
    private IEnumerator _SendGift(long toFrendID,short platform) {
		// Passes true, so a failed address fetch shows the connection error dialog. This method
		// never touches the loading flag.
		yield return StartCoroutine (GetServerURL(true));
		if(ServerURL!=null)
		{
			string msg=StringSecret.Encrypt(
                "FriendID=" + toFrendID.ToString() + 
                "&Platform=" + platform.ToString());
			string url=  ServerURL + "/stonegift?" + msg;
			WWW www=new WWW(url);
			// Waits on the request directly, without the ProcessWWW timeout.
			yield return www;
			if(www.error==null){
				try {
					string result=www.text;
					bool success=true;
					// bool.ToString() gives "True", so any reply containing "True" (matched
					// case-sensitively) grants exactly one free spin.
					if(result.Contains(success.ToString()))
					{
						DataCenter.Instance.GetGameData().FreeSpins.Value++;
						DataCenter.Instance.SaveGameData();
					}
				} catch (Exception e) {
					Debug.Log(e.Message);
				}
			}else{
				Debug.Log(www.error);
			}
		}
    }

    /// <summary>
    /// 发送赠送数据
    /// </summary>
    public void SendGift(long toFrendID,short platform) {
        StartCoroutine(_SendGift(toFrendID, platform));
    }
	
	private IEnumerator _DownloadOrGetImage(string url, UITexture uiTexture)
	{
		// A cached URL is applied in the same frame without yielding.
		if(CachedTextures.ContainsKey(url))
		{
			uiTexture.mainTexture=CachedTextures[url];
		}else{
			WWW www=new WWW(url);
			yield return www;
			if(www.error==null){
				// The widget's size is saved before the texture is swapped and restored
				// afterwards, so it keeps its dimensions whatever the downloaded image's size.
				int origHeight=uiTexture.height;
				int origWidth=uiTexture.width; 
				uiTexture.mainTexture=www.texture;
				uiTexture.width=origWidth;
				uiTexture.height=origHeight;
				// Only successful downloads are cached, so a failed URL is downloaded again next
				// call. Two calls for the same URL made before either finishes both download, and
				// the later one overwrites the entry.
				CachedTextures[url]=www.texture;
			}else{
				Debug.Log(www.error);
			}
		}
	}
	/// <summary>
	/// 下载图片或者从已下载好的图片中读取
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="uiTexture">Ui texture.</param>
	public void DownloadOrGetImage(string url, UITexture uiTexture)
	{
		StartCoroutine(_DownloadOrGetImage(url,uiTexture));
	}

    /// <summary>
    /// 购买完成后发送内购信息给服务器
    /// </summary>
    public void SendBuyInfoToServer(BuyPlatform platform, ShopItemType itemType)
    {
        BuyInfo info = new BuyInfo();
        // Both enums are cast to short to fill BuyInfo's fields.
        info.Item = (short)itemType;
        info.Platform = (short)platform;

        StartCoroutine(_SendBuyInfoToServer(info));
    }


    private IEnumerator _SendBuyInfoToServer(BuyInfo buyInfo)
    {
        yield return StartCoroutine(GetServerURL(true));
        if (ServerURL == null)
            yield break;
        // Uses the same JSON-then-StringSecret query scheme as the rank request.
        string url = ServerURL + "/stonebuy?" + StringSecret.Encrypt(JsonWriter.Serialize(buyInfo));
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // The result is only logged; nothing is retried or stored on failure.
            Debug.Log("上传内购结果：" + www.text);
        }
        else
        {
            Debug.Log("上传内购失败：" + www.error);
        }
    }
    #endregion
}
