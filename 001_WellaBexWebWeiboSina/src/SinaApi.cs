/*
 * Builds requests for Sina Weibo REST endpoints on top of BasicSDK, and converts message ids
 * between their numeric and short text forms. Each API method checks its required arguments and
 * calls CreateRequestUrl, which takes a resource URL template, adds encoded path segments, the
 * .xml or .json extension and the source key. The method then adds its optional query values one
 * by one through AppendQuery and passes the URL to the base HttpGet or HttpPost. Every query value
 * goes through the overridden UrlEncode, so callers pass raw text. The OAuth steps follow the
 * usual order: GetAuthorizationUrl first, then SaveAccessToken with the verifier the user brings
 * back. GetBase62Mid and GetLongMid make no request.
 */
using System;
using System.Text;
using System.Collections.Specialized;

namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Sealed subclass that supplies the Sina-specific URL templates, encoding rules and file field
    /// name to the shared BasicSDK request plumbing.
    /// </summary>
    public sealed class SinaApi : BasicSDK
    {
        /// <summary>
        /// Passes all three dependencies straight to BasicSDK. The response type chosen here
        /// decides the extension that CreateRequestUrl adds to every endpoint.
        /// </summary>
        public SinaApi(OAuth oauth, ICredentialPersistence credentialPersistence, ResponseType responseType)
            : base(oauth, credentialPersistence, responseType) { }

        /// <summary>
        /// The three upload overloads that take a posted file or a stream hand this encoding to
        /// FilePostData. The overload that takes string content does not.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Encoding.GetEncoding("iso-8859-1"); }
        }


        /// <summary>
        /// 获取返回类型为XML的API实例
        /// </summary>
        /// <returns>SinaAPi实例</returns>
        public static SinaApi Xml
        {
            // Each read of this property builds a new instance with a new OAuth object and a new
            // SessionCredentialPersistence. Nothing is cached, so keep the instance you get rather
            // than reading the property again for each call.
            get { return new SinaApi(new OAuth(), new SessionCredentialPersistence(), ResponseType.Xml); }
        }

        /// <summary>
        /// 获取返回类型为Json的API实例
        /// </summary>
        /// <returns>SinaAPi实例</returns>
        public static SinaApi Json
        {
            // Same as Xml, except for the response type. CreateRequestUrl will therefore add
            // ".json" instead of ".xml".
            get { return new SinaApi(new OAuth(), new SessionCredentialPersistence(), ResponseType.Json); }
        }

        #region 私有方法

        /// <summary>
        /// 创建请求API的路径
        /// </summary>
        /// <param name="urlTemplate">URL模板</param>
        /// <param name="restParams">RESTful进路径中的URL片段</param>
        /// <returns>请求API的路径</returns>
        private string CreateRequestUrl(string urlTemplate, params string[] restParams)
        {
            // Fails fast on a blank template. Every public API method in this class reaches this
            // check before it sends a request.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(urlTemplate), "url template can not be empty or null");
            //RESTful
            string suffix = string.Empty;
            // restParams may be empty. Then the suffix stays empty and the extension is added
            // directly to the template.
            foreach (string restParam in restParams)
            {
                // Each path value is encoded once and written after "/"; for example, the value 123
                // gives the suffix "/123".
                suffix += @"/" + UrlEncode(restParam);
            }
            // These two checks are separate ifs, not if/else. A response type that is neither Xml
            // nor Json leaves the URL with no extension. Example: a template T, the path value
            // "123" and Json give T/123.json.
            if (this.ResponseType == ResponseType.Xml) urlTemplate = urlTemplate + suffix + ".xml";
            if (this.ResponseType == ResponseType.Json) urlTemplate = urlTemplate + suffix + ".json";
            // The consumer key is sent as the source query parameter on every API URL. It goes
            // through the overridden AppendQuery, so it is encoded by this class's UrlEncode.
            return AppendQuery(urlTemplate, "source", this.OAuth.ConsumerCredential.Key);
        }
        #endregion

        #region override

        /// <summary>
        /// Runs the base encoding first. It then turns any of the five characters ! * ( ) ' that
        /// are still in the result into their percent-escaped forms. Existing percent escapes
        /// contain none of these characters, so they are left alone.
        /// </summary>
        protected override string UrlEncode(string input)
        {
            return base.UrlEncode(input).Replace("!", "%21").Replace("*", "%2A").Replace("(", "%28").Replace(")", "%29").Replace("'", "%27");
        }

        /// <summary>
        /// Encodes only the value, never the parameter name, and then defers to the base method.
        /// API methods must therefore pass raw text such as the status message. A value that is
        /// already percent-encoded would have its % signs encoded a second time.
        /// </summary>
        protected override string AppendQuery(string url, string pName, string pValue)
        {
            return base.AppendQuery(url, pName, UrlEncode(pValue));
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 获取OAuth 认证授权页
        /// <param name="callbackUrl">应用传入的回调地址</param>
        /// </summary>
        public string GetAuthorizationUrl(string callbackUrl)
        {
            // Receives the parameters from the request-token response. They are discarded: only
            // the authorization page URL is returned to the caller.
            NameValueCollection responseParameters;
            // Passes the request-token and authorize endpoint templates from the resources
            // together with the caller's callback URL. The base class does the token exchange and
            // builds the authorization URL.
            return base.GetAuthorizationUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_oauth_request_token, WellaBex.Web.Weibo.Sina.Properties.Resources.url_oauth_authorize, callbackUrl, out responseParameters);
        }

        /// <summary>
        /// 保存授权验证
        /// </summary>
        /// <param name="verifier">验证标识</param>
        /// </summary>
        /// <returns>是否成功</returns>
        public bool SaveAccessToken(string verifier)
        {
            // Convenience overload: it runs the same exchange and throws away the user id.
            string userId;
            return SaveAccessToken(verifier, out userId);
        }

        /// <summary>
        /// 保存授权验证
        /// </summary>
        /// <param name="verifier">验证标识</param>
        /// <param name="userId">用户ID</param>
        /// </summary>
        /// <returns>是否成功</returns>
        public bool SaveAccessToken(string verifier, out string userId)
        {
            // An out parameter must be assigned on every path, so this sets the value seen on
            // failure: an empty string, not null.
            userId = string.Empty;
            NameValueCollection parameters;
            // The base method exchanges the verifier at the access-token endpoint. Saving the
            // credential happens there, through the ICredentialPersistence given to the
            // constructor.
            if (SaveAccessTokenCredential(verifier, WellaBex.Web.Weibo.Sina.Properties.Resources.url_oauth_access_token, out parameters))
            {
                // NameValueCollection returns null for a missing key. On success, userId is null
                // if the response has no user_id entry, even though the method returns true.
                userId = parameters["user_id"];
                return true;
            }
            return false;
        }
        #endregion

        #region 公共属性和方法
        /// <summary>
        /// MID转换URL短ID
        /// </summary>
        public string GetBase62Mid(long mid)
        {
            // Converts a numeric mid to the short form used in message links, working on 7-digit
            // decimal chunks cut from the right. The padding adds 0 to 6 zeros: a 16-digit mid gets
            // 5, giving 21 digits and three chunks; a 14-digit mid gets none.
            string strMid = mid.ToString();
            //不足位数前面补'0'
            strMid = strMid.PadLeft((strMid.Length + 6) / 7 * 7, '0');
            // A new encoder is created on each call, so no encoder state is shared between calls.
            Base62Encoder encoder = new Base62Encoder();
            string base62String = string.Empty;
            //基于7位一截断进行转换，基于7位的原因是2的41次方大于10的12次方
            for (int i = 0; i * 7 < strMid.Length; i++)
            {
                // A 7-digit chunk is at most 9,999,999, which is below 62^4 = 14,776,336. So each
                // chunk needs at most four base-62 characters; every chunk after the first is
                // padded to exactly four, the chunk width that GetLongMid reads back.
                string chunk = encoder.ToBase62String(long.Parse(strMid.Substring(i * 7, 7)));
                // The first chunk is left unpadded, so its leading zeros disappear from the
                // output. The short form can therefore have a length that is not a multiple of
                // four. GetLongMid pads on the left to make up for this. Example: a 9-digit mid is
                // padded to 14 digits. Its chunks are the top 2 digits (first chunk, short) and
                // the low 7 digits (four characters).
                base62String += i == 0 ? chunk : chunk.PadLeft(4, '0');
            }
            // Only the string is returned. GetMessageUrlFromMid puts this value into the
            // message-link template.
            return base62String;
        }

        /// <summary>
        /// 获取返回Long型的MID
        /// </summary>
        public long GetLongMid(string base62Mid)
        {
            // Reverses GetBase62Mid. It cuts the short form into 4-character chunks from the right,
            // decodes each one and joins the decimal results as text, every chunk after the first
            // as exactly seven digits.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(base62Mid), "base62 mid string can not be empty or null");
            //不足位数前面补'*'
            base62Mid = base62Mid.PadLeft((base62Mid.Length + 3) / 4 * 4, '*');
            // The padding adds 0 to 3 '*' characters. A 9-character string gets 3 (9 % 4 = 1,
            // 4 − 1 = 3), giving 12 characters and three chunks.
            Base62Encoder encoder = new Base62Encoder();
            // The decimal digits are built up as text. Joining chunks this way keeps each later
            // chunk's leading zeros, which numeric addition would lose.
            string strMid = string.Empty;
            for (int i = 0; i * 4 < base62Mid.Length; i++)
            {
                // TrimStart removes the '*' padding before decoding, so the decoder only ever sees
                // real characters. The first chunk of a 9-character input is "***" plus one
                // character, and only that one character is decoded.
                string chunk = encoder.FromBase62String(base62Mid.Substring(i * 4, 4).TrimStart('*')).ToString();
                // Padding each later chunk to seven digits mirrors GetBase62Mid, which cut the
                // number into 7-digit groups. A later chunk that decodes to 12 becomes "0000012".
                strMid += i == 0 ? chunk : chunk.PadLeft(7, '0');
            }
            // long.Parse throws OverflowException when the joined digits exceed the long range.
            // Long inputs can do this, since each extra 4-character chunk adds seven digits.
            return long.Parse(strMid);
        }

        /// <summary>
        /// 获取官方的表情列表，当表情类型为face,ani可选类别为，ani_cartoon(动漫表情),ani_bilibili（bilibili表情）,brand（品牌表情）
        /// </summary>
        /// <param name="type">表情的类型:face:普通表情；ani:魔法表情；cartoon:动漫表情</param>
        /// <param name="language">语言：cnname：中文；twname：台湾地区</param>
        /// <returns>响应对象</returns>
        public ResponseObj Emotions(string type, string language)
        {
            // No path segments are passed, so the URL is just the template with the extension and
            // the source key.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_emotions);
            // Blank or whitespace values are left out of the query, not sent empty. The server
            // then applies its own default.
            if (!string.IsNullOrWhiteSpace(type)) requestUrl = AppendQuery(requestUrl, "type", type);
            if (!string.IsNullOrWhiteSpace(language)) requestUrl = AppendQuery(requestUrl, "language", language);
            // Passes false as the second argument to HttpGet, as Public_Timeline and Queryid do.
            // The other read methods use the one-argument form.
            return HttpGet(requestUrl, false);
        }

        /// <summary>
        /// 获取最新的公共微博
        /// </summary>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="base_app">是否基于当前应用来获取数据。1表示基于当前应用来获取数据，默认为0。</param>
        public ResponseObj Public_Timeline(int? count, bool? base_app)
        {
            // count is not range-checked here. Any value the caller gives is sent as it is.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_public_timeline);
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            // The nullable bool becomes the flag "1" or "0". Null leaves base_app out.
            // Statuses_User_Timeline instead takes base_app as an int and sends the number
            // unchanged.
            if (base_app != null) requestUrl = AppendQuery(requestUrl, "base_app", base_app.Value ? "1" : "0");
            return HttpGet(requestUrl, false);
        }

        /// <summary>
        /// 根据用户ID获取用户资料
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        public ResponseObj Users_Show(string id)
        {
            // The id becomes a URL path segment, so it is checked for blank first. A blank id
            // would give a path with an empty segment.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            // Example: the id "123" with Xml gives the template plus "/123.xml", then the source
            // parameter.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_users_show, id);
            return HttpGet(requestUrl);
        }
        #region 评论接口

        /// <summary>
        /// 获取当前登录用户所接收到的评论列表
        /// </summary>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的评论（即比since_id时间晚的评论），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的评论，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        public ResponseObj Statuses_Comments_Timeline(long? since_id = null, long? max_id = null, int? count = null, int? page = null)
        {
            // All four filters are optional. Each is appended only when it has a value, always in
            // the order since_id, max_id, count, page. With no arguments the request carries only
            // the source key.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_comments_timeline);
            // since_id and max_id are sent as the plain decimal text of the long value.
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }

        /// <summary>
        /// 获取当前登录用户所发出的评论列表
        /// </summary>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的评论（即比since_id时间晚的评论），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的评论，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        public ResponseObj Statuses_Comments_By_Me(long? since_id, long? max_id, int? count, int? page = null)
        {
            // Same query building as Statuses_Comments_Timeline. Here only page has a default, so
            // callers must pass since_id, max_id and count, even if null.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_comments_by_me);
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }


        /// <summary>
        /// 获取最新的提到登录用户的评论
        /// </summary>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的评论（即比since_id时间晚的评论），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的评论，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        public ResponseObj Statuses_Comments_To_Me(long? since_id = null, long? max_id = null, int? count = null, int? page = null)
        {
            // Same optional-filter pattern as the other comment timelines, with all four
            // parameters defaulting to null.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_comments_to_me);
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }

        #endregion

        #region 转发接口
        /// <summary>
        /// 返回指定微博信息的转发微博列表
        /// </summary>
        /// <param name="id">（必选）需要查询的微博ID，String类型。</param>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的转发（即比since_id时间晚的转发），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的转发，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        public ResponseObj Statuses_Repost_Timeline(long id, long? since_id = null, long? max_id = null, int? count = null, int? page = null)
        {
            // Unlike Users_Show, the status id is sent as a query value, not as a path segment.
            // The template is therefore used with no suffix.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_repost_timeline);
            // id is a non-nullable long, so it is always sent. There is no blank check because no
            // empty value can occur.
            requestUrl = AppendQuery(requestUrl, "id", id.ToString());
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }
        /// <summary>
        /// 获取当前登录用户转发的微博列表。
        /// </summary>
        /// <param name="id">（必选）需要查询的微博ID，String类型。</param>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的转发（即比since_id时间晚的转发），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的转发，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        ///<return>转发微博图文列表</return>
        public ResponseObj Statuses_Repost_By_Me(long id, long? since_id, long? max_id, int? count, int? page)
        {
            // Same layout as Statuses_Repost_Timeline: id always in the query, then the optional
            // filters. Here every parameter is required at the call site because none has a
            // default.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_repost_by_me);
            requestUrl = AppendQuery(requestUrl, "id", id.ToString());
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }
        #endregion

        #region 微博接口

        /// <summary>
        /// 获取最新的提到当前登录用户的微博
        /// </summary>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的微博（即比since_id时间晚的微博），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的微博，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        ///<return>微博图文列表</return>
        public ResponseObj Statuses_Mentions(long? since_id = null, long? max_id = null, int? count = null, int? page = null)
        {
            // No user argument: the request relies on the stored credentials used by the
            // one-argument HttpGet. All four filters are optional.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_mentions);
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            return HttpGet(requestUrl);
        }

        #endregion
        #region 用户接口

        /// <summary>
        /// 获取用户的关注列表
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="cursor">返回结果的游标，下一页用返回值里的next_cursor，上一页用previous_cursor，默认为0。</param>
        /// <returns>用户的列表</returns>
        public ResponseObj Friends_Ids(string id, int? count, int? cursor)
        {
            // The user id goes into the path, so a blank value is rejected before the URL is
            // built.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            // count and cursor follow as query values. A cursor of null leaves paging to the
            // server's default.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_friends_ids, id);
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (cursor != null) requestUrl = AppendQuery(requestUrl, "cursor", cursor.Value.ToString());
            return HttpGet(requestUrl);
        }

        /// <summary>
        /// 获取用户的粉丝列表
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="cursor">返回结果的游标，下一页用返回值里的next_cursor，上一页用previous_cursor，默认为0。</param>
        /// <returns>用户的列表</returns>
        public ResponseObj Followers_Ids(string id, int? count, int? cursor)
        {
            // Same URL shape as Friends_Ids, using the followers template.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_followers_ids, id);
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (cursor != null) requestUrl = AppendQuery(requestUrl, "cursor", cursor.Value.ToString());
            return HttpGet(requestUrl);
        }
        #endregion

        #region 关系接口
        /// <summary>
        /// 获取用户已关注的用户列表及每位用户的最新一条微博。返回目标用户关注的人列表，以及每个用户的
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="cursor">返回结果的游标，下一页用返回值里的next_cursor，上一页用previous_cursor，默认为0。</param>
        public ResponseObj Statuses_Friends(string id, int? count, int? cursor)
        {
            // Checks the id before building a path-based URL, like the other user-list methods.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_friends, id);
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (cursor != null) requestUrl = AppendQuery(requestUrl, "cursor", cursor.Value.ToString());
            return HttpGet(requestUrl);
        }

        /// <summary>
        /// 获取用户的粉丝列表及每位粉丝的最新一条微博。返回用户的粉丝列表，以及每个粉丝的最新一条微博
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="cursor">返回结果的游标，下一页用返回值里的next_cursor，上一页用previous_cursor，默认为0。</param>
        public ResponseObj Statuses_Followers(string id, int? count, int? cursor)
        {
            // Same pattern as Statuses_Friends, against the followers template.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_followers, id);
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (cursor != null) requestUrl = AppendQuery(requestUrl, "cursor", cursor.Value.ToString());
            return HttpGet(requestUrl);
        }
        #endregion

        /// <summary>
        /// 获取用户发布的微博
        /// </summary>
        /// <param name="id">需要查询的用户ID。</param>
        /// <param name="since_id">若指定此参数，则返回ID比since_id大的微博（即比since_id时间晚的微博），默认为0。</param>
        /// <param name="max_id">	若指定此参数，则返回ID小于或等于max_id的微博，默认为0。</param>
        /// <param name="count">单页返回的记录条数，默认为50。</param>
        /// <param name="page">返回结果的页码，默认为1。</param>
        /// <param name="base_app">是否基于当前应用来获取数据。1表示基于当前应用来获取数据，默认为0。</param>
        /// <param name="feature">过滤类型ID，0：全部、1：原创、2：图片、3：视频、4：音乐，默认为0。</param>
        ///<return>微博图文列表</return>
        public ResponseObj Statuses_User_Timeline(string id, long? since_id, long? max_id, int? count, int? page, int? base_app, int? feature)
        {
            // The user id is the only required value. The six optional filters that follow are
            // each added only when non-null.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_user_timeline, id);
            if (since_id != null) requestUrl = AppendQuery(requestUrl, "since_id", since_id.Value.ToString());
            if (max_id != null) requestUrl = AppendQuery(requestUrl, "max_id", max_id.Value.ToString());
            if (count != null) requestUrl = AppendQuery(requestUrl, "count", count.Value.ToString());
            if (page != null) requestUrl = AppendQuery(requestUrl, "page", page.Value.ToString());
            // base_app and feature are ints here and are sent as numbers unchanged. No check
            // limits them to the values the parameter docs list.
            if (base_app != null) requestUrl = AppendQuery(requestUrl, "base_app", base_app.Value.ToString());
            if (feature != null) requestUrl = AppendQuery(requestUrl, "feature", feature.Value.ToString());
            return HttpGet(requestUrl);
        }

        /// <summary>
        /// 转发一条微博信息。
        /// </summary>
        /// <param name="id">要转发的微博ID。</param>
        /// <param name="status">添加的转发文本，默认为空，必须做URLencode，内容不超过140个汉字。</param>
        /// <param name="is_comment">是否在转发的同时发表评论，0：否、1：评论给当前微博、2：评论给原微博、3：都评论，默认为0 。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Repost(long id,string status, int? is_comment = null)
        {
            // Parameters travel in the query string even though the request is a POST. HttpPost
            // receives only the URL.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_repost);
            requestUrl = AppendQuery(requestUrl, "id", id.ToString());
            // A blank status is left out entirely, so the repost goes out with no added text.
            if(!string.IsNullOrWhiteSpace(status)) requestUrl = AppendQuery(requestUrl, "status", status);
            if (is_comment != null) requestUrl = AppendQuery(requestUrl, "is_comment", is_comment.Value.ToString());
            // One-argument HttpPost: there is no form body, so everything the server needs is
            // already in the URL.
            return HttpPost(requestUrl);
        }

        #region 微博接口
        /// <summary>
        /// 发布一条微博
        /// </summary>
        /// <param name="status">要发布的微博文本内容，内容不超过140个汉字。</param>
        /// <param name="in_reply_to_status_id">要评论的微博ID。</param>
        /// <param name="lat">纬度 ，有效范围：-90.0到+90.0，+表示北纬，默认为0.0。</param>
        /// <param name="longArg">经度，有效范围：-180.0到+180.0，+表示东经，默认为0.0。</param>
        /// <param name="annotations">元数据，主要是为了方便第三方应用记录一些适合于自己使用的信息，每条微博可以包含一个或者多个元数据，必须以json字串的形式提交，字串长度不超过512个字符，具体内容可以自定。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Update(string status,long? in_reply_to_status_id = null,float? lat = null,float? longArg = null, string annotations = null)
        {
            // Unlike Statuses_Repost, an empty status is rejected here, before any request is
            // built.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(status), "status can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_update);
            // The raw status text is encoded once by AppendQuery. Callers must not encode it
            // themselves.
            requestUrl = AppendQuery(requestUrl, "status", status);
            if (in_reply_to_status_id != null) requestUrl = AppendQuery(requestUrl, "in_reply_to_status_id", in_reply_to_status_id.Value.ToString());
            if (lat != null) requestUrl = AppendQuery(requestUrl, "lat", lat.Value.ToString());
            // The parameter is named longArg because long is a C# keyword, but the query name sent
            // is "long".
            if (longArg != null) requestUrl = AppendQuery(requestUrl, "long", longArg.Value.ToString());
            if (!string.IsNullOrWhiteSpace(annotations)) requestUrl = AppendQuery(requestUrl, "annotations", annotations);
            return HttpPost(requestUrl);
        }

        /// <summary>
        /// 发布一条原创微博
        /// </summary>
        /// <param name="status">要发布的微博文本内容，内容不超过140个汉字。</param>
        /// <param name="picFileName">要上传的图片,支持JPEG、GIF、PNG格式，图片大小限制为5M。</param>
        /// <param name="picContent">上传图片的内容信息</param>
        /// <param name="picContentType">上传的图片内容类型,如“image/png”,“image/jpg”,“image/jpeg”,“image/gif”</param>
        /// <param name="lat">纬度 ，有效范围：-90.0到+90.0，+表示北纬，默认为0.0。</param>
        /// <param name="longArg">经度，有效范围：-180.0到+180.0，+表示东经，默认为0.0。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Upload(string status, string picFileName, string picContent, string picContentType, float? lat, float? longArg)
        {
            // All four string arguments are required and are checked before the URL is built, so a
            // blank one fails before any request is made.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(status), "status can not be empty or null");
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(picFileName), "picFileName can not be empty or null");
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(picContent), "picContent can not be empty or null");
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(picContentType), "picContentType can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_upload);
            requestUrl = AppendQuery(requestUrl, "status", status);
            if (lat != null) requestUrl = AppendQuery(requestUrl, "lat", lat.Value.ToString());
            if (longArg != null) requestUrl = AppendQuery(requestUrl, "long", longArg.Value.ToString());
            // Of the four overloads, this is the only one that builds FilePostData without the
            // class Encoding. The file goes in the multipart field named "pic". status, lat and
            // long stay in the URL.
            FilePostData postData = new FilePostData(picFileName, picContent, "pic", picContentType);
            return HttpPost(requestUrl, postData);
        }

        /// <summary>
        /// 发布一条原创微博
        /// </summary>
        /// <param name="status">要发布的微博文本内容，内容不超过140个汉字。</param>
        /// <param name="postFile">图片微博内容文件，支持JPEG、GIF、PNG格式，图片大小限制为5M。</param>
        /// <param name="lat">纬度 ，有效范围：-90.0到+90.0，+表示北纬，默认为0.0。</param>
        /// <param name="longArg">经度，有效范围：-180.0到+180.0，+表示东经，默认为0.0。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Upload(string status, System.Web.HttpPostedFileBase postFile, float? lat, float? longArg)
        {
            // Same flow as the other upload overloads. It needs a non-blank status and a non-null
            // posted file.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(status), "status can not be empty or null");
            WellaBex.Checker.Parameter(postFile != null, "postFile can not be null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_upload);
            requestUrl = AppendQuery(requestUrl, "status", status);
            if (lat != null) requestUrl = AppendQuery(requestUrl, "lat", lat.Value.ToString());
            if (longArg != null) requestUrl = AppendQuery(requestUrl, "long", longArg.Value.ToString());
            // The posted file and the class Encoding go to FilePostData under the field name
            // "pic". The body is built there, not in this method.
            FilePostData postData = new FilePostData(postFile, Encoding, "pic");
            return HttpPost(requestUrl, postData);
        }

        /// <summary>
        /// 发布一条原创微博
        /// </summary>
        /// <param name="status">要发布的微博文本内容，内容不超过140个汉字。</param>
        /// <param name="postFile">图片微博内容文件，支持JPEG、GIF、PNG格式，图片大小限制为5M。</param>
        /// <param name="lat">纬度 ，有效范围：-90.0到+90.0，+表示北纬，默认为0.0。</param>
        /// <param name="longArg">经度，有效范围：-180.0到+180.0，+表示东经，默认为0.0。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Upload(string status, System.Web.HttpPostedFile postFile, float? lat, float? longArg)
        {
            // Mirrors the HttpPostedFileBase overload for the older HttpPostedFile type.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(status), "status can not be empty or null");
            WellaBex.Checker.Parameter(postFile != null, "postFile can not be null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_upload);
            requestUrl = AppendQuery(requestUrl, "status", status);
            if (lat != null) requestUrl = AppendQuery(requestUrl, "lat", lat.Value.ToString());
            if (longArg != null) requestUrl = AppendQuery(requestUrl, "long", longArg.Value.ToString());
            // Same field name "pic" and Encoding as the HttpPostedFileBase overload.
            FilePostData postData = new FilePostData(postFile, Encoding, "pic");
            return HttpPost(requestUrl, postData);
        }

        /// <summary>
        /// 发布一条原创微博
        /// </summary>
        /// <param name="status">要发布的微博文本内容，内容不超过140个汉字。</param>
        /// <param name="picFileName">要上传的图片,支持JPEG、GIF、PNG格式，图片大小限制为5M。</param>
        /// <param name="picStream">上传图片的内容流</param>
        /// <param name="picContentType">上传的图片内容类型,如“image/png”,“image/jpg”,“image/jpeg”,“image/gif”</param>
        /// <param name="lat">纬度 ，有效范围：-90.0到+90.0，+表示北纬，默认为0.0。</param>
        /// <param name="longArg">经度，有效范围：-180.0到+180.0，+表示东经，默认为0.0。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Statuses_Upload(string status, string picFileName, System.IO.Stream picStream, string picContentType, float? lat, float? longArg)
        {
            // Stream-based overload. The file name and content type are required because
            // FilePostData gets them directly, not from a posted-file object.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(status), "status can not be empty or null");
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(picFileName), "picFileName can not be empty or null");
            WellaBex.Checker.Parameter(picStream != null, "picStream can not be null");
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(picContentType), "picContentType can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_statuses_upload);
            requestUrl = AppendQuery(requestUrl, "status", status);
            if (lat != null) requestUrl = AppendQuery(requestUrl, "lat", lat.Value.ToString());
            if (longArg != null) requestUrl = AppendQuery(requestUrl, "long", longArg.Value.ToString());
            // This class does not read, rewind or dispose the stream. It hands it to FilePostData,
            // and HttpPost sends the data.
            FilePostData postData = new FilePostData(picFileName, picStream, Encoding, "pic", picContentType);
            return HttpPost(requestUrl, postData);
        }
        #endregion

        #region 关系接口

        /// <summary>
        /// Follows the user whose id is given. The id goes into the URL path, and the request is a
        /// POST with no body.
        /// </summary>
        public ResponseObj Friendships_Create(string id)
        {
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(id), "id can not be empty or null");
            // Encoded by CreateRequestUrl as a single path segment.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_friendships_create, id);
            return HttpPost(requestUrl);
        }

        /// <summary>
        /// 获取指定的关系链
        /// </summary>
        /// <param name="user_a">需要查询的用户ID。</param>
        /// <param name="user_b">需要查询的另一用户ID。</param>
        public ResponseObj Friendships_Exists(long user_a, long user_b)
        {
            // Both user ids are required longs and are always sent as query values.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_friendships_exists);
            requestUrl = AppendQuery(requestUrl, "user_a", user_a.ToString());
            requestUrl = AppendQuery(requestUrl, "user_b", user_b.ToString());

            return HttpGet(requestUrl);
        }

        /// <summary>
        /// 获取两个用户之间的详细关系情况。返回两个用户关系的详细情况。
        /// </summary>
        /// <param name="target_id">		需要查询的目标用户ID。</param>
        /// <param name="source_id">需要查询的源用户ID。</param>
        public ResponseObj Friendships_Show(long target_id, long? source_id = null)
        {
            // target_id is always sent. source_id is added only when given, and otherwise left for
            // the server to resolve.
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_friendships_show);
            requestUrl = AppendQuery(requestUrl, "target_id", target_id.ToString());
            // A null source_id leaves the parameter out instead of sending 0.
            if (source_id != null) requestUrl = AppendQuery(requestUrl, "source_id", source_id.Value.ToString());
            return HttpGet(requestUrl);
        }
        #endregion

        /// <summary>
        /// 获取指定微博的http地址
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="msgId">微博id</param>
        /// <returns>指定微博的http地址</returns>
        public string GetMessageUrl(long userId, long msgId)
        {
            // Fills the ":userid" and ":id" placeholders in the resource template by plain text
            // replacement. No request is made and no source key is added.
            return WellaBex.Web.Weibo.Sina.Properties.Resources.url_user_statuses_id.Replace(":userid", userId.ToString()).Replace(":id", msgId.ToString());
        }

        /// <summary>
        /// 根据微博ID和微博发布人ID返回单条微博内容的URL地址
        /// </summary>
        /// <param name="userId">微博发布人ID</param>
        /// <param name="mid">微博ID</param>
        /// <returns>单条微博内容的URL地址</returns>
        public string GetMessageUrlFromMid(long userId, long mid)
        {
            // Same idea as GetMessageUrl, but the message part is the short form from
            // GetBase62Mid, placed at ":mid".
            return (WellaBex.Web.Weibo.Sina.Properties.Resources.url_user_statuses_id_by_mid.Replace(":userid", userId.ToString())).Replace(":mid", GetBase62Mid(mid));
        }

        /// <summary>
        /// ID域MID域互转:获取微博和评论，私信等消息数据的ID。
        /// </summary>
        /// <param name="mid">微博或消息的mid。</param>
        /// <param name="type">微博类型：1：微博、2：私信、3：评论、4：群组。</param>
        /// <param name="inbox">收件箱和发件箱，0：发件箱、1：收件箱，此参数为微博类型为私信时的必选参数。</param>
        /// <param name="isBase62">是否base62编码，0：否、1：是，默认为0.</param>
        /// <param name="is_batch">是否使用批量模式，0：否、1：是，默认为0。</param>
        /// <returns>响应对象</returns>
        public ResponseObj Queryid(string mid, int type, int? inbox, bool? isBase62, bool? is_batch = null)
        {
            // mid is a string so that a short-form value can also be passed, as isBase62 allows.
            // It is trimmed before it is sent.
            WellaBex.Checker.Parameter(!string.IsNullOrWhiteSpace(mid), "mid can not be empty or null");
            string requestUrl = CreateRequestUrl(WellaBex.Web.Weibo.Sina.Properties.Resources.url_queryid);
            // Trim removes surrounding whitespace only. Inner whitespace is left in and gets
            // encoded.
            requestUrl = AppendQuery(requestUrl, "mid", mid.Trim());
            requestUrl = AppendQuery(requestUrl, "type", type.ToString());
            if (inbox != null) requestUrl = AppendQuery(requestUrl, "inbox", inbox.Value.ToString());
            // Both nullable bools become "1" or "0", and a null leaves the parameter out. inbox is
            // sent as a plain number.
            if (isBase62 != null) requestUrl = AppendQuery(requestUrl, "isBase62", isBase62.Value ? "1" : "0");
            if (is_batch != null) requestUrl = AppendQuery(requestUrl, "is_batch", is_batch.Value ? "1" : "0");
            // Uses the two-argument HttpGet with false, as Emotions and Public_Timeline do.
            return HttpGet(requestUrl,false);
        }
        #endregion
    }
}
