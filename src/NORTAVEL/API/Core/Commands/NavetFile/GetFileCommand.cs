/*
 * Builds a GET request on the NavetFile "file" resource for one path, and through Execute returns
 * the response as a NavetFile object.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Reads one file with its content.
    /// </summary>
    internal class GetFileCommand : Command
    {
        public GetFileCommand(PermissionIdentifier[] identifiers, string path)
            : base(BaseUriType.NavetFile, "file", Method.GET, identifiers)
        {
            AddQuery("path", path);
        }

        /// <summary>
        /// The full name Common.Dto.NavetFile is needed because inside this namespace the bare name
        /// NavetFile resolves to the namespace itself, not to the class.
        /// </summary>
        public Common.Dto.NavetFile Execute()
        {
            return Execute<Common.Dto.NavetFile>(true);
        }
    }
}
