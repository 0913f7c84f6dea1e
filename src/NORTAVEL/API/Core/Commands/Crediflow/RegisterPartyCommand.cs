/*
 * Posts the Party as JSON to the party resource; UpdatePartyCommand targets the same resource with
 * PUT, so only the method tells the two apart.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Registers a new party.
    /// </summary>
    internal class RegisterPartyCommand : Command
    {
        public RegisterPartyCommand(Party party, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party", Method.POST, identifiers)
        {
            AddJsonBody(party);
        }
    }
}
