using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Creates a folder (with the folders above it) under the root path given.
    /// </summary>
    internal class CreateFolderCommand : Command
    {
        public CreateFolderCommand(PermissionIdentifier[] identifiers, string folderName, string rootPath)
            : base(BaseUriType.NavetFile, "folder", Method.POST, identifiers)
        {
            AddQuery("name", folderName);
            AddQuery("root", rootPath);
        }
    }
}
