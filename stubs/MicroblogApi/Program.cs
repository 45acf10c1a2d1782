// Microblog API stand-in: a small working replacement of the microblog's open API server, which
// can't be had on these machines, for the site and the library to run against. It serves HTTP on
// the loopback address given on its command line, signs people in through a plain OAuth 1.0
// service, and answers the addresses that SinaApi calls from in-memory state, loaded from
// seed.json beside it and changed by the calls that post.
// Usage: dotnet MicroblogApi.dll http://127.0.0.1:8091/ APP_KEY APP_SECRET
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MicroblogApi
{
    /// <summary>
    /// Answers a call with an error status and body.
    /// </summary>
    class ApiException : Exception
    {
        public ApiException(int status, string message) : base(message)
        {
            Status = status;
        }

        public int Status { get; }
    }

    /// <summary>
    /// A request or access token: its secret and the sign-in it belongs to.
    /// </summary>
    class Token
    {
        public string Secret = Guid.NewGuid().ToString("N");
        public string Callback;
        public string Verifier;
        public long? User;
        public bool Access;
    }

    static class Program
    {
        const string Base62Digits = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Routes whose last path segment is an id.
        /// </summary>
        static readonly string[] PathIdRoutes = { "users/show", "statuses/user_timeline", "friends/ids", "followers/ids", "statuses/friends", "statuses/followers", "friendships/create", "pic" };

        /// <summary>
        /// Routes answered without a user.
        /// </summary>
        static readonly string[] OpenRoutes = { "emotions", "statuses/public_timeline", "queryid", "oauth/request_token", "oauth/authorize", "oauth/access_token", "pic" };

        static readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();
        static readonly Dictionary<long, (byte[] Bytes, string Type)> pictures = new Dictionary<long, (byte[], string)>();
        static string root, appKey, appSecret;
        static JObject state;

        // The call being answered; calls are answered one at a time.
        static HttpListenerContext context;
        static NameValueCollection parameters, oauth;
        static string pathId;
        static long? user;

        static void Main(string[] args)
        {
            (root, appKey, appSecret) = (args[0], args[1], args[2]);
            state = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            Console.WriteLine("Microblog API stand-in on " + root);
            while (true)
            {
                context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath.Trim('/');
                bool xml = path.EndsWith(".xml");
                path = Regex.Replace(path, @"\.(xml|json)$", "");
                try
                {
                    JToken result = Answer(path);
                    if (result != null) Write(200, result, xml);
                }
                catch (Exception e)
                {
                    int status = e is ApiException api ? api.Status : 400;
                    Write(status, new JObject { ["error"] = e.Message, ["error_code"] = status, ["request"] = "/" + path }, xml);
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// Answers one call: a document to write as JSON or XML, or null when the answer is written.
        /// </summary>
        static JToken Answer(string path)
        {
            HttpListenerRequest request = context.Request;
            byte[] body;
            using (MemoryStream buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            parameters = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true)
                parameters.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
            string idRoute = PathIdRoutes.FirstOrDefault(r => path.StartsWith(r + "/"));
            if (idRoute != null) (path, pathId) = (idRoute, path.Substring(idRoute.Length + 1));
            user = Authenticate();
            if (!path.StartsWith("oauth/") && path != "pic" && parameters["source"] != appKey)
                throw new ApiException(400, "source is not the app key");
            if (user == null && !OpenRoutes.Contains(path))
                throw new ApiException(401, "a signed-in user is needed");
            switch (path)
            {
                case "oauth/request_token":
                    if (oauth["oauth_consumer_key"] == null) throw new ApiException(401, "the call is not signed");
                    return Form(new Token { Callback = oauth["oauth_callback"] }, "&oauth_callback_confirmed=true");
                case "oauth/authorize":
                    Token pending = RequestToken(parameters["oauth_token"]);
                    if (request.HttpMethod == "GET")
                    {
                        // The real service's authorize page asks for an account and its password.
                        // This form takes only a user id, and the post signs in any id found in
                        // the users list, with no password.
                        Write(200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<form method=\"post\">User id <input name=\"user_id\" /> <input type=\"submit\" value=\"Sign in\" /></form>"));
                        return null;
                    }
                    pending.User = (long)User(Id("user_id"))["id"];
                    pending.Verifier = Guid.NewGuid().ToString("N");
                    context.Response.Redirect(pending.Callback + (pending.Callback.Contains('?') ? "&" : "?") + "oauth_token=" + parameters["oauth_token"] + "&oauth_verifier=" + pending.Verifier);
                    return null;
                case "oauth/access_token":
                    Token granted = RequestToken(oauth["oauth_token"]);
                    if (granted.Verifier == null || granted.Verifier != oauth["oauth_verifier"]) throw new ApiException(401, "the verifier does not match");
                    tokens.Remove(oauth["oauth_token"]);
                    return Form(new Token { User = granted.User, Access = true }, "&user_id=" + granted.User);
                case "pic":
                    var picture = pictures[long.Parse(pathId)];
                    Write(200, picture.Type, picture.Bytes);
                    return null;
                case "emotions":
                    return new JArray(state["emotions"].Where(e => string.IsNullOrEmpty(parameters["type"]) || (string)e["type"] == parameters["type"]));
                case "statuses/public_timeline":
                    return Timeline(state["statuses"], Status);
                case "queryid":
                    return new JObject { ["id"] = parameters["isBase62"] == "1" ? FromBase62Mid(Required("mid")) : Id("mid") };
                case "users/show":
                    return User(PathUser());
                case "statuses/user_timeline":
                    long owner = PathUser();
                    return Timeline(state["statuses"].Where(s => (long)s["user"] == owner
                        && (parameters["feature"] != "1" || s["retweeted_status"] == null)
                        && (parameters["feature"] != "2" || s["original_pic"] != null)), Status);
                case "statuses/mentions":
                    string mention = "@" + User(user.Value)["screen_name"];
                    return Timeline(state["statuses"].Where(s => ((string)s["text"]).Contains(mention)), Status);
                case "statuses/comments_by_me":
                    return Timeline(state["comments"].Where(c => (long)c["user"] == user), Comment);
                case "statuses/comments_to_me":
                    return Timeline(state["comments"].Where(ToMe), Comment);
                case "statuses/comments_timeline":
                    return Timeline(state["comments"].Where(c => (long)c["user"] == user || ToMe(c)), Comment);
                case "statuses/repost_timeline":
                    long reposted = (long)Find("statuses", Id("id"))["id"];
                    return Timeline(state["statuses"].Where(s => (long?)s["retweeted_status"] == reposted), Status);
                case "statuses/repost_by_me":
                    long reposter = (long)User(Id("id"))["id"];
                    return Timeline(state["statuses"].Where(s => (long)s["user"] == reposter && s["retweeted_status"] != null), Status);
                case "friends/ids":
                    return Cursor("ids", Follows(PathUser(), 0, 1), id => id);
                case "followers/ids":
                    return Cursor("ids", Follows(PathUser(), 1, 0), id => id);
                case "statuses/friends":
                    return Cursor("users", Follows(PathUser(), 0, 1), UserWithStatus);
                case "statuses/followers":
                    return Cursor("users", Follows(PathUser(), 1, 0), UserWithStatus);
                case "friendships/create":
                    long followed = PathUser();
                    if (IsFollowing(user.Value, followed)) throw new ApiException(400, "already followed");
                    ((JArray)state["follows"]).Add(new JArray(user, followed));
                    return User(followed);
                case "friendships/exists":
                    return new JObject { ["friends"] = IsFollowing(Id("user_a"), Id("user_b")) };
                case "friendships/show":
                    JObject source = User(Long("source_id") ?? user.Value), target = User(Id("target_id"));
                    return new JObject { ["source"] = Relation(source, target), ["target"] = Relation(target, source) };
                case "statuses/update":
                    return Status(Post(Required("status")));
                case "statuses/repost":
                    JObject original = Find("statuses", Id("id"));
                    JObject repost = Post(parameters["status"] ?? string.Empty);
                    repost["retweeted_status"] = original["id"];
                    // is_comment 1 comments the reposted status, 2 its original, 3 both.
                    long isComment = Long("is_comment") ?? 0;
                    JObject first = original["retweeted_status"] == null ? original : Find("statuses", (long)original["retweeted_status"]);
                    foreach (JObject commented in new[] { isComment % 2 == 1 ? original : null, isComment >= 2 ? first : null }.Where(s => s != null).Distinct())
                        Add("comments", new JObject { ["user"] = user, ["status"] = commented["id"], ["text"] = repost["text"] });
                    return Status(repost);
                case "statuses/upload":
                    string boundary = "--" + Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)").Groups[1].Value;
                    string part = Encoding.Latin1.GetString(body).Split(boundary).FirstOrDefault(p => p.Contains("name=\"pic\"")) ?? throw new ApiException(400, "pic is missing");
                    int start = part.IndexOf("\r\n\r\n") + 4;
                    JObject pictured = Post(Required("status"));
                    pictures[(long)pictured["id"]] = (Encoding.Latin1.GetBytes(part.Substring(start, part.Length - start - 2)), Regex.Match(part.Substring(0, start), "Content-Type: (.*)\r").Groups[1].Value);
                    // The picture is served by this server's own pic route. The real service gives
                    // original_pic addresses on its separate image hosts.
                    pictured["original_pic"] = root + "pic/" + pictured["id"];
                    return Status(pictured);
                default:
                    throw new ApiException(404, "no such address");
            }
        }

        /// <summary>
        /// Checks the OAuth 1.0 HMAC-SHA1 signature of a call that carries one; answers its user,
        /// the owner of an access token, or null.
        /// </summary>
        static long? Authenticate()
        {
            oauth = new NameValueCollection();
            string header = context.Request.Headers["Authorization"];
            if (header == null || !header.StartsWith("OAuth ")) return null;
            foreach (Match m in Regex.Matches(header, "([^\\s,=]+)=\"([^\"]*)\""))
                oauth[Uri.UnescapeDataString(m.Groups[1].Value)] = Uri.UnescapeDataString(m.Groups[2].Value);
            Token token = null;
            if (oauth["oauth_consumer_key"] != appKey || (oauth["oauth_token"] != null && !tokens.TryGetValue(oauth["oauth_token"], out token)))
                throw new ApiException(401, "unknown app key or token");
            NameValueCollection signed = new NameValueCollection(parameters);
            foreach (string name in oauth.AllKeys.Where(k => k != "oauth_signature" && k != "realm"))
                signed.Add(name, oauth[name]);
            var pairs = signed.AllKeys.SelectMany(k => signed.GetValues(k).Select(v => (Key: Escape(k), Value: Escape(v))))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal);
            string baseString = context.Request.HttpMethod + "&" + Escape(context.Request.Url.GetLeftPart(UriPartial.Path)) + "&" + Escape(string.Join("&", pairs.Select(p => p.Key + "=" + p.Value)));
            byte[] key = Encoding.ASCII.GetBytes(Escape(appSecret) + "&" + Escape(token?.Secret ?? string.Empty));
            // Only the signature is compared here. Unlike the real service, the age of
            // oauth_timestamp is not checked, so an old timestamp is not refused.
            if (Convert.ToBase64String(HMACSHA1.HashData(key, Encoding.ASCII.GetBytes(baseString))) != oauth["oauth_signature"])
                throw new ApiException(401, "invalid signature");
            return token != null && token.Access ? token.User : null;
        }

        static string Escape(string value) => Uri.EscapeDataString(value);

        static Token RequestToken(string key) =>
            key != null && tokens.TryGetValue(key, out Token token) && !token.Access ? token : throw new ApiException(401, "unknown request token");

        /// <summary>
        /// Keeps a new token and answers it form-encoded.
        /// </summary>
        static JToken Form(Token token, string more)
        {
            string key = Guid.NewGuid().ToString("N");
            tokens[key] = token;
            Write(200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("oauth_token=" + key + "&oauth_token_secret=" + token.Secret + more));
            return null;
        }

        static void Write(int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(body);
        }

        static void Write(int status, JToken result, bool xml)
        {
            string text = xml
                ? JsonConvert.DeserializeXNode((result is JArray ? new JObject { ["item"] = result } : result).ToString(), "result").ToString()
                : result.ToString(Formatting.None);
            Write(status, xml ? "text/xml; charset=utf-8" : "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        static string Required(string name) =>
            string.IsNullOrWhiteSpace(parameters[name]) ? throw new ApiException(400, name + " is missing") : parameters[name];

        static long Id(string name) => long.Parse(Required(name));

        static long? Long(string name) => parameters[name] == null ? null : long.Parse(parameters[name]);

        static long PathUser() => (long)User(long.Parse(pathId))["id"];

        static JObject Find(string list, long id) =>
            (JObject)state[list].FirstOrDefault(o => (long)o["id"] == id) ?? throw new ApiException(400, list + " has no id " + id);

        static JObject User(long id) => (JObject)Find("users", id).DeepClone();

        static JObject UserWithStatus(long id)
        {
            JObject result = User(id);
            JToken latest = state["statuses"].Where(s => (long)s["user"] == id).OrderByDescending(s => (long)s["id"]).FirstOrDefault();
            if (latest != null) result["status"] = Status(latest);
            return result;
        }

        static JObject Status(JToken status)
        {
            JObject result = (JObject)status.DeepClone();
            result["mid"] = result["id"].ToString();
            result["user"] = User((long)status["user"]);
            if (status["retweeted_status"] != null) result["retweeted_status"] = Status(Find("statuses", (long)status["retweeted_status"]));
            return result;
        }

        static JObject Comment(JToken comment)
        {
            JObject result = (JObject)comment.DeepClone();
            result["user"] = User((long)comment["user"]);
            result["status"] = Status(Find("statuses", (long)comment["status"]));
            if (comment["reply_comment"] != null) result["reply_comment"] = Comment(Find("comments", (long)comment["reply_comment"]));
            return result;
        }

        /// <summary>
        /// A comment that another user wrote on a status of the caller.
        /// </summary>
        static bool ToMe(JToken comment) => (long)comment["user"] != user && (long)Find("statuses", (long)comment["status"])["user"] == user;

        /// <summary>
        /// The ids at the other end of the follows whose end "from" (0 follower, 1 followed) is id.
        /// </summary>
        static IEnumerable<long> Follows(long id, int from, int to) => state["follows"].Where(f => (long)f[from] == id).Select(f => (long)f[to]);

        static bool IsFollowing(long a, long b) => Follows(a, 0, 1).Contains(b);

        static JObject Relation(JObject a, JObject b) => new JObject
        {
            ["id"] = a["id"],
            ["screen_name"] = a["screen_name"],
            ["following"] = IsFollowing((long)a["id"], (long)b["id"]),
            ["followed_by"] = IsFollowing((long)b["id"], (long)a["id"])
        };

        /// <summary>
        /// A new status of the caller with the optional values of statuses/update.
        /// </summary>
        static JObject Post(string text)
        {
            JObject status = new JObject { ["user"] = user, ["text"] = text, ["source"] = appKey };
            foreach (string name in new[] { "in_reply_to_status_id", "lat", "long", "annotations" })
                if (parameters[name] != null) status[name] = parameters[name];
            return Add("statuses", status);
        }

        static JObject Add(string list, JObject item)
        {
            item["id"] = state[list].Max(o => (long)o["id"]) + 1;
            item["created_at"] = DateTime.UtcNow.ToString("r");
            ((JArray)state[list]).Add(item);
            return item;
        }

        /// <summary>
        /// Newest first, with since_id, max_id, count and page; base_app 1 keeps what this app posted.
        /// </summary>
        static JArray Timeline(IEnumerable<JToken> items, Func<JToken, JObject> render)
        {
            long since = Long("since_id") ?? 0, max = Long("max_id") ?? 0, count = Long("count") ?? 20, page = Long("page") ?? 1;
            return new JArray(items.Where(i => (long)i["id"] > since && (max == 0 || (long)i["id"] <= max) && (parameters["base_app"] != "1" || i["source"] != null))
                .OrderByDescending(i => (long)i["id"]).Skip((int)((page - 1) * count)).Take((int)count).Select(render));
        }

        /// <summary>
        /// A page of a list by count and cursor; next_cursor is 0 on the last page.
        /// </summary>
        static JObject Cursor(string name, IEnumerable<long> ids, Func<long, JToken> render)
        {
            List<long> all = ids.OrderBy(i => i).ToList();
            int cursor = (int)Math.Max(0, Long("cursor") ?? 0), count = (int)(Long("count") ?? 50);
            return new JObject
            {
                [name] = new JArray(all.Skip(cursor).Take(count).Select(render)),
                ["next_cursor"] = cursor + count < all.Count ? cursor + count : 0,
                ["previous_cursor"] = Math.Max(0, cursor - count)
            };
        }

        /// <summary>
        /// The mid of a short message link: 4-character base-62 groups from the right, each 7 digits.
        /// </summary>
        static long FromBase62Mid(string mid)
        {
            string number = string.Empty;
            for (int end = mid.Length; end > 0; end -= 4)
            {
                long group = mid.Substring(Math.Max(0, end - 4), Math.Min(4, end)).Aggregate(0L, (n, c) => n * 62 + Base62Digits.IndexOf(c));
                number = (end > 4 ? group.ToString("D7") : group.ToString()) + number;
            }
            return long.Parse(number);
        }
    }
}
