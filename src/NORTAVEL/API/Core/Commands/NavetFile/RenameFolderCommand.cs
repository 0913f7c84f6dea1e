/*
 * Builds a PUT request on the NavetFile "folder/rename" resource with the current and new folder
 * names as the "from" and "to" query values.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Renames a folder.
    /// </summary>
    internal class RenameFolderCommand : Command
    {
        /// <summary>
        /// Unlike RenameFileCommand, only two query values are sent and no root folder.
        /// </summary>
        public RenameFolderCommand(PermissionIdentifier[] identifiers, string fromFolderName, string toFolderName)
            : base(BaseUriType.NavetFile, "folder/rename", Method.PUT, identifiers)
        {
            AddQuery("from", fromFolderName);
            AddQuery("to", toFolderName);
        }
    }
}
