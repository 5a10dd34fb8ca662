// Stand-in for the Ninject.Web.Common, Ninject.Web.Common.WebHost and Ninject.MVC5 packages, which no
// registry here serves: only what App_Start/NinjectWebCommon.cs calls. The kernel is the real Ninject.
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        static IKernel kernel;

        public IKernel Kernel { get { return kernel; } }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            DependencyResolver.SetResolver(t => kernel.TryGet(t), t => kernel.GetAll(t).ToList());
        }

        public void ShutDown()
        {
            kernel.Dispose();
        }
    }

    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication context) { }
        public void Dispose() { }
    }

    public class OnePerRequestHttpModule : HttpApplicationInitializationHttpModule { }

    public class NinjectHttpModule : HttpApplicationInitializationHttpModule { }
}
