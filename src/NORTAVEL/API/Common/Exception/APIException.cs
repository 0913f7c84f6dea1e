using System.Net;

namespace NORTAVEL.API.Common.Exception
{
    /// <summary>
    /// Thrown by a command when the server answers with an error status or cannot be reached
    /// (ReponseCode 0); ReponseCode is the HTTP status of the answer.
    /// </summary>
    public class APIException : System.Exception
    {
        public APIException()
        {
        }

        public APIException(HttpStatusCode reponseCode, string message) : base(message)
        {
            ReponseCode = reponseCode;
        }

        public HttpStatusCode ReponseCode { get; set; }
    }
}
