// Stand-in for the sign-in providers' account data: the player and friends from stubs/social.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

public class SocialAccount
{
    public long Id;
    public string Name;

    // The user object both providers answer with.
    public JObject ToJson()
    {
        return new JObject { ["id"] = Id, ["name"] = Name };
    }
}

public static class SocialAccounts
{
    static SocialAccount player;
    static List<SocialAccount> friends;

    public static string FilePath = Path.Combine(AppContext.BaseDirectory, "social.json");

    public static SocialAccount Player { get { Load(); return player; } }
    public static List<SocialAccount> Friends { get { Load(); return friends; } }

    public static bool IsFriend(long id)
    {
        return Friends.Exists(f => f.Id == id);
    }

    public static JArray FriendsJson()
    {
        JArray users = new JArray();
        foreach (SocialAccount f in Friends)
            users.Add(f.ToJson());
        return users;
    }

    static void Load()
    {
        if (player != null)
            return;
        JObject root = JObject.Parse(File.ReadAllText(FilePath));
        player = Read(root["player"]);
        friends = new List<SocialAccount>();
        foreach (JToken f in root["friends"])
            friends.Add(Read(f));
    }

    static SocialAccount Read(JToken t)
    {
        return new SocialAccount { Id = (long)t["id"], Name = (string)t["name"] };
    }
}
