// The program's start: the class that site/Global.asax inherits (the application), which
// Kra_KraDoc_Imagedelete names. Global.asax gives its own generated class another name (ClassName),
// so that Mono's generated class derives from this one instead of clashing with it.
namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
    }
}
