namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// The client's key and secret and the signed-in user's name and password, sent to the token
    /// endpoint.
    /// </summary>
    public class ClientCredential
    {
        public string ClientKey { get; set; }

        public string ClientSecret { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
