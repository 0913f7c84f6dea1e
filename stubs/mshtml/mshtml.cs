// Stand-in for the MSHTML COM interop (mshtml): the event object of the web browser control, which the program
// only names as a parameter type.
namespace mshtml
{
    public interface IHTMLEventObj { }
}
