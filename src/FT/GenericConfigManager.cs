namespace FT.GenericBL
{
    /// <summary>
    /// Names of the site's settings in Web.config
    /// </summary>
    public static class GenericConfigManager
    {
        public const string WEBADMIN_CONN_STRING = "WebAdmin";
    }
}
