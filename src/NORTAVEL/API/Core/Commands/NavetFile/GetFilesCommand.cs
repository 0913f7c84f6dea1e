using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.NavetFile
{
    /// <summary>
    /// Lists the files of a folder whose properties match the filter (a value starting with "!" is a contains search).
    /// </summary>
    internal class GetFilesCommand : Command
    {
        public GetFilesCommand(PermissionIdentifier[] identifiers, string path, Dictionary<string, string> filterProperties)
            : base(BaseUriType.NavetFile, "files", Method.GET, identifiers)
        {
            AddQuery("path", path);
            if (filterProperties != null)
            {
                AddQuery("filter", Newtonsoft.Json.JsonConvert.SerializeObject(filterProperties));
            }
        }

        public List<NavetFileMeta> Execute()
        {
            return Execute<List<NavetFileMeta>>(true);
        }
    }
}
