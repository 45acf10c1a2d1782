using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Signs requests with OAuth 1.0 HMAC-SHA1 under the app's credential, read from the appSettings
    /// entries WeiboAppKey and WeiboAppSecret.
    /// </summary>
    public class OAuth
    {
        public OAuth()
        {
            this.ConsumerCredential = new Credential(ConfigurationManager.AppSettings["WeiboAppKey"], ConfigurationManager.AppSettings["WeiboAppSecret"]);
        }

        public Credential ConsumerCredential { get; private set; }

        /// <summary>
        /// 生成 Authorization 头: the oauth_ parameters, with the token where one is given, and their signature.
        /// </summary>
        public string GetAuthorizationHeader(string httpMethod, Uri url, Credential token, NameValueCollection oauthParameters)
        {
            NameValueCollection parameters = new NameValueCollection(oauthParameters)
            {
                { "oauth_consumer_key", ConsumerCredential.Key },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_version", "1.0" }
            };
            if (token != null) parameters.Add("oauth_token", token.Key);
            parameters.Add("oauth_signature", GenerateSignature(httpMethod, url, parameters, token == null ? null : token.Secret));
            return "OAuth " + string.Join(", ", parameters.AllKeys.Select(k => Uri.EscapeDataString(k) + "=\"" + Uri.EscapeDataString(parameters[k]) + "\""));
        }

        /// <summary>
        /// 生成签名: HMAC-SHA1 of the signature base string, keyed with the app's and the token's secrets.
        /// </summary>
        public string GenerateSignature(string httpMethod, Uri url, NameValueCollection oauthParameters, string tokenSecret)
        {
            NameValueCollection parameters = ParseParameters(url.Query);
            parameters.Add(oauthParameters);
            var pairs = parameters.AllKeys.SelectMany(k => parameters.GetValues(k).Select(v => new[] { Uri.EscapeDataString(k), Uri.EscapeDataString(v) }))
                .OrderBy(p => p[0], StringComparer.Ordinal).ThenBy(p => p[1], StringComparer.Ordinal);
            string baseString = httpMethod + "&" + Uri.EscapeDataString(url.GetLeftPart(UriPartial.Path)) + "&" + Uri.EscapeDataString(string.Join("&", pairs.Select(p => p[0] + "=" + p[1])));
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Uri.EscapeDataString(ConsumerCredential.Secret) + "&" + Uri.EscapeDataString(tokenSecret ?? string.Empty))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }

        /// <summary>
        /// Reads form-encoded name=value pairs, such as a query or a token answer. Under Mono,
        /// HttpUtility outside a web host replaces the appSettings that OAuth and BasicSDK read.
        /// </summary>
        internal static NameValueCollection ParseParameters(string text)
        {
            NameValueCollection parameters = new NameValueCollection();
            foreach (string pair in text.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                parameters.Add(WebUtility.UrlDecode(parts[0]), parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty);
            }
            return parameters;
        }
    }
}
