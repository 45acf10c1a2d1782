using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Sina
{
    /// <summary>
    /// Registers the route {controller}/{action}/{id}, with User/Index as the default.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "User", action = "Index", id = UrlParameter.Optional });
        }
    }
}
