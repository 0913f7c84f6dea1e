namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// A permission scope: a service name and the CIN of the enterprise whose data is used. An
    /// empty CIN asks for every enterprise the user may use the service for.
    /// </summary>
    public class PermissionIdentifier
    {
        public string Service { get; set; }

        public string Cin { get; set; }

        public static PermissionIdentifier[] Create(string service, string cin)
        {
            return new[] { new PermissionIdentifier { Service = service, Cin = cin } };
        }
    }
}
