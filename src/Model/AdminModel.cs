using System;
using System.Configuration;
using System.Net.Http;

namespace BillerLite.Model.AdminModel
{
    public static class WebFunctions
    {
        /// <summary>
        /// GET of the path against the admin server's base address, read from the appSettings key
        /// BillerLiteAdminURL of the config file.
        /// </summary>
        public static HttpResponseMessage CallBillerLiteAdminURL(string Path)
        {
            var BaseAddress = new Uri(ConfigurationManager.AppSettings["BillerLiteAdminURL"].TrimEnd('/') + "/");
            using (var Client = new HttpClient())
            {
                return Client.GetAsync(new Uri(BaseAddress, Path.TrimStart('/'))).Result;
            }
        }
    }
}
