/*
 * Builds a GET request on the NavetFileProperty service with an empty resource, so the file is
 * chosen only by the "path" query value.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Reads the properties of a file.
    /// </summary>
    internal class GetPropertiesCommand : Command
    {
        public GetPropertiesCommand(PermissionIdentifier[] identifiers, string filePath)
            : base(BaseUriType.NavetFileProperty, "", Method.GET, identifiers)
        {
            // The same "path" key the file commands use identifies the file here.
            AddQuery("path", filePath);
        }
    }
}
