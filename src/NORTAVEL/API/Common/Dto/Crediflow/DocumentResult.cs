namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// The list of documents waiting for a party. Its content is kept as the server sends it.
    /// </summary>
    public class DocumentResult
    {
    }
}
