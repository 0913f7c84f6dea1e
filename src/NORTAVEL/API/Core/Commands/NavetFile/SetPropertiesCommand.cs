using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Sets the given properties of a file; properties not given are kept.
    /// </summary>
    internal class SetPropertiesCommand : Command
    {
        public SetPropertiesCommand(PermissionIdentifier[] identifiers, string filePath, Dictionary<string, string> properties)
            : base(BaseUriType.NavetFileProperty, "", Method.PUT, identifiers)
        {
            AddQuery("path", filePath);
            AddJsonBody(properties);
        }
    }
}
