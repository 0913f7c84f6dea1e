using NORTAVEL.API.Common.Validation;

namespace NORTAVEL.API.Common.Dto.Crediflow.Invite
{
    /// <summary>
    /// An invitation to receive electronic invoices; CFInviteID is set by the server.
    /// </summary>
    public class CFInvite : IPropertyValidation
    {
        public long CFInviteID { get; set; }

        public string Email { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Email);
        }
    }
}
