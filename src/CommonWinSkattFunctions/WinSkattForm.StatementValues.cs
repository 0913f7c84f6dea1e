/*
 * Copies and derives values from source form 411 or 412, instance 1, into one of two target field
 * sets. GetValuesFrom4302 reads form 411 and runs only when the form exists and the X field holds
 * exactly "4302". GetValuesFrom4620 reads form 412 and runs only when the text before the first
 * dash is "4620". The type argument "SB" selects the 9000-series targets and the check field
 * 900010037. Any other value, null included, selects the 9100-series targets and 910010037.
 */
using System;
using System.Windows;
using CoreMain;
using CoreMainForm;
using CoreCommonTypes;
using CoreTableModel;
using CoreFormModel;
using CoreUtilities;
using System.Windows.Threading;


namespace CommonWinSkattFunctions
{
  public partial class WinSkattForm : MainForm
  {
    /// <summary>
    /// Each target is rewritten from the current source values on every call, so calling it again
    /// with unchanged sources gives the same results. The &amp;&amp; short-circuits, so the X field
    /// is read only when form 411 exists.
    /// </summary>
    public void GetValuesFrom4302(string type)
    {
      // The string comparison is exact and case-sensitive; "sb" or null falls to the 9100-series
      // branch.
      if (type == "SB")
      {
        if (FormExist(411, 1) && GetXField(900010037, 1) == "4302")
        {
          double dblTemp = GetField(411000010, 1) + GetField(411000011, 1) + GetField(411000014, 1)
              + GetField(411000012, 1) + GetField(411000015, 1);

          // Adds 411000013 to 30% of 411000050 passed through CTMath.RoundDown. With 1000 in
          // 411000050, RoundDown receives 300.
          SetField(900005019, GetField(411000013, 1) + CTMath.RoundDown(GetField(411000050, 1) * 0.3));   //SjukpenningR

          // Extends the running sum with five more fields. It is not written on its own; it only
          // feeds the next two targets.
          dblTemp += GetField(411000022, 1) + GetField(411000023, 1) + GetField(411000027, 1) + GetField(411000029, 1) + GetField(411000028, 1);
          // Gross total: the ten summed fields plus 411000035, 411000036 and 411000037.
          SetField(900000135, dblTemp + GetField(411000035, 1) + GetField(411000036, 1) + GetField(411000037, 1));

          // Same gross total minus deductions, wrapped in CTMath.PosValue. Only the part of
          // 411000040 above 11000 and of 411000043 above 5000 enters the subtraction. With 15000
          // in 411000040, the term is PosValue(4000).
          SetField(900000017, CTMath.PosValue(dblTemp + GetField(411000035, 1) + GetField(411000036, 1) + GetField(411000037, 1) - CTMath.PosValue(GetField(411000040, 1) - 11000) - GetField(411000041, 1) - GetField(411000042, 1) - CTMath.PosValue(GetField(411000043, 1) - 5000)));
          // A separate subset of six income fields, not derived from dblTemp, also wrapped in
          // CTMath.PosValue.
          SetField(900000123, CTMath.PosValue(GetField(411000010, 1) + GetField(411000012, 1) + GetField(411000015, 1) + GetField(411000022, 1) + GetField(411000027, 1) + GetField(411000028, 1)));
          SetField(900000024, GetField(411000035, 1));
          SetField(900000126, GetField(411000035, 1) + GetField(411005005, 1));
          SetField(900000010, GetField(411000036, 1));

          SetField(900000020, GetField(411000045, 1) + GetField(411005020, 1));
          // 411000057 is divided by 60 before RoundDown. GetField returns a double, so 150 gives
          // 2.5 to RoundDown, not 2.
          SetField(900000148, GetField(411000050, 1) + GetField(411000051, 1) + CTMath.RoundDown((GetField(411000057, 1)) / 60));
          SetField(900000149, GetField(411000052, 1));
          SetField(900000152, GetField(411000053, 1));
          SetField(900000150, GetField(411000054, 1));
          SetField(900000153, GetField(411000056, 1));

          //SBasBerTj  
          SetField(900000022, GetField(411000050, 1) + GetField(411000051, 1) + GetField(411000052, 1) + GetField(411000053, 1) - GetField(411000054, 1) - GetField(411000056, 1) + CTMath.RoundDown((GetField(411000057, 1)) / 60));
          SetField(900000082, GetField(411000071, 1));   //SjlSidorP
          SetField(900000052, GetField(411000070, 1));   //SjlKartaet
          SetField(900000054, GetField(411000072, 1));   //SjlSektorR

          //SjlPOwrig
          SetField(900000055, GetField(411005024, 1) + GetField(411005025, 1));

          //SjlSbPOwrig
          SetField(900000056, GetField(411005026, 1));

          SetField(900000072, GetField(411005028, 1));
          SetField(900000171, GetField(411005029, 1));   //SjlSekR2
          SetField(900000170, GetField(411005030, 1));   //SjlSekR3
          SetField(900000073, GetField(411005027, 1));
          SetField(900000072, GetField(411005028, 1));

          SetField(900000136, GetField(411000040, 1));  //Grundavdrag
          SetField(900000137, GetField(411000041, 1));  //Förvärv
          SetField(900000138, GetField(411000042, 1));  //Ågdagdragexklu
          SetField(900000139, GetField(411000043, 1));  //Brutto
          // The value comes from GetOneOfTwoValues over 411000066 and 411005014, not from a single
          // field.
          SetField(900000060, GetOneOfTwoValues(411000066, 411005014, 1));
          SetField(900000095, GetField(411000065, 1));
          SetField(900000018, GetField(411005005, 1));
          SetField(900000019, GetField(411005007, 1));  //Hemförsäk
          SetField(900000025, GetField(411005008, 1));
          SetField(900000026, GetField(411005009, 1));
          SetField(900000061, GetField(411005010, 1));
          SetField(900000074, GetField(411005011, 1));  //UlPreskFoadav
          SetField(900000071, GetField(411005006, 1));

          // 411005037 takes precedence. When it is nonzero, the flag is 1 and its amount is used.
          // Otherwise a nonzero 411005038 gives flag 0 and its amount. When both are zero, neither
          // 900000116 nor 900000118 is written, so earlier values stay.
          if (GetField(411005037, 1) != 0)
          {
            SetField(900000116, 1); //Grupplivfo
            SetField(900000118, GetField(411005037, 1));
          }
          else if (GetField(411005038, 1) != 0)
          {
            SetField(900000116, 0);
            SetField(900000118, GetField(411005038, 1));
          }



          SetField(900000158, CTMath.PosValue((GetField(411000010, 1) + GetField(411000022, 1) - GetField(411000040, 1) - GetField(411000041, 1) - GetField(411000042, 1) - GetField(411000043, 1) - GetField(411000045, 1) + GetField(411005005, 1) - GetField(411005006, 1))));   //JsInkJust
        } //FormExist
      }
      else
      {
        // Mirrors the SB branch, but checks 910010037 and writes the matching 9100-series targets.
        // The source fields on form 411 are the same.
        if (FormExist(411, 1) && GetXField(910010037, 1) == "4302")
        {
          double dblTemp = GetField(411000010, 1) + GetField(411000011, 1) + GetField(411000014, 1)
              + GetField(411000012, 1) + GetField(411000015, 1);


          SetField(910005019, GetField(411000013, 1) + CTMath.RoundDown(GetField(411000050, 1) * 0.3));   //SjukpenningR

          dblTemp += GetField(411000022, 1) + GetField(411000023, 1) + GetField(411000027, 1) + GetField(411000029, 1) + GetField(411000028, 1);
          SetField(910000135, dblTemp + GetField(411000035, 1) + GetField(411000036, 1) + GetField(411000037, 1));

          SetField(910000017, CTMath.PosValue(dblTemp + GetField(411000035, 1) + GetField(411000036, 1) + GetField(411000037, 1) - CTMath.PosValue(GetField(411000040, 1) - 11000) - GetField(411000041, 1) - GetField(411000042, 1) - CTMath.PosValue(GetField(411000043, 1) - 5000)));
          SetField(910000123, CTMath.PosValue(GetField(411000010, 1) + GetField(411000012, 1) + GetField(411000015, 1) + GetField(411000022, 1) + GetField(411000027, 1) + GetField(411000028, 1)));
          SetField(910000024, GetField(411000035, 1));
          SetField(910000126, GetField(411000035, 1) + GetField(411005005, 1));
          SetField(910000010, GetField(411000036, 1));

          SetField(910000020, GetField(411000045, 1) + GetField(411005020, 1));
          SetField(910000148, GetField(411000050, 1) + GetField(411000051, 1) + CTMath.RoundDown((GetField(411000057, 1)) / 60));
          SetField(910000149, GetField(411000052, 1));
          SetField(910000152, GetField(411000053, 1));
          SetField(910000150, GetField(411000054, 1));
          SetField(910000153, GetField(411000056, 1));

          //SBasBerTj  
          SetField(910000022, GetField(411000050, 1) + GetField(411000051, 1) + GetField(411000052, 1) + GetField(411000053, 1) - GetField(411000054, 1) - GetField(411000056, 1) + CTMath.RoundDown((GetField(411000057, 1)) / 60));
          SetField(910000082, GetField(411000071, 1));   //SjlSidorP
          SetField(910000052, GetField(411000070, 1));   //SjlKartaet
          SetField(910000054, GetField(411000072, 1));   //SjlSektorR

          //SjlPOwrig
          SetField(910000055, GetField(411005024, 1) + GetField(411005025, 1));

          //SjlSbPOwrig
          SetField(910000056, GetField(411005026, 1));

          SetField(910000072, GetField(411005028, 1));
          SetField(910000171, GetField(411005029, 1));   //SjlSekR2
          SetField(910000170, GetField(411005030, 1));   //SjlSekR3
          SetField(910000073, GetField(411005027, 1));
          SetField(910000072, GetField(411005028, 1));

          SetField(910000136, GetField(411000040, 1));  //Grundavdrag
          SetField(910000137, GetField(411000041, 1));  //Förvärv
          SetField(910000138, GetField(411000042, 1));  //Ågdagdragexklu
          SetField(910000139, GetField(411000043, 1));  //Brutto
          SetField(910000060, GetOneOfTwoValues(411000066, 411005014, 1));
          SetField(910000095, GetField(411000065, 1));
          SetField(910000018, GetField(411005005, 1));
          SetField(910000019, GetField(411005007, 1));  //Hemförsäk
          SetField(910000025, GetField(411005008, 1));
          SetField(910000026, GetField(411005009, 1));
          SetField(910000061, GetField(411005010, 1));
          SetField(910000074, GetField(411005011, 1));  //UlPreskFoadav
          SetField(910000071, GetField(411005006, 1));

          // Same precedence as the SB branch: 411005037 first, then 411005038, and nothing is
          // written when both are zero.
          if (GetField(411005037, 1) != 0)
          {
            SetField(910000116, 1); //Grupplivfo
            SetField(910000118, GetField(411005037, 1));
          }
          else if (GetField(411005038, 1) != 0)
          {
            SetField(910000116, 0);
            SetField(910000118, GetField(411005038, 1));
          }



          SetField(910000158, CTMath.PosValue((GetField(411000010, 1) + GetField(411000022, 1) - GetField(411000040, 1) - GetField(411000041, 1) - GetField(411000042, 1) - GetField(411000043, 1) - GetField(411000045, 1) + GetField(411005005, 1) - GetField(411005006, 1))));   //JsInkJust
        } //FormExist
      }
    }

    /// <summary>
    /// Uses a prefix test on the X field rather than the exact match used for 4302, so suffixes
    /// after a dash are accepted.
    /// </summary>
    public void GetValuesFrom4620(string type)
    {
      double dblTemp = 0;
      if (type == "SB")
      {
        // Split always returns at least one element, so formID[0] exists. For "4620-B" it is
        // "4620", and a value with no dash is returned whole before Trim.
        string[] formID = GetXField(900010037, 1).Split('-');
        if (FormExist(412, 1) && formID[0].Trim() == "4620")
        {

          SetField(900000025, GetField(412005040, 1));

          // 30% of 412005061 passed through CTMath.RoundDown. An input of 500 gives RoundDown 150.
          SetField(900000069, CTMath.RoundDown(GetField(412005061, 1) * 0.3));   //SjukpenningR

          if (IsPensionar(""))
            dblTemp = 0;



          SetField(900000123, CTMath.PosValue(dblTemp));
          SetField(900000020, GetField(412005060, 1));  //PremiePens
          // 412005061 plus 412005062 minus 412005063. With 1000, 200 and 100 the target becomes
          // 1100.
          SetField(900000022, GetField(412005061, 1) + GetField(412005062, 1) - GetField(412005063, 1));  //SBasBerTj
        }

      }
      else
      {
        // Same prefix extraction, from the 9100-series check field.
        string[] formID = GetXField(910010037, 1).Split('-');
        if (FormExist(412, 1) && formID[0].Trim() == "4620")
        {

          SetField(910000025, GetField(412005040, 1));

          if (IsPensionar(""))
            dblTemp = 0;


          SetField(910000123, CTMath.PosValue(dblTemp));
          SetField(910000020, GetField(412005060, 1));  //PremiePens
          // Same formula as the SB branch, written to the 9100-series target.
          SetField(910000022, GetField(412005061, 1) + GetField(412005062, 1) - GetField(412005063, 1));  //SBasBerTj
        }
      }
    }
  }
}
