namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// The invoice direction a service covers.
    /// </summary>
    public enum ProcessType
    {
        ReceiveElectronicInvoices = 1,
        SendElectronicInvoices = 2
    }
}
