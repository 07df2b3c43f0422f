namespace ASP
{
    /// <summary>
    /// The site's application class, which ASP.NET names after Global.asax
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
