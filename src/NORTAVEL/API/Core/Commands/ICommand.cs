/*
 * Describes a REST request as a command: permission identifiers, base address, HTTP method,
 * RestSharp authenticator and parameters, plus address building and a generic Execute taking a
 * refreshToken flag, with T needing a parameterless constructor.
 */
using NORTAVEL.API.Common.Dto;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;

namespace NORTAVEL.API.Core.Commands
{
    internal interface ICommand
    {
        PermissionIdentifier[] PermissionIdentifier { get; set; }

        Uri BaseUri { get; set; }

        Method Method { get; set; }

        IAuthenticator Authenticator { get; set; }

        List<RequestParameter> Parameters { get; set; }

        Uri GetUri();

        T Execute<T>(bool refreshToken) where T : new();
    }
}
