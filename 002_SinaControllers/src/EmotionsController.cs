/*
 * Fetches the emotion list from Sina as JSON and renders each entry as an img tag, concatenated
 * into ViewBag.Text for the view.
 */
using System;
using System.Web;
using System.Web.Mvc;
using WellaBex.Web.Weibo.Sina;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sina.Controllers
{
    public class EmotionsController : Controller
    {
        public ActionResult Index()
        {
            var re = SinaApi.Json.Emotions(string.Empty, string.Empty);

            var ems = JsonConvert.DeserializeObject<JArray>(re.Text);
            foreach ( var o in ems )
            {
                // The cast throws if an array element is not a JSON object.
                var item = (JObject) o;
                // ViewBag.Text starts null, which += treats as empty; url and phrase are
                // attribute-encoded because they sit inside quoted attributes.
                ViewBag.Text += string.Format("<img src=\"{0}\" alt=\"{1}\"/>",
                    HttpUtility.HtmlAttributeEncode((string) item["url"]),
                    HttpUtility.HtmlAttributeEncode((string) item["phrase"]));
            }

            return View();
        }
    }
}
