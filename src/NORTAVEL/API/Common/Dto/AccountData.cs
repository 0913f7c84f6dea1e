namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// The signed-in user's account, as the user info endpoint returns it.
    /// </summary>
    public class AccountData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
