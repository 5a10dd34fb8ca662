/*
 * Registers a single style bundle, ~/Content/css, that includes only ~/Content/Site.css.
 */
using System.Web.Optimization;

namespace TORVEREL
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            bundles.Add(new StyleBundle("~/Content/css").Include("~/Content/Site.css"));
        }
    }
}
