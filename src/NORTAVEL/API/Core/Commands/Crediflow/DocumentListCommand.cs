/*
 * Sends a GET to party/{partyId}/document, with no parameters beyond the service and cin query
 * pairs that Command adds.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Lists the documents waiting for a party.
    /// </summary>
    internal class DocumentListCommand : Command
    {
        public DocumentListCommand(long partyId, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/document", Method.GET, identifiers)
        {
        }
    }
}
