using System.Collections.Generic;

namespace NORTAVEL.API.Common.Dto.Crediflow.Invite
{
    /// <summary>
    /// All invitations of a party with their status.
    /// </summary>
    public class InviteStatusResult
    {
        public List<CFInvite> CFInvites { get; set; } = new List<CFInvite>();
    }
}
