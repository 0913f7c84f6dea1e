/*
 * Names seven endpoint groups, token requests through Crediflow, each with a fixed number starting
 * at one.
 */
namespace NORTAVEL.API.Common.Config
{
    internal enum BaseUriType
    {
        AccessToken = 1,
        RefreshToken = 2,
        Permission = 3,
        UserInfo = 4,
        NavetFile = 5,
        NavetFileProperty = 6,
        Crediflow = 7
    }
}
