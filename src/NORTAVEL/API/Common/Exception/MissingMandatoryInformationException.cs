namespace NORTAVEL.API.Common.Exception
{
    /// <summary>
    /// Thrown before a request is sent when a DTO's IsValid is false.
    /// </summary>
    public class MissingMandatoryInformationException : System.Exception
    {
    }
}
