/*
 * Two distribution channels, print and EDI, numbered implicitly from zero.
 */
namespace NORTAVEL.API.Common.Dto.Crediflow
{
    public enum DistributionType
    {
        PRINT,
        EDI
    }
}
