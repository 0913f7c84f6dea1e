/*
 * Builds a PUT request on the NavetFile "file/move" resource, sending the source and the
 * destination folder as the "from" and "to" query values.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Moves a file into another folder.
    /// </summary>
    internal class MoveFileCommand : Command
    {
        public MoveFileCommand(PermissionIdentifier[] identifiers, string fromFileName, string toFolderPath)
            : base(BaseUriType.NavetFile, "file/move", Method.PUT, identifiers)
        {
            AddQuery("from", fromFileName);
            // The target is a folder path, not a new file name.
            AddQuery("to", toFolderPath);
        }
    }
}
