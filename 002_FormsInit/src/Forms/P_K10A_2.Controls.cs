using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10A_2
    {
        private const int RET_OK = ReturnCode.OK;
    }
}
