using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Reads one invitation of a party, or all of them when no invite id is given.
    /// </summary>
    internal class InviteStatusCommand : Command
    {
        public InviteStatusCommand(long partyId, string inviteId, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/invite/" + inviteId, Method.GET, identifiers)
        {
        }

        public InviteStatusCommand(long partyId, PermissionIdentifier[] identifiers)
            : this(partyId, "", identifiers)
        {
        }
    }
}
