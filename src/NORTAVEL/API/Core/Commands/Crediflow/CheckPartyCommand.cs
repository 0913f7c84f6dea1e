/*
 * Posts a QueryParty as JSON to party/{partyId}/check under the given scopes; having no Execute of
 * its own, it runs through the inherited Execute<T>.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Looks up the parties that match a query.
    /// </summary>
    internal class CheckPartyCommand : Command
    {
        public CheckPartyCommand(long partyId, QueryParty queryParty, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/check", Method.POST, identifiers)
        {
            AddJsonBody(queryParty);
        }
    }
}
