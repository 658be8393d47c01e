/*
 * Serves the Error view two ways: ErrorPage names it explicitly, while Error finds it through its
 * own action name.
 */
using System.Web.Mvc;

namespace LANRANIA.Controllers
{
    /// <summary>
    /// 出错页面：ErrorPage 为整页，Error 为子页面，都用 Views/Shared/Error
    /// </summary>
    public class ErrorController : Controller
    {
        public ActionResult ErrorPage()
        {
            return View("Error");
        }

        public ActionResult Error()
        {
            return View();
        }
    }
}
