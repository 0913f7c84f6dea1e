using NORTAVEL.API.Common.Validation;

namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// An invoice to send: the invoice document and how it is delivered.
    /// </summary>
    public class CFEnvelope : IPropertyValidation
    {
        public string Content { get; set; }

        public DistributionType Distribution { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Content);
        }
    }
}
