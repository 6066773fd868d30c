// Stand-in for the servers the game names: the publisher's game server (login, orders, owned items, ranking),
// the backup-save storage bucket, the InputCode database and the store pages the version check reads (a listing
// only once a test publishes it).
// One HttpListener on 127.0.0.1; state in memory; nothing is paid or granted except by a test's own call.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace StubServers
{
    public sealed class StubServer : IDisposable
    {
        const string KeyOk = "10001";
        const string KeyBadRequest = "10002";
        const string KeyNoOrder = "10003";
        const string KeyUnpaid = "10004";
        const int ErrorCodeOk = 10001;

        /// <summary>The hosts the code names; each is sent here by HostsSetting.</summary>
        static readonly string[] Hosts =
        {
            "203.0.113.10:7070",                        // CtrlTTS.GameURL_address
            "play.google.com",                          // Android store page
            "itunes.apple.com",                         // iOS store lookup
            "ranking-db.example",                       // CtrlRankingBackend.FirebaseDatabaseUrl (InputCode database)
            "YOUR_FIREBASE_PROJECT_ID.appspot.com",     // CtrlStorage bucket
            "files.example",                            // CtrlSaveData debug download (nothing there)
        };

        /// <summary>The publisher's goods (ObjMenuShop item ids).</summary>
        static readonly string[] Goods =
        {
            "English.zhaungru", "English.qcad", "English.wujinkaoshi", "English.wujinpaiming",
            "English.danci", "English.wutai", "English.beijing", "English.wujinfuxi",
        };

        sealed class Order
        {
            public string OrderId;
            public int RoleId;
            public string GoodId;
            public bool Paid;
        }

        sealed class Score
        {
            public int RoleId;
            public int Value;
            public long Seq;
        }

        sealed class CodeRecord
        {
            public long Code;
            public string Type;
            public long CountLimit;
        }

        readonly HttpListener _listener;
        readonly Thread _thread;
        readonly object _lock = new object();

        readonly Dictionary<string, int> _players = new Dictionary<string, int>();
        readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        readonly Dictionary<string, Dictionary<int, Score>> _ranks = new Dictionary<string, Dictionary<int, Score>>();
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        readonly Dictionary<long, CodeRecord> _codes = new Dictionary<long, CodeRecord>();
        readonly Dictionary<string, string> _listings = new Dictionary<string, string>();
        int _nextPlayerId = 1001;
        long _nextOrderNo = 10000001;
        long _scoreSeq;

        public int Port { get; private set; }

        /// <summary>The STUB_HOSTS value sending every host the code names to this server.</summary>
        public string HostsSetting { get; private set; }

        StubServer(HttpListener listener, int port)
        {
            _listener = listener;
            Port = port;
            List<string> map = new List<string>();
            foreach (string host in Hosts) map.Add(host + "=127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));
            HostsSetting = string.Join(",", map);
            _thread = new Thread(Loop) { IsBackground = true, Name = "StubServer" };
            _thread.Start();
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 = a free port).</summary>
        public static StubServer Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p.ToString(CultureInfo.InvariantCulture) + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 5) throw;
                    continue;
                }
                Console.WriteLine("[Server] listening on 127.0.0.1:" + p);
                return new StubServer(listener, p);
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int p = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return p;
        }

        public void Dispose()
        {
            try { _listener.Stop(); } catch (ObjectDisposedException) { }
            _listener.Close();
            _thread.Join(2000);
        }

        // ---- test-only calls ----

        /// <summary>Marks an order paid, as the payment provider would. False when there is no such order.</summary>
        public bool PayOrder(string orderId)
        {
            lock (_lock)
            {
                Order order;
                if (orderId == null || !_orders.TryGetValue(orderId, out order)) return false;
                order.Paid = true;
                Console.WriteLine("[Server] order " + orderId + " paid (" + order.GoodId + ")");
                return true;
            }
        }

        /// <summary>Adds a record to the InputCode database.</summary>
        public void AddInputCode(long code, string type, long countLimit)
        {
            lock (_lock)
            {
                _codes[code] = new CodeRecord { Code = code, Type = type ?? "", CountLimit = countLimit };
            }
        }

        /// <summary>Publishes an app's store listing at that version; the store pages show only published listings.</summary>
        public void PublishListing(string appId, string version)
        {
            lock (_lock)
            {
                _listings[appId] = version;
            }
        }

        // ---- serving ----

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[Server] error: " + e.Message);
                    try { Reply(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            HttpListenerResponse res = context.Response;
            Console.WriteLine("[Server] " + req.HttpMethod + " " + req.RawUrl);
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            byte[] body = ReadBody(req);

            if (path.StartsWith("/storage/", StringComparison.Ordinal))
            {
                Storage(req, res, path.Substring("/storage/".Length), body);
                return;
            }
            if (path.StartsWith("/InputCode/", StringComparison.Ordinal))
            {
                InputCode(req, res, path.Substring("/InputCode/".Length), body);
                return;
            }
            if (path == "/store/apps/details" || path == "/lookup")
            {
                // The Android page is asked by id, the iOS lookup by bundleId; an unpublished app is not found.
                bool ios = path == "/lookup";
                string version;
                lock (_lock) _listings.TryGetValue(req.QueryString[ios ? "bundleId" : "id"] ?? "", out version);
                // An unknown bundleId gets 404 here, but the real iTunes lookup answers it with
                // status 200, a resultCount of 0 and an empty results array.
                if (version == null)
                    Reply(res, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
                else if (ios)
                    Json(res, "{\"resultCount\":1,\"results\":[{\"version\":" + Str(version) + "}]}");
                else
                    Reply(res, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body><div itemprop=\"softwareVersion\"> " + version + " </div></body></html>"));
                return;
            }

            NameValueCollection f = Fields(req, body);
            string reply;
            lock (_lock)
            {
                switch (path)
                {
                    case "/game/teachlogin": reply = Login(f); break;
                    case "/game/IsBuy": reply = IsBuy(f); break;
                    case "/pay/addOrder": reply = AddOrder(f); break;
                    case "/pay/clientNoity": reply = ClientNotify(f); break;
                    case "/pay/clientReward": reply = ClientReward(f); break;
                    case "/game/addRank": reply = AddRank(f); break;
                    case "/game/selRank": reply = SelRank(f); break;
                    case "/game/selMyRank": reply = SelMyRank(f); break;
                    default: reply = null; break;
                }
            }
            if (reply == null)
                Reply(res, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
            else
                Json(res, reply);
        }

        // POST /game/teachlogin: gameId, channelId, sessionId, deviceUniqueID, pmtChannelId, verifyId
        string Login(NameValueCollection f)
        {
            string device = f["deviceUniqueID"];
            if (string.IsNullOrEmpty(device) || string.IsNullOrEmpty(f["sessionId"])) return Key(KeyBadRequest);
            int id;
            if (!_players.TryGetValue(device, out id))
            {
                id = _nextPlayerId++;
                _players[device] = id;
            }
            return "{\"key\":\"" + KeyOk + "\",\"result\":{\"iosId\":" + id + "}}";
        }

        // POST /game/IsBuy: gameId, roleId
        string IsBuy(NameValueCollection f)
        {
            int role;
            if (!Role(f["roleId"], out role)) return Key(KeyBadRequest);
            List<string> items = new List<string>();
            foreach (Order o in _orders.Values)
                if (o.RoleId == role && o.Paid && !items.Contains(o.GoodId)) items.Add(o.GoodId);
            List<string> quoted = new List<string>();
            foreach (string item in items) quoted.Add(Str(item));
            return "{\"key\":\"" + KeyOk + "\",\"result\":[" + string.Join(",", quoted) + "]}";
        }

        // POST /pay/addOrder: roleId, channelId, goodId, goodNumber, remark, publishChannel, extra, gameId
        string AddOrder(NameValueCollection f)
        {
            int role;
            string good = f["goodId"];
            if (!Role(f["roleId"], out role) || Array.IndexOf(Goods, good) < 0)
                return "{\"result\":{\"errorCode\":" + KeyBadRequest + "}}";
            Order order = new Order { OrderId = (_nextOrderNo++).ToString(CultureInfo.InvariantCulture), RoleId = role, GoodId = good };
            _orders[order.OrderId] = order;
            string extra = order.OrderId + "#@#null#@#" + (f["remark"] ?? good) + "#@#" + good + "#@#null#@#null";
            return "{\"result\":{\"errorCode\":" + ErrorCodeOk + ",\"orderId\":" + Str(order.OrderId) + ",\"extra\":" + Str(extra) + "}}";
        }

        // POST /pay/clientNoity: orderId, roleId, channelId, gameId
        string ClientNotify(NameValueCollection f)
        {
            string key;
            FindPaidOrder(f, out key);
            return Key(key);
        }

        // POST /pay/clientReward: orderId, roleId, channelId, gameId
        string ClientReward(NameValueCollection f)
        {
            string key;
            Order order = FindPaidOrder(f, out key);
            if (order == null) return Key(key);
            return "{\"key\":\"" + KeyOk + "\",\"result\":{\"goodsName\":" + Str(order.GoodId) + "}}";
        }

        Order FindPaidOrder(NameValueCollection f, out string key)
        {
            Order order;
            int role;
            string id = f["orderId"];
            if (string.IsNullOrEmpty(id) || !_orders.TryGetValue(id, out order) || !Role(f["roleId"], out role) || order.RoleId != role)
            {
                key = KeyNoOrder;
                return null;
            }
            if (!order.Paid)
            {
                key = KeyUnpaid;
                return null;
            }
            key = KeyOk;
            return order;
        }

        // GET /game/addRank?grade&roleid&values&channelId&gameId -> the player's 1-based rank
        string AddRank(NameValueCollection f)
        {
            int role, value;
            if (!Role(f["roleid"], out role) || !Int(f["values"], out value)) return Key(KeyBadRequest);
            Dictionary<int, Score> board = Board(f["grade"]);
            Score s;
            if (!board.TryGetValue(role, out s))
            {
                s = new Score { RoleId = role, Value = value, Seq = _scoreSeq++ };
                board[role] = s;
            }
            else if (value > s.Value)
            {
                s.Value = value;
                s.Seq = _scoreSeq++;
            }
            return "{\"key\":\"" + KeyOk + "\",\"result\":" + (Ranked(board).IndexOf(s) + 1) + "}";
        }

        // GET /game/selRank?grade&start&end&channelId&gameId -> entries start..end (0-based, inclusive)
        string SelRank(NameValueCollection f)
        {
            int start, end;
            if (!Int(f["start"], out start) || !Int(f["end"], out end) || start < 0) return Key(KeyBadRequest);
            List<Score> ranked = Ranked(Board(f["grade"]));
            List<string> rows = new List<string>();
            for (int i = start; i <= end && i < ranked.Count; i++)
                rows.Add("{\"roleId\":" + ranked[i].RoleId + ",\"maxScore\":" + ranked[i].Value.ToString(CultureInfo.InvariantCulture) + ".0}");
            return "{\"key\":\"" + KeyOk + "\",\"result\":[" + string.Join(",", rows) + "]}";
        }

        // GET /game/selMyRank?grade&roleid&channelId&gameId -> the player's 0-based rank
        string SelMyRank(NameValueCollection f)
        {
            int role;
            if (!Role(f["roleid"], out role)) return Key(KeyBadRequest);
            Dictionary<int, Score> board = Board(f["grade"]);
            Score s;
            if (!board.TryGetValue(role, out s)) return Key(KeyBadRequest);
            return "{\"key\":\"" + KeyOk + "\",\"result\":" + Ranked(board).IndexOf(s) + "}";
        }

        Dictionary<int, Score> Board(string grade)
        {
            grade = grade ?? "";
            Dictionary<int, Score> board;
            if (!_ranks.TryGetValue(grade, out board))
            {
                board = new Dictionary<int, Score>();
                _ranks[grade] = board;
            }
            return board;
        }

        static List<Score> Ranked(Dictionary<int, Score> board)
        {
            List<Score> list = new List<Score>(board.Values);
            list.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Seq.CompareTo(b.Seq));
            return list;
        }

        bool Role(string s, out int role)
        {
            return Int(s, out role) && _players.ContainsValue(role);
        }

        // GET /storage/<name> -> the bytes, 404 when absent. POST or PUT /storage/<name> stores the body
        // (a form body stores its field "data", base64) and answers {"name":..,"size":..}.
        void Storage(HttpListenerRequest req, HttpListenerResponse res, string name, byte[] body)
        {
            if (req.HttpMethod == "GET")
            {
                byte[] data;
                lock (_lock) _files.TryGetValue(name, out data);
                if (data == null) Reply(res, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
                else Reply(res, 200, "application/octet-stream", data);
                return;
            }
            if (req.HttpMethod != "POST" && req.HttpMethod != "PUT" || name.Length == 0)
            {
                Reply(res, 400, "text/plain", Encoding.UTF8.GetBytes("Bad Request"));
                return;
            }
            byte[] stored = body;
            if (IsForm(req))
            {
                try
                {
                    stored = Convert.FromBase64String(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))["data"] ?? "");
                }
                catch (FormatException)
                {
                    Reply(res, 400, "text/plain", Encoding.UTF8.GetBytes("Bad Request"));
                    return;
                }
            }
            lock (_lock) _files[name] = stored;
            Json(res, "{\"name\":" + Str(name) + ",\"size\":" + stored.Length + "}");
        }

        // GET /InputCode/<code> -> {"code":..,"type":"..","countLimit":..}, 404 when absent.
        // POST /InputCode/<code> with the form field countLimit writes that field back (the client counts a use).
        void InputCode(HttpListenerRequest req, HttpListenerResponse res, string codeText, byte[] body)
        {
            long code, countLimit = 0;
            CodeRecord r = null;
            // A POST here overwrites countLimit of an existing record, but in the Firebase
            // Realtime Database REST API a POST pushes a new child under a generated key, and
            // changing a field takes PUT or PATCH.
            bool write = req.HttpMethod == "POST";
            if (write && !long.TryParse(Fields(req, body)["countLimit"], NumberStyles.Integer, CultureInfo.InvariantCulture, out countLimit))
            {
                Reply(res, 400, "text/plain", Encoding.UTF8.GetBytes("Bad Request"));
                return;
            }
            if (long.TryParse(codeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                lock (_lock)
                {
                    _codes.TryGetValue(code, out r);
                    if (r != null && write) r.CountLimit = countLimit;
                }
            // An absent code gives 404 here, but the Firebase Realtime Database REST API answers a
            // read of an empty path with status 200 and the body null.
            if (r == null)
            {
                Reply(res, 404, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"not found\"}"));
                return;
            }
            Json(res, "{\"code\":" + r.Code + ",\"type\":" + Str(r.Type) + ",\"countLimit\":" + r.CountLimit + "}");
        }

        // ---- helpers ----

        static byte[] ReadBody(HttpListenerRequest req)
        {
            if (!req.HasEntityBody) return new byte[0];
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        static bool IsForm(HttpListenerRequest req)
        {
            return req.ContentType != null && req.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Query-string fields, plus form fields of a url-encoded body.</summary>
        static NameValueCollection Fields(HttpListenerRequest req, byte[] body)
        {
            NameValueCollection f = HttpUtility.ParseQueryString(req.Url.Query);
            if (IsForm(req)) f.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
            return f;
        }

        static bool Int(string s, out int value)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        static string Key(string key)
        {
            return "{\"key\":\"" + key + "\"}";
        }

        static string Str(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }

        static void Json(HttpListenerResponse res, string json)
        {
            Reply(res, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        static void Reply(HttpListenerResponse res, int status, string contentType, byte[] data)
        {
            res.StatusCode = status;
            res.ContentType = contentType;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.Close();
        }
    }
}
