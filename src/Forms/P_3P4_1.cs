/*
 * Fills and updates a worksheet whose fields are numbered 214xxxxxx. It copies the net result from
 * form 213, or else from form 212, reads totals from form 595, and fills values from the BUF
 * forms. Any change to a field that feeds the tax calculation refreshes it: the calculation is
 * flagged for update when its dialog is open, and otherwise built when multiple 1 of form 920
 * exists. Before saving, PrePostProcessForm asks whether to remove form 410, and saving is blocked
 * if the user declines. Left-clicking the four hyperlink fields opens the matching BUF form,
 * preferring the multiple linked to this form.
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
using WinSkattMainClass;

namespace Forms
{
public class P_3P4_1: WinSkattFormWorksheet
{
  public P_3P4_1(long pageNo,long multNo): base(pageNo,multNo) {


  }

  public override int PreProcessForm()
  {

    // RakenAr is split on '-' into the two year fields, as on form 213.
    if(WinSkattMain.Instance.AppData.RakenAr.Length!=0)
    {
      string[] v=WinSkattMain.Instance.AppData.RakenAr.Split('-'); 
      SetField(214000010,v[0]);
      SetField(214000011,v[1]);
    }
    
    //Fält för telefonnummer
    if(WinSkattMain.Instance.BasInfo.TelephoneNo.Length!=0)
      if(EmptyField(214000072,GetMultNo())) SetField(214000072,WinSkattMain.Instance.BasInfo.TelephoneNo);

    // A phone number from BasInfo is written only into an empty 214000072, so a typed number is
    // kept.
    SetField(214000799,CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(214,"1"));


    // Values from forms 212 and 213 go to fields 031 and 033. Values from form 595 go to fields
    // 036, 037, 039 and 043, so the two calls write to separate fields.
    GetValuesFromLinkedForms();
    GetValuesFromBLS();
    SetValuesFromBUF_Forms(214);

    //Sätt aktiva-länkar till den nya länken för BUF-blanketter
    SetHyperlinkText(214000900, "BUFS");  
    // These texts are read back in ProcessLeftButtonClicked to find which form number to open.
    SetHyperlinkText(214000901, "BUFH");
    SetHyperlinkText(214000902, "BUFL");
    SetHyperlinkText(214000903, "BUFI");
    

    if(WinSkattMain.Instance.SkatteberakningDialogOpen)
    {
      SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
      // IsFarProcess suppresses only the combo-box and layout refresh; the calculation is still
      // flagged for update.
      if(!IsFarProcess) 
       {
        SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
        SkatteberakningMain.Skatteberakning.Update_Layout = true;
       }
    }
    else
    {
      if(FormExist(920,1)) SkatteberakningMain.Skatteberakning.CreateBerakning(214);
    }        
    
    // The base preprocessing is called only after all fields and calculation flags are set.
    base.PreProcessForm();
   
    return 0;
    
  }


  public override int PrePostProcessForm()
  { 

    int rVal = base.PrePostProcessForm();

    if (FormExist(410)) //410
    {
      if(CoreSharedResources.Dialogs.QuickMessage.Show("Du har lagt upp en 4314 i din deklaration. Dessa blanketter måste du plocka bort när du har en INK3.\nVill du ta bort dem nu?") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
      {
        long formNo=410; 
        long multNo=GetFirstMultNoInForm(formNo);
        while (multNo!=0) 
        {
          // Each multiple is removed both from the form data and from the worksheet tabs.
          WinSkattMain.Instance.DeleteForm(410,multNo,false,false);
          WinSkattMain.Instance.DeleteTabItemToWorksheet(410,multNo,false);
          multNo = GetNextMultNoInForm(formNo,multNo);
        }
      }
      else
      {
      // When the user agrees, rVal keeps the value returned by base.PrePostProcessForm.
      rVal=1; //Hindra att posten sparas
      }
    }
        
    return rVal;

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

      case 214000007: 
      {
        CheckPersonNumber(controlNo);
        break; 
      }

      case 214000010:
      case 214000011: 
      { 
        // Both year fields are checked against 214000011.
        CheckRYear(controlNo,214000011); 
        break;
      }   

      case 214000043: 
      {
        // Field 043 is passed through PosValue before the tax calculation is refreshed.
        SetField(controlNo,CoreCommonTypes.CTMath.PosValue(GetField(controlNo)));

        if(WinSkattMain.Instance.SkatteberakningDialogOpen)
        {
          SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
        }
        else
        {
          if(FormExist(920,1)) SkatteberakningMain.Skatteberakning.CreateBerakning(214);
        }  
        break;
      }


            
      case 214000031:
      case 214000033:
      case 214000036:
      case 214000037:
      case 214000039:
      case 214000094:
      case 214000104:
      case 214000112:
      case 214000140:
      case 214000144:
      case 214000146:
      case 214000147:
      case 214000150:
      case 214000160:
      case 214000170:
      { 
  
        if(WinSkattMain.Instance.SkatteberakningDialogOpen)
        {
          SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
        }
        else
        {
          if(FormExist(920,1)) SkatteberakningMain.Skatteberakning.CreateBerakning(214);
        }                
        break;
      }

      
    }
    return 0;

  }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);
    
      if (controlNo==214000900 || controlNo==214000901 || controlNo==214000902 || controlNo==214000903) //Hyperlänkar till "alla BUF-blanketter" som visas i denna blankett
      {
                 
        string hyperlink = GetHyperlinkText(controlNo);
        long sPorItem = 0;
        
        // The default target is the first free multiple, so a form that does not exist yet is
        // opened as a new multiple.
        long formNo = GetFormNoFromHyperlinkText(hyperlink);       
        long multNo = GetFirstFreeMultNoInForm(formNo);
                
        CoreFormModel.Form f = FormModel.GetForm(this.FormNo,this.MultNo);  
        CoreFormModel.Form linkedForm;
        
        //Button with special function
        if(FormExist(formNo))
        {
          // For an existing form that is not a main form, the multiple linked to this form is
          // preferred. Failing that, a multiple form whose first free number is above 1 opens its
          // first existing multiple.
          if(!CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNo))
          {
            if((linkedForm = FormModel.GetFirstFormLinkedToForm(formNo, f))!=null) 
            {
              multNo = linkedForm.MultNo;
            }
       
            else if(CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo>1)
              multNo = GetFirstMultNoInForm(formNo);                    
            
          }

        }//Right form exist
         
         //BUFS
        if(controlNo==214000900) 
        {
         // Each link sets its own control number to focus, which is converted to a field number
         // for ShowForm.
         sPorItem = 560000004; 
        }
        
        //BUFH
        if(controlNo==214000901) 
        {
         sPorItem = 565000004; 
        }

        //BUFL
        if(controlNo==214000902) 
        {
         sPorItem = 570000004; 
        }
 
        //BUFI
        if(controlNo==214000903) 
        {
         sPorItem = 575000004; 
        } 
        
       WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(sPorItem),multNo);
       
      }//if controlNo =
        
      else if (controlNo==214000920) //Butoon for remaining corrections for PF
      {
        WinSkattMain.Instance.ShowForm(386,1);   
      }
      
    return 0;
  }
  
  public override int ProcessRightMouseButtonDown(long controlNo,long choice)
  {
    // A right-click is handled the same way as a button click.
    ProcessButtonClicked(controlNo);     
    return 0;
  }

  //Hämta värden från länkade blanketter
  //============================================================
   private void GetValuesFromBLS()
   {
        
    // Each linked multiple of form 595 adds amounts of 0 or more to 214000036 and negative
    // amounts, after AbsNegValue, to 214000043. For example, 300, -200 and 0 give 300 in 036 and
    // AbsNegValue(-200) in 043.
    if(IsLinked(214,595))
    {
     SetReadOnlyOnControls(true,true,214000036,214000037,214000039,214000043);
     
     double UnderskottAdd=0;
     double OverskottAdd=0;
     long multNo = GetFirstMultNoInForm(595); //95
      
      while (multNo!=0) 
      { 
       if (FormModel.IsLinkedTo(595,multNo,214,1)) //95
       {
        double amount = GetField(595000047,multNo);
        if(amount>=0)
          UnderskottAdd=UnderskottAdd + amount;
         
         else
          OverskottAdd=OverskottAdd + CoreCommonTypes.CTMath.AbsNegValue(amount); 
       }
       multNo = GetNextMultNoInForm(595,multNo); //95  
      }

    // These two values come from GetLinkValue on the link, not from the multiples loop.
    double ul = GetLinkValue(214,595,595000055); 
    double lul = GetLinkValue(214,595,595000193);

     SetField(214000036,UnderskottAdd);
     SetField(214000043,OverskottAdd);
     SetField(214000037,ul);
     SetField(214000039,lul);

    } 
    else 
        SetReadOnlyOnControls(false,false,214000036,214000037,214000039,214000043);
       
    
   }  
   
   //Hämta värden från länkade blanketter
   //============================================================
   private void GetValuesFromLinkedForms()
   {
    double OverskottAdd=0;
    double UnderskottAdd=0;
    double OverskottAdd2=0;
    double UnderskottAdd2=0;

    bool i_linked = false;
    bool i_linked2 = false;
    
    // Only multiple 1 of forms 212 and 213 is read.
    if (FormModel.IsLinkedTo(212,1,214,1)) //12
    {
      i_linked = true;
      OverskottAdd=OverskottAdd + GetField(212000040,1);
      UnderskottAdd=UnderskottAdd + GetField(212000041,1);
    } 

    if (FormModel.IsLinkedTo(213,1,214,1)) //13
    {
      i_linked2 = true;
      OverskottAdd2=OverskottAdd2 + GetField(213000050,1);
      UnderskottAdd2=UnderskottAdd2 + GetField(213000051,1);
    }

    // When both forms are linked, the values from form 213 win and the values from form 212 are
    // ignored. When neither is linked, fields 031 and 033 are unlocked for typing.
    if(i_linked2)
    {
      SetReadOnlyOnControls(true,true,214000031,214000033);     
      SetField(214000031,OverskottAdd2);
      SetField(214000033,UnderskottAdd2);    
    }
    else if(i_linked)
    {
      SetReadOnlyOnControls(true,true,214000031,214000033);     
      SetField(214000031,OverskottAdd);
      SetField(214000033,UnderskottAdd);    
    }
    else
      SetReadOnlyOnControls(false,false,214000031,214000033);

    
  }

}//Class

}
