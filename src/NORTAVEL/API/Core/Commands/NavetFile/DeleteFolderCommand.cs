/*
 * Builds a DELETE request on the NavetFile "folder" resource, naming the folder through the same
 * "path" query key the file deletion uses.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Deletes a folder with everything in it.
    /// </summary>
    internal class DeleteFolderCommand : Command
    {
        /// <summary>
        /// Differs from DeleteFileCommand only in the resource name sent to the base Command.
        /// </summary>
        public DeleteFolderCommand(PermissionIdentifier[] identifiers, string folderPath)
            : base(BaseUriType.NavetFile, "folder", Method.DELETE, identifiers)
        {
            AddQuery("path", folderPath);
        }
    }
}
