/*
 * Fills this worksheet's 103-numbered fields from the first instance of form 102 and takes one
 * value from form 900. SumAll finds the first multiple number of form 102. Only when that instance
 * exists does it copy each 102 field into its 103 counterpart through GetXField, GetField or
 * GetOneOfTwoValues. Most targets keep their source's trailing digits, but some are shifted. The
 * last step calls GetNedsEgenAvgSB, which reads instance 1 of form 900 into ref variables, and
 * stores the first of them.
 */
using System;
using CoreCommonTypes;
using CoreInfo;
using CoreDataBase;
using CoreCloudManager;
using CoreFormModel;
using CoreMain;
using CoreUtilities;
using CommonWinSkattFunctions;
using CoreHelpManager;
using CoreFileSerializer;
using CoreBotManager;


public class P_1M : WinSkattFormWorksheet
{
    public P_1M(Int64 pageNo, Int64 multNo) : base(pageNo, multNo)
    {
    }
    /// <summary>
    /// Does nothing when form 102 has no instance at k100MN, so every 103 field keeps its earlier
    /// value.
    /// </summary>
    public override void SumAll()
    {
        // Form 102 may occur several times. Only its first instance is read, and every copy below
        // uses this multiple number.
        Int64 k100MN = GetFirstMultNoInForm(102);
        if (this.FormExist(102, k100MN))
        {
            //Beräkningar med jämna namn. : Task 6916 Aktiverat OK
            SetField(103000006, GetXField(102000006, k100MN));
            SetField(103000007, GetXField(102000007, k100MN));
            SetField(103000008, GetXField(102000008, k100MN));
            SetField(103000009, GetXField(102000009, k100MN));

            SetField(103000060, GetXField(102000060, k100MN));
            SetField(103000200, GetXField(102000200, k100MN));

            // GetOneOfTwoValues takes two source ids per target, and the target's trailing digits
            // follow the second id: 103000011 from 102000010 and 102000011, and 103000063 from
            // 102000091 and 102000063.
            SetField(103000011, GetOneOfTwoValues(102000010, 102000011, k100MN));
            SetField(103000013, GetOneOfTwoValues(102000012, 102000013, k100MN));
            SetField(103000021, GetOneOfTwoValues(102000020, 102000021, k100MN));
            SetField(103000023, GetOneOfTwoValues(102000022, 102000023, k100MN));
            SetField(103000025, GetOneOfTwoValues(102000024, 102000025, k100MN));
            SetField(103000028, GetOneOfTwoValues(102000027, 102000028, k100MN));

            SetField(103000029, GetField(102000029, k100MN));

            SetField(103000014, GetField(102000014, k100MN));
            SetField(103000016, GetField(102000016, k100MN));
            SetField(103000017, GetField(102000017, k100MN));
            SetField(103000018, GetField(102000018, k100MN));
            SetField(103000033, GetField(102000033, k100MN)); //ursprunglig på blankettens ändrade vid IFU 2008
            // These two targets are not numbered after their sources: 103000035 takes 102000724
            // and 103000036 takes 102000725.
            SetField(103000035, GetField(102000724, k100MN));
            SetField(103000036, GetField(102000725, k100MN));
            SetField(103000041, GetOneOfTwoValues(102000040, 102000041, k100MN));
            SetField(103000046, GetField(102000046, k100MN));
            SetField(103000051, GetOneOfTwoValues(102000050, 102000051, k100MN));
            SetField(103000049, GetField(102000049, k100MN));
            SetField(103000052, GetField(102000052, k100MN));
            SetField(103000066, GetField(102000066, k100MN));
            SetField(103000067, GetField(102000067, k100MN));
            SetField(103000031, GetOneOfTwoValues(102000030, 102000031, k100MN));
            SetField(103000043, GetOneOfTwoValues(102000042, 102000043, k100MN));
            SetField(103000048, GetOneOfTwoValues(102000047, 102000048, k100MN));
            SetField(103000051, GetOneOfTwoValues(102000050, 102000051, k100MN));
            SetField(103000058, GetOneOfTwoValues(102000057, 102000058, k100MN));
            SetField(103000065, GetOneOfTwoValues(102000064, 102000065, k100MN));
            SetField(103000062, GetOneOfTwoValues(102000061, 102000062, k100MN));
            SetField(103000063, GetOneOfTwoValues(102000091, 102000063, k100MN));

            // Here each target sits one above its source, e.g. 103000081 from 102000080 and
            // 103000084 from 102000083. The last two keep their own numbers.
            SetField(103000081, GetField(102000080, k100MN));
            SetField(103000084, GetField(102000083, k100MN)); //ursprunglig
            SetField(103000090, GetField(102000089, k100MN));
            SetField(103000068, GetField(102000068, k100MN));
            SetField(103000045, GetField(102000045, k100MN));

            SetField(103005006, GetXField(102005006, k100MN));
            SetField(103005125, GetField(102005125, k100MN));

            SetField(103005028, GetField(102005028, k100MN));
            SetField(103005029, GetField(102005029, k100MN));
            SetField(103005032, GetField(102005032, k100MN));
            SetField(103005033, GetField(102005033, k100MN));
            SetField(103005034, GetField(102005034, k100MN));
            SetField(103005035, GetField(102005035, k100MN));
            SetField(103005037, GetField(102005037, k100MN));
            SetField(103005038, GetField(102005038, k100MN));
            SetField(103005039, GetField(102005039, k100MN));
            SetField(103005040, GetField(102005040, k100MN));
            SetField(103005041, GetField(102005041, k100MN));
            SetField(103005042, GetField(102005042, k100MN));
            SetField(103005043, GetField(102005043, k100MN));
            SetField(103005058, GetField(102005058, k100MN));
            SetField(103005059, GetField(102005059, k100MN));
            SetField(103005070, GetField(102005070, k100MN));
            SetField(103005071, GetField(102005071, k100MN));

            SetField(103005080, GetField(102005080, k100MN));
            // Shifted by one again. In the next group, 103005130, 103005133 and 103005135 also
            // come from 102005129, 102005132 and 102005134.
            SetField(103005121, GetField(102005120, k100MN));
            SetField(103005124, GetField(102005123, k100MN));

            SetField(103005130, GetField(102005129, k100MN));
            SetField(103005133, GetField(102005132, k100MN));
            SetField(103005135, GetField(102005134, k100MN));
            SetField(103005136, GetField(102005136, k100MN));

            // This group goes through GetXField, like the first block, rather than GetField.
            SetField(103005140, GetXField(102005140, k100MN));
            SetField(103005150, GetXField(102005150, k100MN));
            SetField(103005151, GetXField(102005151, k100MN));
            SetField(103005081, GetXField(102005081, k100MN));
            SetField(103005090, GetXField(102005090, k100MN));
            SetField(103005091, GetXField(102005091, k100MN));
            SetField(103005092, GetXField(102005092, k100MN));
            SetField(103005093, GetXField(102005093, k100MN));

            // These defaults come back unchanged when form 900 has no instance 1, so 103005107 is
            // then set to 0.
            double d903005107 = 0;
            double d903005130 = 0;
            bool b900000178 = false;
            GetNedsEgenAvgSB(ref d903005107, ref d903005130, ref b900000178);
            // Only the first output, read from 900005135, is written to this worksheet.
            SetField(103005107, d903005107);
        }
    }
    /// <summary> blank 900:1 </summary>
    public void GetNedsEgenAvgSB(ref double regionalNeds, ref double nedsMedelAlders, ref bool delagareHB_EnkeltBolag)
    {
        // Returns without touching the ref arguments when instance 1 of form 900 is missing, so
        // callers must initialise them first. Otherwise regionalNeds comes from 900005135, and
        // nedsMedelAlders comes from GetOneOfTwoValues over 900005130 and 900000179.
        if (!this.FormExist(900, 1)) { return; }
        regionalNeds = GetField(900005135, 1);
        nedsMedelAlders = GetOneOfTwoValues(900005130, 900000179, 1);
        // The flag is inverted: it is true when FormatString.DoubleToBool reports field 900000178
        // as false.
        delagareHB_EnkeltBolag = !FormatString.DoubleToBool(GetField(900000178, 1));
    }
}
