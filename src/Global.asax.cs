/*
 * At start-up, registers areas, Web API settings, global filters, routes and bundles in that
 * order. At shutdown, Application_End stops the Ninject bootstrapper.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace TORVEREL
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            WebApiConfig.Register(System.Web.Http.GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            BundleConfig.RegisterBundles(System.Web.Optimization.BundleTable.Bundles);
        }

        protected void Application_End()
        {
            App_Start.NinjectWebCommon.Stop();
        }
    }
}
