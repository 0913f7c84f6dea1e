/*
 * Builds a DELETE request on the NavetFile service's "file" resource that names its target through
 * one "path" query value.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Deletes a file.
    /// </summary>
    internal class DeleteFileCommand : Command
    {
        /// <summary>
        /// The identifiers go unchanged to the base Command together with the service type,
        /// resource and method.
        /// </summary>
        public DeleteFileCommand(PermissionIdentifier[] identifiers, string filePath)
            : base(BaseUriType.NavetFile, "file", Method.DELETE, identifiers)
        {
            AddQuery("path", filePath);
        }
    }
}
