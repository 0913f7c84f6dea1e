using System;
using System.Collections.Generic;

namespace NORTAVEL.API.Common.Config
{
    /// <summary>
    /// The environment Client runs against and the base URI of each endpoint group. The server
    /// root is read from the environment variable NORTAVEL_API_URI_&lt;Environment&gt; (e.g.
    /// NORTAVEL_API_URI_Production) or else NORTAVEL_API_URI, so no address is written in code.
    /// </summary>
    internal static class Config
    {
        private static readonly Dictionary<BaseUriType, string> Paths = new Dictionary<BaseUriType, string>
        {
            { BaseUriType.AccessToken, "token" },
            { BaseUriType.RefreshToken, "token" },
            { BaseUriType.Permission, "api/permission/" },
            { BaseUriType.UserInfo, "api/account/" },
            { BaseUriType.NavetFile, "api/navetfile/" },
            { BaseUriType.NavetFileProperty, "api/navetfileproperty/" },
            { BaseUriType.Crediflow, "api/crediflow/" }
        };

        public static Environment RunningEnvironment { get; set; }

        public static Uri GetBaseUri(BaseUriType type)
        {
            string root = System.Environment.GetEnvironmentVariable("NORTAVEL_API_URI_" + RunningEnvironment)
                ?? System.Environment.GetEnvironmentVariable("NORTAVEL_API_URI");
            if (String.IsNullOrEmpty(root))
            {
                throw new Exception.APIException(0, "No server address is set (NORTAVEL_API_URI).");
            }
            return new Uri(new Uri(root.TrimEnd('/') + "/"), Paths[type]);
        }
    }
}
