using RestSharp;

namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// One parameter of a command's request: a query value, a form value or the body (then Name
    /// is the content type).
    /// </summary>
    public class RequestParameter
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public ParameterType Type { get; set; }
    }
}
