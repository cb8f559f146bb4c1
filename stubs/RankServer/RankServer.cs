// Stand-in for the game's ranking server: address file, /getid, /stonerank, /stonegift, /stonebuy on 127.0.0.1, state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public class RankServer : IDisposable
{
    // /stonerank and /stonebuy read and write the game's own RankRequestData, RankData (GameDataServer.cs)
    // and BuyInfo (CEODataFile.cs).

    const string AddressFile = "serveraddress.txt";
    const int WorldRankSize = 10;

    readonly int requestedPort;
    readonly object gate = new object();
    HttpListener listener;
    Thread thread;
    int nextGameId = 1;
    // Players are told apart by (platform, id): 0 guest (id from /getid), 1 Weibo, 2 Facebook.
    readonly Dictionary<(short, long), int> bestScores = new Dictionary<(short, long), int>();
    readonly Dictionary<(short, long), int> pendingGifts = new Dictionary<(short, long), int>();
    readonly List<BuyInfo> purchases = new List<BuyInfo>();

    public RankServer(int port = 0)
    {
        requestedPort = port;
    }

    public int Port { get; private set; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
    // What GameDataServer.ServerFileURL points at; its body is the base the game appends "/stonerank?..." to.
    public string AddressFileUrl { get { return BaseUrl + AddressFile; } }

    public IReadOnlyList<BuyInfo> Purchases { get { lock (gate) return purchases.ToList(); } }

    public void Start()
    {
        for (int attempt = 0; listener == null; attempt++)
        {
            int port = requestedPort != 0 ? requestedPort : FreePort();
            HttpListener l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Prefixes.Add("http://localhost:" + port + "/");
            try
            {
                l.Start();
                listener = l;
                Port = port;
            }
            catch (HttpListenerException)
            {
                l.Close();
                if (requestedPort != 0 || attempt >= 5)
                    throw;
            }
        }
        thread = new Thread(Serve) { IsBackground = true, Name = "RankServer" };
        thread.Start();
    }

    public void Dispose()
    {
        HttpListener l = listener;
        listener = null;
        if (l != null)
            l.Close();
    }

    static int FreePort()
    {
        TcpListener t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        int port = ((IPEndPoint)t.LocalEndpoint).Port;
        t.Stop();
        return port;
    }

    void Serve()
    {
        while (true)
        {
            HttpListener l = listener;
            if (l == null)
                return;
            HttpListenerContext context;
            try
            {
                context = l.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            string body;
            try
            {
                lock (gate)
                    body = Answer(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 400;
                body = "bad request: " + e.Message;
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    string Answer(HttpListenerRequest request, ref int status)
    {
        string raw = request.RawUrl ?? "/";
        int q = raw.IndexOf('?');
        string path = (q < 0 ? raw : raw.Substring(0, q)).Trim('/');
        // The game puts the encrypted text straight after '?', unescaped (Base64: '+' stays '+').
        string query = q < 0 ? "" : Uri.UnescapeDataString(raw.Substring(q + 1));
        switch (path)
        {
            case AddressFile:
                return BaseUrl.TrimEnd('/');
            case "getid":
                return (nextGameId++).ToString();
            case "stonerank":
                return StringSecret.Encrypt(JsonConvert.SerializeObject(Rank(JsonConvert.DeserializeObject<RankRequestData>(StringSecret.Decrypt(query)))));
            case "stonegift":
                return Gift(StringSecret.Decrypt(query)).ToString();
            case "stonebuy":
                purchases.Add(JsonConvert.DeserializeObject<BuyInfo>(StringSecret.Decrypt(query)));
                return "OK";
            default:
                status = 404;
                return "not found";
        }
    }

    RankData Rank(RankRequestData r)
    {
        var me = (r.platform, r.id);
        if (!bestScores.TryGetValue(me, out int best) || r.score > best)
            bestScores[me] = r.score;

        RankData a = new RankData();
        if (pendingGifts.TryGetValue(me, out int gifts))
        {
            a.GiftFromFriends = gifts;
            pendingGifts.Remove(me);
        }

        // World: the best players (rank = 1 + players scoring higher), then the asker when below them.
        List<KeyValuePair<(short, long), int>> all = bestScores.OrderByDescending(p => p.Value).ToList();
        for (int i = 0; i < all.Count; i++)
        {
            if (i < WorldRankSize || all[i].Key.Equals(me))
            {
                a.WorldRank.Add(1 + all.Count(p => p.Value > all[i].Value));
                a.WorldRankScore.Add(all[i].Value);
            }
        }

        // Friends: those on the same platform the server has a score for.
        foreach (long friend in r.friendIDs ?? new List<long>())
        {
            if (bestScores.TryGetValue((r.platform, friend), out int score))
            {
                a.FriendID.Add(friend);
                a.FriendRankScore.Add(score);
            }
        }
        return a;
    }

    // "FriendID=<id>&Platform=<n>": one gift waiting for that player's next rank request.
    bool Gift(string form)
    {
        Dictionary<string, string> f = form.Split('&').Select(kv => kv.Split('=')).Where(kv => kv.Length == 2)
            .ToDictionary(kv => kv[0], kv => kv[1]);
        long id;
        short platform;
        if (!f.ContainsKey("FriendID") || !f.ContainsKey("Platform") || !long.TryParse(f["FriendID"], out id) || !short.TryParse(f["Platform"], out platform))
            return false;
        var key = (platform, id);
        pendingGifts[key] = (pendingGifts.TryGetValue(key, out int n) ? n : 0) + 1;
        return true;
    }
}
