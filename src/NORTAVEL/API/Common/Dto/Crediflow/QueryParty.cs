namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// The parties to look up. Its content is kept as the server sends it.
    /// </summary>
    public class QueryParty
    {
    }
}
