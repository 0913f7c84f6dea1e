/*
 * Sends a GET to party/{partyId}/document/{documentId} and reads the answer as a Document.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Reads one document of a party.
    /// </summary>
    internal class DocumentCommand : Command
    {
        public DocumentCommand(long partyId, long documentId, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/document/" + documentId, Method.GET, identifiers)
        {
        }

        public Document Execute()
        {
            // Passing true lets a 401 trigger one token refresh and resend; any other error status
            // throws APIException.
            return Execute<Document>(true);
        }
    }
}
