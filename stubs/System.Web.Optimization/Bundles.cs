// Stand-in for the Microsoft.AspNet.Web.Optimization package, which no registry here serves: only what
// Global.asax.cs, BundleConfig.cs and the layout call. A style bundle renders one link per included file.
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public string Path;
        public List<string> Files = new List<string>();

        public Bundle(string virtualPath) { Path = virtualPath; }

        public Bundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle> { }

    public static class BundleTable
    {
        public static BundleCollection Bundles = new BundleCollection();
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            var files = paths.SelectMany(p => BundleTable.Bundles.Where(b => b.Path == p).SelectMany(b => b.Files));
            return new HtmlString(string.Concat(files.Select(f =>
                "<link href=\"" + VirtualPathUtility.ToAbsolute(f) + "\" rel=\"stylesheet\"/>\n")));
        }
    }
}
