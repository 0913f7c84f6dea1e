/*
 * Wraps party, invoice, document and invite operations in one client, each scoped to a service and
 * entity CIN. Every method turns service and cin into permission identifiers with
 * PermissionIdentifier.Create, builds one command from them and its other arguments, and returns
 * what that command's Execute produces. Methods that take a party, envelope or invite first check
 * it with IsValid and throw MissingMandatoryInformationException before any command is built, so
 * invalid input never reaches a request. The class holds no fields, so each call stands on its
 * own.
 */
using System;
using System.Collections.Generic;
using NORTAVEL.API.Common.Dto.Crediflow;
using NORTAVEL.API.Core.Commands.Crediflow;
using NORTAVEL.API.Common.Exception;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Dto.Crediflow.Invite;
using NORTAVEL.API.Clients;

namespace NORTAVEL.API.Clients
{
    /// <summary>
    /// Public implementation of the internal ICrediflowClient contract; since the interface is
    /// internal, callers outside the assembly use this class directly.
    /// </summary>
    public class CrediflowClient : ICrediflowClient
    {
        #region register

        /// <summary>
        /// Registers a new party after making sure it offers both electronic invoice services. The
        /// passed Party is changed in place, so the caller sees any added services too, and its
        /// Services list must already exist.
        /// </summary>
        public Party Register(string service, string cin, Party newParty)
        {
            // Each process type is added only when no existing service carries it, so a party that
            // already lists ReceiveElectronicInvoices keeps its own Compliance setting instead of
            // getting Prefer.
            if (!newParty.Services.Exists(x => x.ServiceTypeID.Equals(ProcessType.ReceiveElectronicInvoices)))
            {
                newParty.Services.Add(new Service { ServiceTypeID = ProcessType.ReceiveElectronicInvoices, Compliance = ServiceCompliance.Prefer });
            }

            if (!newParty.Services.Exists(x => x.ServiceTypeID.Equals(ProcessType.SendElectronicInvoices)))
            {
                newParty.Services.Add(new Service { ServiceTypeID = ProcessType.SendElectronicInvoices, Compliance = ServiceCompliance.Prefer });
            }

            // Validation runs after the defaults are added, so a party that lacked these services
            // is judged with them present.
            if (!newParty.IsValid())
            {
                throw new MissingMandatoryInformationException();
            }
            else
            {
                PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
                return new RegisterPartyCommand(newParty, identifiers).Execute<Party>(true);
            }
        }

        public Party UpdateParty(string service, string cin, Party party)
        {
            // Updating needs a positive ID as well as IsValid, since an ID of zero or below cannot
            // name a stored party; such input throws without sending anything.
            if (!party.IsValid() || party.ID <= 0)
            {
                throw new MissingMandatoryInformationException();
            }

            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new UpdatePartyCommand(party, identifiers).Execute<Party>(true);
        }

        #endregion register

        #region post invoice

        /// <summary>
        /// Sends an envelope for partyId and returns the long the command yields; only the envelope
        /// is checked, and partyId is passed through unchecked.
        /// </summary>
        public long SendInvoice(string service, string cin, long partyId, CFEnvelope invoice)
        {
            if (!invoice.IsValid())
            {
                throw new MissingMandatoryInformationException();
            }

            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new PostInvoiceCommand(partyId, invoice, identifiers).Execute<long>(true);
        }

        #endregion post invoice

        #region party check

        /// <summary>
        /// Queries a single party by queryPartyId, passing partyId along; the overload below takes
        /// a QueryParty description and returns a QueryPartyResult instead.
        /// </summary>
        public Party CheckParty(string service, string cin, long partyId, long queryPartyId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new CheckSinglePartyCommand(partyId, queryPartyId, identifiers).Execute<Party>(true);
        }

        public QueryPartyResult CheckParty(string service, string cin, long partyId, QueryParty queryParty)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new CheckPartyCommand(partyId, queryParty, identifiers).Execute<QueryPartyResult>(true);
        }

        #endregion party check

        #region document management

        public DocumentResult RetrieveDocumentList(string service, string cin, long partyId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new DocumentListCommand(partyId, identifiers).Execute<DocumentResult>(true);
        }

        public Document RetrieveDocument(string service, string cin, long partyId, long documentId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            // Unlike the other methods this calls the parameterless Execute, so no true argument
            // is passed here.
            return new DocumentCommand(partyId, documentId, identifiers).Execute();
        }

        /// <summary>
        /// Returns the boolean the mark command yields; neither id is checked locally.
        /// </summary>
        public bool MarkDocumentAsRetrieved(string service, string cin, long partyId, long documentId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new MarkDocumentCommand(partyId, documentId, identifiers).Execute<bool>(true);
        }

        #endregion document management

        #region Invite

        /// <summary>
        /// Returns the long produced by the invite command once the invite passes IsValid.
        /// </summary>
        public long SendInvite(string service, string cin, CFInvite invite)
        {
            if (!invite.IsValid())
            {
                throw new MissingMandatoryInformationException();
            }

            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new InviteCommand(invite, identifiers).Execute<long>(true);
        }

        public CFInvite ResendInvite(string service, string cin, CFInvite invite)
        {
            // Resending needs an existing invite, so CFInviteID must be positive as well as the
            // invite valid.
            if (!invite.IsValid() || invite.CFInviteID <= 0)
            {
                throw new MissingMandatoryInformationException();
            }

            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new ReinviteCommand(invite, identifiers).Execute<CFInvite>(true);
        }

        /// <summary>
        /// Takes the invite id as a string, while ResendInvite reads the numeric CFInviteID from
        /// the invite.
        /// </summary>
        public CFInvite CheckInviteStatus(string service, string cin, long partyId, string inviteId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            return new InviteStatusCommand(partyId, inviteId, identifiers).Execute<CFInvite>(true);
        }

        public List<CFInvite> GetInvites(string service, string cin, long partyId)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            // Reuses InviteStatusCommand, here built without an invite id, and unwraps the
            // CFInvites list from the InviteStatusResult it returns.
            return new InviteStatusCommand(partyId, identifiers).Execute<InviteStatusResult>(true).CFInvites;
        }

        #endregion Invite
    }

    /// <summary>
    /// Internal contract that CrediflowClient fulfils, listing the same twelve operations, both
    /// CheckParty overloads included.
    /// </summary>
    internal interface ICrediflowClient
    {
        Party Register(string service, string cin, Party newParty);

        Party UpdateParty(string service, string cin, Party party);

        long SendInvoice(string service, string cin, long partyId, CFEnvelope invoice);

        Party CheckParty(string service, string cin, long partyId, long queryPartyId);

        QueryPartyResult CheckParty(string service, string cin, long partyId, QueryParty queryParty);

        DocumentResult RetrieveDocumentList(string service, string cin, long partyId);

        Document RetrieveDocument(string service, string cin, long partyId, long documentId);

        bool MarkDocumentAsRetrieved(string service, string cin, long partyId, long documentId);

        long SendInvite(string service, string cin, CFInvite invite);

        CFInvite ResendInvite(string service, string cin, CFInvite invite);

        CFInvite CheckInviteStatus(string service, string cin, long partyId, string inviteId);

        List<CFInvite> GetInvites(string service, string cin, long partyId);
    }
}
