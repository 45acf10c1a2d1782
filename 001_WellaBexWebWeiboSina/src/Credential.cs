namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// An OAuth key and its secret: the app's, or a request or access token's.
    /// </summary>
    public class Credential
    {
        public Credential(string key, string secret)
        {
            this.Key = key;
            this.Secret = secret;
        }

        public string Key { get; private set; }

        public string Secret { get; private set; }
    }
}
