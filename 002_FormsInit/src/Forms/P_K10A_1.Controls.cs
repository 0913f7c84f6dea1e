using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10A_1
    {
        private const int RET_OK = ReturnCode.OK;
    }
}
