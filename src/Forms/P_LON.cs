/*
 * Worksheet form class that only passes page and multiple numbers to its base constructor.
 */
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// ;Blankett 2017;Saldoblanketten skall
    /// </summary>
    public class P_LON : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_LON(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }
    }
}
