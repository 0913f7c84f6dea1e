/*
 * Fills and recalculates a worksheet whose fields are numbered 213xxxxxx. PreProcessForm fills the
 * barcode, the year fields and a default percentage, then pulls sums from linked forms before
 * SumAll, because SumAll reads the fields those sums land in. ProcessControl reruns SumAll
 * whenever a listed input changes. SumAll writes the net result to fields 213000050 and 213000051,
 * which form 214 reads back, and calls SumLinkedForms(214,213,false) only when those two values
 * changed. Right-clicking fields 037, 038 or 043 runs the matching popup menu action, and each
 * action ends by calling ProcessControl.
 */
using System;
using System.Windows.Forms;
using CommonWinSkattFunctions;
using CoreDataBase;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreImportExport;
using CoreInfo;
using CommonTypes = CoreCommonTypes;
using WinSkattMainClass;

namespace Forms
{
public class P_3KP4_1: WinSkattFormWorksheet
{
  public P_3KP4_1(long pageNo,long multNo): base(pageNo,multNo) {

  }

  public override int PreProcessForm()
  { 
    // The base preprocessing runs first, so every field written below overrides whatever it set.
    base.PreProcessForm();

    SetField(213000799,CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(213,"1"));


    // RakenAr is split on '-': a value "A-B" puts A in 213000002 and B in 213000003.
    if(WinSkattMain.Instance.AppData.RakenAr.Length!=0)
    {
      string[] v=WinSkattMain.Instance.AppData.RakenAr.Split('-'); 
      SetField(213000002,v[0]);
      SetField(213000003,v[1]);
    }

    // The first four characters are read as the year. An empty RakenAr gives 0, which the next
    // test treats the same as a year of 2017 or later.
    long rYear = WinSkattMain.Instance.AppData.RakenAr.Length!=0 ? Convert.ToInt64(WinSkattMain.Instance.AppData.RakenAr.Substring(0,4)) : 0;

    double percent=0.0027;
    
    if(rYear>=2017 || rYear==0)
    {
      // The percentage starts at 0.0027 and is replaced by the result of
      // CTMath.MaxValue(0.0027,0.005) for these years.
      percent = CommonTypes.CTMath.MaxValue(0.0027,0.005);
    }

    // A value the user typed into 213000104 is kept. Otherwise the field gets percent*0.72*100;
    // with percent 0.0027 that is 0.1944 before RoundDecimals is applied.
    if(!IsUserChangedField(213000104))
    {
      SetField(213000104, CommonTypes.CTMath.RoundDecimals(2,percent*0.72*100)); 

    }

    // Linked sums must be in place before SumAll, which reads fields 030 to 036.
    GetValuesFromLinkedForms();
    SumAll();

    //Populate menu list
    InitializePopupMenu(213000037);
    InitializePopupMenu(213000038);
    InitializePopupMenu(213000043);
   
    return 0;
    
  }

  public override int PostProcessForm()
  {
    base.PostProcessForm();
    return 0;  
  }

  public override int ProcessControl(long controlNo) 
  {
    base.ProcessControl(controlNo);  

    switch((int)controlNo)
    {
      case 213000030:
      case 213000031:
      case 213000032:
      case 213000033:
      case 213000034:
      case 213000035:
      case 213000037:
      case 213000038:
      case 213000039:
      case 213000040:
      case 213000041:
      case 213000042:
      case 213000043:
      case 213000044:
      case 213000102:
      case 213000104:
      case 213000105:
      case 213000910:
      case 213000917:
      { 
        SumAll(); 
        break;
      }
      // Field 213000022 feeds 213000036 inside GetValuesFromLinkedForms, so the linked values are
      // rebuilt before summing.
      case 213000022:
      { 
        GetValuesFromLinkedForms();
        SumAll(); 
        break;
      }      
    }

    return 0;

  }

  //Hämta värden från länkade blanketter
  //============================================================
  public void GetValuesFromLinkedForms()
  {
    double value,value2;
    value=0;value2=0;

    // When form 241 is linked, fields 030 and 031 are locked and hold sums over all connected
    // multiples. When it is not, they are unlocked so the user can type the values.
    if(IsLinked(213,241)) //41
    {
      SetReadOnlyOnControls(true,true,213000030,213000031);
      value = SumFieldsOnAllConnectedMultiples(213,241,241000024);
      value2 = SumFieldsOnAllConnectedMultiples(213,241,241000025);
      
      SetField(213000030,value);
      SetField(213000031,value2);     
    }
    else
      SetReadOnlyOnControls(false,false,213000030,213000031);

    if(IsLinked(213,265)) //65
    {
      SetReadOnlyOnControls(true,true,213000032,213000034);
      SetField(213000032,SumFieldsOnAllConnectedMultiples(213,265,265000130,265005197));
      SetField(213000034,SumFieldsOnAllConnectedMultiples(213,265,265010086));
    }
    else
      SetReadOnlyOnControls(false,false,213000032,213000034);    
   

   
    bool linked; value=0;value2=0;
    linked = false;
    
    //Hämta från Bilagan BU
    long multNo = 0;
    double sum1=0;
    double sum2=0;
    
    // Multiples are walked with GetFirst/GetNext until 0 comes back. Only multiples linked to
    // multiple 1 of form 213 are counted, and forms 545, 546 and 198 all add into the same sum1
    // and sum2.
    multNo = GetFirstMultNoInForm(545);
    while (multNo!=0) 
    {
    if (FormModel.IsLinkedTo(545,multNo,213,1)) 
    {
        linked = true;

        if(GetField(545000244,multNo)!=0)
          sum2=sum2 + GetField(545000244,multNo);

        sum1=sum1 + GetField(545000242,multNo);
     }
      multNo = GetNextMultNoInForm(545,multNo);
    }
      
    //Hämta från Bilagan SU
    multNo = GetFirstMultNoInForm(546);
    while (multNo!=0) 
    {
    if (FormModel.IsLinkedTo(546,multNo,213,1)) 
      {
        linked = true;
        sum1=sum1 + GetField(546000265,multNo);
        sum2=sum2 + GetField(546000266,multNo);
      }
      multNo = GetNextMultNoInForm(546,multNo);
    }  

 
    //Hämta från Bilagan BiU
    multNo = GetFirstMultNoInForm(198);
    while (multNo!=0) 
    {
    if (FormModel.IsLinkedTo(198,multNo,213,1)) 
      {
        linked = true;
        sum1=sum1 + GetField(198000154,multNo);
        sum2=sum2 + GetField(198000155,multNo);
      }
      multNo = GetNextMultNoInForm(198,multNo);  
    }   
   
    // Field 213000036 is sum2 plus field 213000022 when any of the three forms is linked; for
    // example, 500 + 200 = 700. With no link it is field 022 alone.
    if(linked)
    {
      SetReadOnlyOnControls(true,true,213000033);
      SetField(213000033,sum1);
      SetField(213000036,sum2 + GetField(213000022)); 
    }

    if(!linked) 
    {
      SetField(213000036,GetField(213000022));   
      SetReadOnlyOnControls(false,false,213000033);
    } 

  }

  //Länkade blanketer till N4
  //============================================================
  public void GetValuesFromN4()
  {
    // This is called only from the right-click menu. With no link to form 242, fields 037 and 038
    // are left unchanged.
    if(IsLinked(213,242)) //42
    {
      SetField(213000037,SumFieldsOnAllConnectedMultiples(213,242,242000033));
      SetField(213000038,SumFieldsOnAllConnectedMultiples(213,242,242000112,242000152));
    }    

   
  }
  
    //============================================================
  public override void SumAll()
  {

    // The old results are kept so the end of SumAll can tell whether fields 050 and 051 changed
    // before calling SumLinkedForms.
    double a = GetField(213000050); 
    double b = GetField(213000051);

    string year = WinSkattMain.Instance.AppData.RakenAr;

    string fullYear = WinSkattMain.Instance.AppData.RakenAr;
   
    // For a 17-character RakenAr, the first 8 characters are passed to GetYearFromFullDate.
    if(year.Length==17)
    {
      fullYear = fullYear.Substring(0,8);
      fullYear = CommonTypes.Date.GetYearFromFullDate(fullYear);
    }

    //============================================================
    SetField(213000052,GetField(213000105)*0.004);

    // With RakenAr empty or one character long, 213000042 = 104 * 102/100; for example, 0.36 *
    // (100000/100) = 360. A 17-character year of 2009 or later also multiplies by the exact
    // account-year length. Any other case gives 0.
    if(year.Length==1 || year.Length==0)
     SetField(213000042,GetField(213000104)*(GetField(213000102)/100));
    
    else if(year.Length==17 && CommonTypes.FormatString.StringToLong(fullYear)>=2009)
    {
     double exactAccountYearLength=CommonTypes.Date.GetExactAccountYearLength(year,true);
     SetField(213000042,exactAccountYearLength*GetField(213000104)*(GetField(213000102)/100));  
    }
   
    else
     SetField(213000042,0);
   
    //============================================================
    
    double v = (SumFields(213000030,213000032,213000033,213000038,213000040,213000041,213000042,213000052) - SumFields(213000031,213000034,213000035,213000036,213000037,213000039,213000043,213000044));
    // Net v is first group minus second group, split by PosValue and AbsNegValue into 050 and 051.
    // Form 214 copies these two fields into its own 031 and 033.
    SetField(213000050,CommonTypes.CTMath.PosValue(v));
    SetField(213000051,CommonTypes.CTMath.AbsNegValue(v));
   
    //============================================================
    //Fält 911 och 912 automatiska
    if(GetField(213000040)!=0 || GetField(213000910)!=0)
    {
      // The text fields appear whenever field 040 or field 910 is nonzero, and field 912 mirrors
      // field 040.
      SetField(213000911,"I år deklarerad intäkt enligt punkt 2.11");
      SetField(213000912,GetField(213000040));
    }
    else 
    {
      SetField(213000911,"");
      SetField(213000912,0);
    }

    //Fält för år 2018
    if(GetField(213000910)!=0)
     { 
      SetField(213000913,"Kvarvarande negativ justerad anskaffningsutgift");
      SetField(213000914,"som ska deklareras senast år 2020");
      // Example: with 910 = 1000, 040 = 300 and 917 = 200, PosValue receives 500.
      SetField(213000915,CommonTypes.CTMath.PosValue(GetField(213000910) - (GetField(213000040) + GetField(213000917))));  
      SetField(213000916,"Tidigare års deklarerade intäkt");
      SetReadOnlyOnControl(213000917,false);
    }
    else
     {
      SetField(213000913,"");
      SetField(213000914,"");
      SetField(213000915,0);  
      SetField(213000916,"");
      // Without a field 910 amount, field 917 is locked and the remaining-amount fields are
      // cleared.
      SetReadOnlyOnControl(213000917,true,true);
     }

    //============================================================
    if(a!=GetField(213000050) || b!=GetField(213000051)) SumLinkedForms(214,213,false);    
  
  }
 
  public override int ProcessRightMouseButtonDown(long controlNo,long choice)
  {
    ProcessButtonClicked(controlNo);    

    double a;
    switch(controlNo)
    {
      case 213000037:
      case 213000038:
        // Fields 037 and 038 are in ProcessControl's SumAll list, so the fetched values are summed
        // right away.
        GetValuesFromN4(); 
        ProcessControl(controlNo);
      break;

      case 213000043:
      // This is SumAll's net without fields 052, 043 and 044, so the result does not depend on
      // field 043's previous value. Example: if PosValue returns 8000 here, 043 becomes 2000.
      a=SumFields(213000030,213000032,213000033,213000038,213000040,213000041,213000042) - SumFields(213000031,213000034,213000035,213000036,213000037,213000039);
      SetField(213000043,CommonTypes.CTMath.PosValue(a)*0.25);
      ProcessControl(controlNo);
      break;

    }    

    return 0;
  }

  public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
  {
    string[] items = null;

    // Any other control gets null, that is, no menu.
    if(controlNo==213000037 || controlNo==213000038) items = new string[1] {"Hämta belopp från N4"};
    if(controlNo==213000043) items = new string[1] {"Beräkna maximal avsättning till periodiseringsfond"};
    
    return items;
  }


}

}
