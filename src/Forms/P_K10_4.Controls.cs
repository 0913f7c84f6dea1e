/*
 * Gives the partial class P_K10_4 a private alias RET_OK for ReturnCode.OK.
 */
using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_4
    {
        private const int RET_OK = ReturnCode.OK;
    }
}
