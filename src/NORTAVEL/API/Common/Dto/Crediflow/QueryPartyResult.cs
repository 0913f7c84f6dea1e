namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// The answer to a party look-up. Its content is kept as the server sends it.
    /// </summary>
    public class QueryPartyResult
    {
    }
}
