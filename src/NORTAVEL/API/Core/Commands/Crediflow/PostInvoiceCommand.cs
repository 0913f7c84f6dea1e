using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Sends an invoice from a party; the answer is the invoice's id.
    /// </summary>
    internal class PostInvoiceCommand : Command
    {
        public PostInvoiceCommand(long partyId, CFEnvelope invoice, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/invoice", Method.POST, identifiers)
        {
            AddJsonBody(invoice);
        }
    }
}
