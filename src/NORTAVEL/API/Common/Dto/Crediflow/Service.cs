namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// One invoice service of a party and how the party wants it used.
    /// </summary>
    public class Service
    {
        public ProcessType ServiceTypeID { get; set; }

        public ServiceCompliance Compliance { get; set; }
    }
}
