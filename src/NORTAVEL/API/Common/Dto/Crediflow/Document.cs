namespace NORTAVEL.API.Common.Dto.Crediflow
{
    /// <summary>
    /// One document received by a party. Its content is kept as the server sends it.
    /// </summary>
    public class Document
    {
    }
}
