namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// How a party takes part in a service.
    /// </summary>
    public enum ServiceCompliance
    {
        Prefer = 1
    }
}
