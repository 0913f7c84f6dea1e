/*
 * Sends the Party as JSON with PUT to the party resource; the path has no party id, so the body
 * carries the party, including its ID.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Updates a registered party.
    /// </summary>
    internal class UpdatePartyCommand : Command
    {
        public UpdatePartyCommand(Party party, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party", Method.PUT, identifiers)
        {
            AddJsonBody(party);
        }
    }
}
