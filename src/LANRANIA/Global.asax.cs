/*
 * Starts the MVC application by configuring log4net from XML configuration, then registering a
 * route that maps URLs to controller/action/id, defaulting to Home's LogOn.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace LANRANIA
{
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd handler resources bypass MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "LogOn", id = UrlParameter.Optional });
        }

        protected void Application_Start()
        {
            log4net.Config.XmlConfigurator.Configure();
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
