using System.Web;

namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// Keeps the tokens in the ASP.NET session, which carries a sign-in from one request to the next.
    /// </summary>
    public class SessionCredentialPersistence : ICredentialPersistence
    {
        public Credential RequestToken
        {
            get { return (Credential)HttpContext.Current.Session["weibo_request_token"]; }
            set { HttpContext.Current.Session["weibo_request_token"] = value; }
        }

        public Credential AccessToken
        {
            get { return (Credential)HttpContext.Current.Session["weibo_access_token"]; }
            set { HttpContext.Current.Session["weibo_access_token"] = value; }
        }
    }
}
