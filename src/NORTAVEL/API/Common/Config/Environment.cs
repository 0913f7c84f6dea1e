/*
 * Deployment targets a client can run against, numbered one to three.
 */
using System;

namespace NORTAVEL.API.Common.Config
{
    public enum Environment
    {
        Production = 1,
        Test = 2,
        Development = 3
    }
}
