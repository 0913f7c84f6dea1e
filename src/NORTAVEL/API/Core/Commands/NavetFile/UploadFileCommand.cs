using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Uploads a local file into a folder, replacing a file of the same name (its properties are kept).
    /// </summary>
    internal class UploadFileCommand : Command
    {
        public UploadFileCommand(PermissionIdentifier[] identifiers, string localPath, string serverPath)
            : base(BaseUriType.NavetFile, "file", Method.POST, identifiers)
        {
            AddQuery("path", serverPath);
            AddQuery("name", System.IO.Path.GetFileName(localPath));
            Parameters.Add(new RequestParameter { Name = "application/octet-stream", Value = System.IO.File.ReadAllBytes(localPath), Type = ParameterType.RequestBody });
        }
    }
}
