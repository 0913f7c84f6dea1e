/*
 * Single-method contract for objects that can report whether they are valid.
 */
namespace NORTAVEL.API.Common.Validation
{
    public interface IPropertyValidation
    {
        bool IsValid();
    }
}
