using CoreCommonTypes;

namespace Forms
{
    public partial class P_2199_1
    {
        private const int RET_OK = ReturnCode.OK;
    }
}
