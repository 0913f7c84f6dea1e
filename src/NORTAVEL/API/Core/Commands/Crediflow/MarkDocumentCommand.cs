/*
 * Sends a PUT with no body to party/{partyId}/document/{documentId}/retrieved; for example,
 * partyId 3 and documentId 12 give party/3/document/12/retrieved.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Crediflow
{
    /// <summary>
    /// Marks a document as retrieved.
    /// </summary>
    internal class MarkDocumentCommand : Command
    {
        public MarkDocumentCommand(long partyId, long documentId, PermissionIdentifier[] identifiers)
            : base(BaseUriType.Crediflow, "party/" + partyId + "/document/" + documentId + "/retrieved", Method.PUT, identifiers)
        {
        }
    }
}
