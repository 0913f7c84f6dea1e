using NORTAVEL.API.Common.Config;
using RestSharp;

namespace NORTAVEL.API.Core.Commands.Account
{
    /// <summary>
    /// Reads the signed-in user's account.
    /// </summary>
    internal class UserInfoCommand : Command
    {
        public UserInfoCommand() : base(BaseUriType.UserInfo, "", Method.GET)
        {
        }
    }
}
