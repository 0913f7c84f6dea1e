/*
 * Posts the CFInvite as JSON to the invite resource, directly under the Crediflow base rather than
 * under a party; ReinviteCommand sends the same body with PUT.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Sends an invitation; the answer is its id.
    /// </summary>
    internal class InviteCommand : Command
    {
        public InviteCommand(CFInvite invite, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "invite", Method.POST, identifiers)
        {
            AddJsonBody(invite);
        }
    }
}
