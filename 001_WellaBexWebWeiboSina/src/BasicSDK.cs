using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Sends requests signed with OAuth 1.0 to an API whose addresses are relative to the root that the
    /// appSettings entry WeiboApiRoot gives. The request token and then the access token are kept
    /// through the ICredentialPersistence.
    /// </summary>
    public abstract class BasicSDK
    {
        private readonly ICredentialPersistence credentialPersistence;

        protected BasicSDK(OAuth oauth, ICredentialPersistence credentialPersistence, ResponseType responseType)
        {
            this.OAuth = oauth;
            this.credentialPersistence = credentialPersistence;
            this.ResponseType = responseType;
        }

        public OAuth OAuth { get; private set; }

        public ResponseType ResponseType { get; private set; }

        /// <summary>
        /// The encoding an uploaded file is written in.
        /// </summary>
        public virtual Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        /// <summary>
        /// Percent-encodes all but letters, digits and - . _ ~, as OAuth 1.0 requires.
        /// </summary>
        protected virtual string UrlEncode(string input)
        {
            return Uri.EscapeDataString(input);
        }

        protected virtual string AppendQuery(string url, string pName, string pValue)
        {
            return url + (url.Contains("?") ? "&" : "?") + pName + "=" + pValue;
        }

        /// <summary>
        /// 获取授权页: gets a request token for the callback, keeps it and returns the authorize address.
        /// </summary>
        protected string GetAuthorizationUrl(string requestTokenUrl, string authorizeUrl, string callbackUrl, out NameValueCollection responseParameters)
        {
            responseParameters = OAuth.ParseParameters(Send("GET", requestTokenUrl, null, new NameValueCollection { { "oauth_callback", callbackUrl } }, null).Text);
            credentialPersistence.RequestToken = new Credential(responseParameters["oauth_token"], responseParameters["oauth_token_secret"]);
            return AppendQuery(new Uri(ApiRoot, authorizeUrl).ToString(), "oauth_token", responseParameters["oauth_token"]);
        }

        /// <summary>
        /// 保存访问令牌: trades the kept request token and the verifier for an access token and keeps it.
        /// </summary>
        protected bool SaveAccessTokenCredential(string verifier, string accessTokenUrl, out NameValueCollection responseParameters)
        {
            responseParameters = OAuth.ParseParameters(Send("GET", accessTokenUrl, credentialPersistence.RequestToken, new NameValueCollection { { "oauth_verifier", verifier ?? string.Empty } }, null).Text);
            if (string.IsNullOrEmpty(responseParameters["oauth_token"])) return false;
            credentialPersistence.AccessToken = new Credential(responseParameters["oauth_token"], responseParameters["oauth_token_secret"]);
            return true;
        }

        /// <summary>
        /// GET, signed with the kept access token when useAccessToken is true, else with the app key alone.
        /// </summary>
        protected ResponseObj HttpGet(string url, bool useAccessToken = true)
        {
            return Send("GET", url, useAccessToken ? credentialPersistence.AccessToken : null, new NameValueCollection(), null);
        }

        /// <summary>
        /// POST, with the file as multipart/form-data where one is given.
        /// </summary>
        protected ResponseObj HttpPost(string url, FilePostData postData = null)
        {
            return Send("POST", url, credentialPersistence.AccessToken, new NameValueCollection(), postData);
        }

        private static Uri ApiRoot
        {
            get { return new Uri(ConfigurationManager.AppSettings["WeiboApiRoot"]); }
        }

        private ResponseObj Send(string method, string url, Credential token, NameValueCollection oauthParameters, FilePostData postData)
        {
            Uri uri = new Uri(ApiRoot, url);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = OAuth.GetAuthorizationHeader(method, uri, token, oauthParameters);
            if (method == "POST")
            {
                byte[] body = new byte[0];
                request.ContentType = "application/x-www-form-urlencoded";
                if (postData != null)
                {
                    string boundary = Guid.NewGuid().ToString("N");
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    body = Encoding.GetBytes(string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n{4}\r\n--{0}--\r\n",
                        boundary, postData.FieldName, postData.FileName, postData.ContentType, postData.Content));
                }
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = e.Response;
            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new ResponseObj { Text = reader.ReadToEnd() };
            }
        }
    }
}
