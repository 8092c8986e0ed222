// Stand-in for the credit server (users, missions, withdraw, ranking, invitations, stored data,
// server time) and the remote-config server that CreditHttpHandler and CreditRemoteConfMgr call.
// Plain HTTP on 127.0.0.1:<port> (first argument, default 18080); state lives in memory while it
// runs; missions come from missions.json, remote config from remoteconf.json, the sign key from
// the game's Config/CreditHttpConfig.json. Paths: README.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LitJson;

class User
{
    public string id, nickname, openid, inviter;
    public long coin;
    public Dictionary<string, string> store = new Dictionary<string, string>();
}

class Rec
{
    public string id, user, mission;
    public long bonus;
    public bool doubled;
    public DateTime time;
}

static class Program
{
    const int BAD = 1, NO_USER = 1002, NO_MISSION = 2000, BONUS_MAX = 2001, DAILY_COUNT = 2002,
        GLOBAL_COUNT = 2003, NO_RECORD = 2004, NO_COIN = 3001, NO_INVITE = 3002;

    static JsonData s_Conf, s_Remote;
    static string s_Key;
    static List<User> s_Users = new List<User>();
    static List<Rec> s_Recs = new List<Rec>();

    static JsonData Load(string f) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, f))); }

    static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        s_Conf = Load("missions.json");
        s_Remote = Load("remoteconf.json");
        s_Key = (string)Load("CreditHttpConfig.json")["fields"]["m_SignKey"];
        string url = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "18080") + "/";
        HttpListener l = new HttpListener();
        l.Prefixes.Add(url);
        l.Start();
        Console.WriteLine("CreditServer stand-in listening on " + url);
        while (true)
        {
            try { Serve(l.GetContext()); }
            catch (Exception e) when (e is HttpListenerException || e is IOException) { Console.WriteLine(e.Message); }
        }
    }

    static void Serve(HttpListenerContext c)
    {
        string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
        string route = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath;
        object ans;
        int status = 200;
        try
        {
            if (Sign(c.Request.Headers["X-Timestamp"] + "\n" + body) != c.Request.Headers["X-Sign"])
            {
                status = 403;
                ans = new { code = 403, success = false, msg = "bad sign" };
            }
            else ans = Route(route, body == "" ? new JsonData() : JsonMapper.ToObject(body), c.Request.QueryString);
            if (ans == null) { status = 404; ans = new { code = 404, msg = "no route " + route }; }
        }
        catch (Exception e) { status = 500; ans = new { code = 500, msg = e.Message }; }
        string text = JsonMapper.ToJson(ans);
        Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + body + " -> " + status + " " + text);
        byte[] b = Encoding.UTF8.GetBytes(text);
        c.Response.StatusCode = status;
        c.Response.ContentType = "application/json; charset=utf-8";
        c.Response.OutputStream.Write(b, 0, b.Length);
        c.Response.Close();
    }

    static string Sign(string s)
    {
        using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(s_Key)))
            return BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLower();
    }

    static string S(JsonData d, string k) { return d.ContainsKey(k) && d[k] != null ? d[k].ToString() : null; }
    static double D(JsonData d, string k) { return S(d, k) == null ? 0 : double.Parse(S(d, k)); }
    static long N(JsonData d, string k) { return (long)D(d, k); }

    static object Ok(object data) { return new { code = 0, msg = "ok", data }; }
    static object Err(int code, string msg) { return new { code, msg }; }

    static object Info(User u) { return new { u.id, u.nickname, wxnickname = "", headimgurl = "", u.coin }; }
    static object R(Rec r) { return new { r.id, mission_id = r.mission, r.bonus }; }

    static IEnumerable<JsonData> Missions() { return s_Conf["missions"].Cast<JsonData>(); }
    static JsonData M(string id) { return Missions().FirstOrDefault(m => S(m, "id") == id); }

    static User NewUser(string id, string openid)
    {
        if (id == null)
            for (long n = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() % 90000000 + 10000000; id == null || s_Users.Exists(x => x.id == id); n++) id = n.ToString();
        User u = new User { id = id, nickname = "游客" + id.Substring(Math.Max(0, id.Length - 4)), openid = openid };
        s_Users.Add(u);
        return u;
    }

    // A user id this run has not seen comes from an earlier run of the stand-in: it is taken on with a fresh state.
    static User U(JsonData d)
    {
        string id = S(d, "user_id");
        return string.IsNullOrEmpty(id) ? null : s_Users.Find(x => x.id == id) ?? NewUser(id, null);
    }

    static string OpenId(JsonData d) { return S(d, "app_id") + ":" + S(d, "code"); }

    static Rec AddRec(User u, string mission, long bonus)
    {
        Rec r = new Rec { id = (s_Recs.Count + 1).ToString(), user = u.id, mission = mission, bonus = bonus, time = DateTime.Now };
        s_Recs.Add(r);
        return r;
    }

    static object Limit(User u, JsonData m)
    {
        string type = S(m, "limit_type"), id = S(m, "id"), g = S(m, "group");
        long n = N(m, "limit_count");
        // Missions of one group (the sign-in days) give one record a day between them.
        bool hit = n > 0 && s_Recs.Count(r => r.user == u.id && r.mission == id && (type != "daily" || r.time.Date == DateTime.Today)) >= n
            || g != null && s_Recs.Exists(r => r.user == u.id && r.time.Date == DateTime.Today && S(M(r.mission), "group") == g);
        if (!hit) return null;
        return type == "daily" ? Err(DAILY_COUNT, "当前奖励超出每日领取次数上限") : Err(GLOBAL_COUNT, "奖励已经领取过");
    }

    static object Spend(User u, string id)
    {
        JsonData m = M(id);
        if (m == null || D(m, "yuan") <= 0) return Err(NO_MISSION, "unknown option " + id);
        object lim = Limit(u, m);
        if (lim != null) return lim;
        long cost = (long)Math.Round(D(m, "yuan") * D(s_Conf, "rate"));
        if (u.coin < cost) return Err(NO_COIN, "金豆不足");
        u.coin -= cost;
        AddRec(u, id, -cost);
        return Ok(new { current_coin = u.coin });
    }

    static object Route(string route, JsonData d, NameValueCollection q)
    {
        switch (route)
        {
            case "GET /health":
                return Ok(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            case "GET /remoteconf":
                {
                    string app = q["app"] ?? "", key = q["key"] ?? "", ch = q["channel"] ?? "all";
                    JsonData v = s_Remote.ContainsKey(app) && s_Remote[app].ContainsKey(key) ? s_Remote[app][key] : null;
                    if (v == null) return new { success = false, msg = "unknown key " + key, data = (object)null };
                    v = v.ContainsKey(ch) ? v[ch] : v["all"];
                    return new { success = true, msg = "ok", data = new { app, k = key, ns = ch, v = v.IsString ? (string)v : v.ToJson() } };
                }
            case "POST /user/register":
                {
                    if (S(d, "platform") == "guest") return Ok(Info(NewUser(null, null)));
                    if (string.IsNullOrEmpty(S(d, "code"))) return Err(BAD, "code required");
                    string oid = OpenId(d);
                    return Ok(Info(s_Users.Find(x => x.openid == oid) ?? NewUser(null, oid)));
                }
            case "POST /user/ranking":
                return Ok(s_Users.OrderByDescending(x => x.coin).Take((int)N(d, "count"))
                    .Select(x => (object)new { x.id, name = x.nickname, x.coin }).ToList());
        }
        User u = U(d);
        if (u == null) return route.StartsWith("POST /") ? Err(NO_USER, "user_id required") : null;
        string mid = S(d, "mission_id");
        switch (route)
        {
            case "POST /user/info":
                return Ok(Info(u));
            case "POST /user/bind":
                {
                    string oid = OpenId(d);
                    if (string.IsNullOrEmpty(S(d, "code")) || s_Users.Exists(x => x.openid == oid && x != u)) return Err(BAD, "该微信已绑定其他账号");
                    u.openid = oid;
                    return Ok(Info(u));
                }
            case "POST /mission/info":
                return Ok(Missions().Select(m => (object)new { id = S(m, "id"), name = S(m, "name"), bonus = N(m, "bonus"), limit_type = S(m, "limit_type") }).ToList());
            case "POST /mission/submit":
                {
                    JsonData m = M(mid);
                    if (m == null) return Err(NO_MISSION, "unknown mission " + mid);
                    long mult = Math.Max(1, N(d, "multiple")), bonus = N(d, "bonus") != 0 ? N(d, "bonus") : N(m, "bonus");
                    if (N(m, "max") > 0 && bonus * mult > N(m, "max")) return Err(BONUS_MAX, "超出限额");
                    object lim = Limit(u, m);
                    if (lim != null) return lim;
                    long next = u.coin + bonus * mult - N(d, "cost");
                    if (next < 0) return Err(NO_COIN, "金豆不足");
                    Rec r = AddRec(u, mid, bonus * mult);
                    long delta = next - u.coin;
                    u.coin = next;
                    return Ok(new { current_coin = u.coin, coin_delta = delta, record = R(r) });
                }
            case "POST /mission/multiple":
                {
                    Rec r = s_Recs.Find(x => x.id == S(d, "record_id") && x.user == u.id && x.mission == mid);
                    long mult = N(d, "multiple");
                    if (r == null || r.doubled || r.bonus <= 0 || mult < 2) return Err(NO_RECORD, "记录不存在或已翻倍");
                    long extra = r.bonus * (mult - 1);
                    r.bonus += extra;
                    r.doubled = true;
                    u.coin += extra;
                    return Ok(new { current_coin = u.coin, coin_delta = extra, record = R(r) });
                }
            case "POST /mission/query":
                {
                    long days = N(d, "days"), size = Math.Max(1, N(d, "size")), index = Math.Max(1, N(d, "index"));
                    List<Rec> l = s_Recs.Where(r => r.user == u.id && (mid == null || r.mission == mid) && (days <= 0 || r.time.Date > DateTime.Today.AddDays(-days))).ToList();
                    return Ok(new { total = l.Count, records = l.Skip((int)((index - 1) * size)).Take((int)size).Select(R).ToList() });
                }
            case "POST /withdraw/info":
                return Ok(new
                {
                    today_exchange_rate = N(s_Conf, "rate"),
                    missions = Missions().Where(m => S(m, "id").StartsWith("draw_")).Select(m => (object)new
                    {
                        id = S(m, "id").Substring(5), name = S(m, "name"), coin = (long)Math.Round(D(m, "yuan") * D(s_Conf, "rate"))
                    }).ToList()
                });
            case "POST /withdraw/request":
                if (string.IsNullOrEmpty(S(d, "real_name")) || string.IsNullOrEmpty(S(d, "card_id"))) return Err(BAD, "姓名或身份证号不能为空");
                return Spend(u, mid);
            case "POST /exchange/request":
                if (string.IsNullOrEmpty(S(d, "email"))) return Err(BAD, "email required");
                return Spend(u, S(d, "gift_id"));
            case "POST /invitation/bind":
                {
                    User inv = s_Users.Find(x => x.id == S(d, "code"));
                    if (inv == null || inv == u || u.inviter != null) return Err(NO_INVITE, "邀请码无效");
                    long award = N(s_Conf, "invite_award");
                    u.inviter = inv.id;
                    u.coin += award;
                    inv.coin += award;
                    return Ok(new { current_coin = u.coin, user = Info(u), award });
                }
            case "POST /invitation/record":
                {
                    List<object> l = s_Users.Where(x => x.inviter == u.id).Select(Info).ToList();
                    return Ok(new { total = l.Count, records = l });
                }
            case "POST /data/store":
                u.store[S(d, "key") ?? ""] = S(d, "value");
                return Ok(null);
            case "POST /data/retrieve":
                {
                    string v;
                    return Ok(u.store.TryGetValue(S(d, "key") ?? "", out v) ? v : null);
                }
        }
        return null;
    }
}
