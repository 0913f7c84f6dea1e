/*
 * Sends a GET with no body to party/{partyId}/check/{queryPartyId}; for example, partyId 5 and
 * queryPartyId 9 give party/5/check/9.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Looks up one party by its id.
    /// </summary>
    internal class CheckSinglePartyCommand : Command
    {
        public CheckSinglePartyCommand(long partyId, long queryPartyId, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/check/" + queryPartyId, Method.GET, identifiers)
        {
        }
    }
}
