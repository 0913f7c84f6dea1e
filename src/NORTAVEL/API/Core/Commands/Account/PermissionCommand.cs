using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using RestSharp;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.Account
{
    /// <summary>
    /// Lists the user's permissions for the given scopes (all of them when none is given).
    /// </summary>
    internal class PermissionCommand : Command
    {
        public PermissionCommand() : base(BaseUriType.Permission, "", Method.GET)
        {
        }

        public List<Permission> Execute(PermissionIdentifier[] identifiers)
        {
            PermissionIdentifier = identifiers;
            return Execute<List<Permission>>(true);
        }
    }
}
