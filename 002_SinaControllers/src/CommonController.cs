using System.Web.Mvc;

namespace Sina.Controllers
{
    /// <summary>
    /// Before each action puts the signed-in user's id, kept in Session["weibo_uid"] by
    /// OAuthController, into ViewBag.UserId.
    /// </summary>
    public class CommonController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            ViewBag.UserId = Session["weibo_uid"];
            base.OnActionExecuting(filterContext);
        }
    }
}
