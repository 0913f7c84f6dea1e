/*
 * Signs in and stores the resulting tokens in the static fields that every command shares. After a
 * 401 elsewhere, Refresh reuses the stored credential and refresh token to get new ones.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands.Account
{
    /// <summary>
    /// Signs the user in (OAuth2 password grant, client key and secret as basic auth) and keeps the
    /// access and refresh tokens for the other commands; Refresh trades the refresh token for new
    /// ones.
    /// </summary>
    internal class AccessTokenCommand : Command
    {
        public AccessTokenCommand(ClientCredential credentials) : base(BaseUriType.AccessToken, "", Method.POST)
        {
            // Stored statically so that Refresh can build its request later; the private
            // constructor reads it.
            credential = credentials;
            Authenticator = new HttpBasicAuthenticator(credentials.ClientKey, credentials.ClientSecret);
            AddForm("grant_type", "password");
            AddForm("username", credentials.Username);
            AddForm("password", credentials.Password);
        }

        private AccessTokenCommand(string token) : base(BaseUriType.RefreshToken, "", Method.POST)
        {
            Authenticator = new HttpBasicAuthenticator(credential.ClientKey, credential.ClientSecret);
            AddForm("grant_type", "refresh_token");
            AddForm("refresh_token", token);
        }

        public bool Execute()
        {
            IRestResponse response = Send();
            // Both tokens are cleared before the check, so a failed sign-in or refresh leaves no
            // token and later Refresh calls return false.
            accessToken = null;
            refreshToken = null;
            if (!response.IsSuccessful)
            {
                return false;
            }
            var tokens = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
            accessToken = tokens["access_token"];
            // The refresh token is optional; without it refreshToken stays null and no refresh is
            // tried.
            tokens.TryGetValue("refresh_token", out refreshToken);
            return true;
        }

        public static bool Refresh()
        {
            // Short-circuits: no request is sent until a sign-in has stored both a credential and
            // a refresh token.
            return refreshToken != null && credential != null && new AccessTokenCommand(refreshToken).Execute();
        }
    }
}
