using System.Collections.Generic;
using NORTAVEL.API.Common.Validation;

namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// A registered party (company) and the invoice services it takes part in; ID is set by the
    /// server.
    /// </summary>
    public class Party : IPropertyValidation
    {
        public long ID { get; set; }

        public List<Service> Services { get; set; } = new List<Service>();

        public bool IsValid()
        {
            return Services != null && Services.Count > 0;
        }
    }
}
