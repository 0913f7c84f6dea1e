namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// The enterprise that owns the data a permission gives access to.
    /// </summary>
    public class DataOwner
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string CorporateIdentityNumber { get; set; }
    }
}
