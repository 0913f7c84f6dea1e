/*
 * Sends the CFInvite as JSON with PUT to the same invite resource that InviteCommand posts to, so
 * only the HTTP method distinguishes the two calls.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Sends an invitation again.
    /// </summary>
    internal class ReinviteCommand : Command
    {
        public ReinviteCommand(CFInvite invite, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "invite", Method.PUT, identifiers)
        {
            AddJsonBody(invite);
        }
    }
}
