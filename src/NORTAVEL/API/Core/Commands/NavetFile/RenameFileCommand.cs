using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Renames a file in the root folder given (the service root when empty).
    /// </summary>
    internal class RenameFileCommand : Command
    {
        public RenameFileCommand(PermissionIdentifier[] identifiers, string fromFileName, string toFileName, string rootFolder)
            : base(BaseUriType.NavetFile, "file/rename", Method.PUT, identifiers)
        {
            AddQuery("from", fromFileName);
            AddQuery("to", toFileName);
            AddQuery("root", rootFolder);
        }
    }
}
