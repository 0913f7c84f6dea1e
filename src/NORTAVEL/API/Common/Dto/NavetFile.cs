namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// A shared file with its content.
    /// </summary>
    public class NavetFile : NavetFileMeta
    {
        public byte[] Data { get; set; }
    }
}
