namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Keeps the request token and then the access token of a sign-in.
    /// </summary>
    public interface ICredentialPersistence
    {
        Credential RequestToken { get; set; }

        Credential AccessToken { get; set; }
    }
}
