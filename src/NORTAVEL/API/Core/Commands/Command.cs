/*
 * Builds and sends each REST request from the parameters that subclass constructors queue, then
 * reads the JSON answer. Sign-in state lives in static fields set by AccessTokenCommand, so all
 * commands share one token.
 */
using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Exception;
using NORTAVEL.API.Core.Commands.Account;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Net;

namespace NORTAVEL.API.Core.Commands
{
    /// <summary>
    /// Runs one REST call: the signed-in user's bearer token (unless the command sets its own
    /// authenticator), the permission scope as service/cin query values, the answer read as JSON
    /// and an error status thrown as APIException. With refreshToken a 401 gets a new token once
    /// and the call is sent again.
    /// </summary>
    internal abstract class Command : ICommand
    {
        protected static ClientCredential credential;
        protected static string accessToken;
        protected static string refreshToken;
        private readonly string resource;

        protected Command(BaseUriType baseUriType, string resource, Method method, PermissionIdentifier[] identifiers = null)
        {
            // Resolving the base URI here means that constructing any command throws APIException
            // when no server address is configured.
            BaseUri = Config.GetBaseUri(baseUriType);
            this.resource = resource;
            Method = method;
            PermissionIdentifier = identifiers;
            Parameters = new List<RequestParameter>();
        }

        public PermissionIdentifier[] PermissionIdentifier { get; set; }

        public Uri BaseUri { get; set; }

        public Method Method { get; set; }

        public IAuthenticator Authenticator { get; set; }

        public List<RequestParameter> Parameters { get; set; }

        public Uri GetUri()
        {
            // Resolves against BaseUri: with base .../api/crediflow/ and resource party/7/document
            // the result is .../api/crediflow/party/7/document; an empty resource gives the base
            // itself.
            return new Uri(BaseUri, resource);
        }

        public T Execute<T>(bool refreshToken) where T : new()
        {
            IRestResponse response = Send();
            // Only one retry is made: a failed refresh lets the 401 fall through to the exception.
            if (response.StatusCode == HttpStatusCode.Unauthorized && refreshToken && AccessTokenCommand.Refresh())
            {
                // Send builds a fresh request and reads accessToken again, so the retry carries
                // the refreshed token.
                response = Send();
            }
            if (!response.IsSuccessful)
            {
                // An unreachable server gives status 0; the library's error message is preferred,
                // else the response body.
                throw new APIException(response.StatusCode, response.ErrorMessage ?? response.Content);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        protected IRestResponse Send()
        {
            var request = new RestRequest(Method);
            foreach (RequestParameter parameter in Parameters)
            {
                request.AddParameter(parameter.Name, parameter.Value, parameter.Type);
            }
            if (PermissionIdentifier != null)
            {
                foreach (PermissionIdentifier identifier in PermissionIdentifier)
                {
                    // Each identifier adds its own service and cin pair, so several scopes repeat
                    // both names in the query; a null CIN is sent empty.
                    request.AddQueryParameter("service", identifier.Service);
                    request.AddQueryParameter("cin", identifier.Cin ?? "");
                }
            }
            // A command that sets its own authenticator keeps it; any other gets a bearer header
            // from the current access token, which is empty before sign-in.
            var client = new RestClient(GetUri())
            {
                Authenticator = Authenticator ?? new OAuth2AuthorizationRequestHeaderAuthenticator(accessToken ?? "", "Bearer")
            };
            return client.Execute(request);
        }

        protected void AddQuery(string name, string value)
        {
            Parameters.Add(new RequestParameter { Name = name, Value = value ?? "", Type = ParameterType.QueryString });
        }

        protected void AddForm(string name, string value)
        {
            Parameters.Add(new RequestParameter { Name = name, Value = value ?? "", Type = ParameterType.GetOrPost });
        }

        protected void AddJsonBody(object body)
        {
            // For a body parameter, Name carries the content type and Value the serialized JSON
            // text.
            Parameters.Add(new RequestParameter { Name = "application/json", Value = JsonConvert.SerializeObject(body), Type = ParameterType.RequestBody });
        }
    }
}
