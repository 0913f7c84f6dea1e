/*
 * Drives the second page of the same form. On load it copies the work phone number and person
 * number from basic info, builds a two-entry NE/N3A link menu, imports values from other forms and
 * rebuilds the page through UpdatePage2. Edits to listed controls recalculate the page with
 * updateSkatteberakning raised. A left click on one link opens form 386. A button runs the
 * egenavgifter specification dialog and then rebuilds the tax calculation and both pages.
 */
using System;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CoreMain;
using CoreMainForm;
using WinSkattMainClass;
using WinSkattInfo;
using SkatteberakningMain;
using SkatteberakningDialogs;
using WinSkatt;

namespace Forms
{
  // ***************************************************************************************
  // SKV 1.2 sid 2
  // ***************************************************************************************
  public class P_1_2 : P_1
  {
    // -------------------------------------------------------------------------------------
    // Class Construction
    // -------------------------------------------------------------------------------------
    public P_1_2( Int64 pageNo, Int64 multNo ) :
      base( pageNo, multNo )
    {
    }

    // -------------------------------------------------------------------------------------
    // Procedures that are called from main modules, must use "Forms.P_1_2.XX"
    // -------------------------------------------------------------------------------------
    public override Int32 PreProcessForm()
    {
      base.PreProcessForm();

      // The work phone number is copied only when basic info has one and this instance's field is
      // empty, so a number already entered is kept. The person number below is overwritten every
      // time.
      if( WinSkattMain.Instance.BasInfo.TelephoneNoArb.Length != 0 && EmptyField( 102005151, MultNo ) )
      {
        SetField( 102005151, WinSkattMain.Instance.BasInfo.TelephoneNoArb );
      }

      SetField( 102005006, WinSkattMain.Instance.BasInfo.PersonNo );
      SetHyperlinkText( 102005900, "NE/N3A" );

      // The menu entries follow the order of "NE/N3A", because choice 1 maps to the first part of
      // the link text and choice 2 to the second.
      String ne  = FormExist( 187 ) ? "Gå till bilaga NE" : "Skapa ny bilaga NE";
      String n3a = FormExist( 196 ) ? "Gå till bilaga N3A" : "Skapa ny bilaga N3A";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { ne, n3a } ), true, new Int64[] { 102005900 } );

      SetValuesFromBUF_Forms( 102 );
      UpdatePage2();
      
      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }
    // -------------------------------------------------------------------------------------
    public override Int32 ProcessControl( Int64 controlNo )
    {
      base.ProcessControl( controlNo );

      switch( controlNo )
      {
        case 102005028:
        case 102005029:
        case 102005034:
        case 102005035:
        case 102005039:
        case 102005040:
        case 102005041:
        case 102005042:
        case 102005043:
        case 102005058:
        case 102005059:
        case 102005070:
        case 102005071:
        case 102005080:
        case 102005107:
        case 102005120:
        case 102005123:
        case 102005125:
        case 102005129:
        case 102005132:
        case 102005134:
        case 102005136:
          // The flag is raised only around UpdatePage2, so any calculation update it triggers
          // comes from these controls alone.
          updateSkatteberakning = true;
          UpdatePage2();
          updateSkatteberakning = false;
          break;
        default:
          break;
      }

      return 0;
    }
    
    // -------------------------------------------------------------------------------------
    public override Int32 ProcessLeftButtonClicked( Int64 controlNo )
    {
      if( controlNo == 102005902 )
      {
        // This link always opens instance 1 of form 386.
        WinSkattMain.Instance.ShowForm( 386, 1 );
      }

      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 ProcessRightMouseButtonDown( Int64 controlNo, Int64 choice )
    {
      base.ProcessButtonClicked( controlNo );

      switch( controlNo )
      {
        case 102005900: // NE / N3A hyperlinks
          {
            // The text "NE/N3A" splits into two parts, selected by choice 1 or 2. The instance is
            // then chosen as on page one: a linked instance first, then the first existing one for
            // a multiple form, and otherwise a new one.
            String[] str = GetHyperlinkText( controlNo ).Split( '/' );
            Int64 target = 0, multNo = 0;

            switch( choice )
            {
              case 1: // Skapa ny bilaga / Gå till bilaga
                target = GetFormNoFromHyperlinkText( str[0] );
                break;
              case 2:
                target = GetFormNoFromHyperlinkText( str[1] );
                break;
              default:
                break;
            }

            multNo = GetFirstFreeMultNoInForm( target );

            Form frm = FormModel.GetForm( FormNo, MultNo );
            if( FormExist( target ) && !ApplicationInfo.FormInfo.IsMainForm( target ) )
            {
              if( FormModel.GetFirstFormLinkedToForm( target, frm ) != null )
              {
                multNo = FormModel.GetFirstFormLinkedToForm( target, frm ).MultNo;
              }
              else if( ApplicationInfo.FormInfo.IsMultiple( target ) && multNo > 1 )
              {
                multNo = GetFirstMultNoInForm( target );
              }
            }

            WinSkattMain.Instance.ShowForm( target, multNo );
          }
          break;
        default:
          break;
      }

      return 0;
    }
    
    // -------------------------------------------------------------------------------------
    public override Int32 ProcessButtonClicked( Int64 controlNo )
    {
      SpecEgenavgifter frmSpecEgenavgifter;

      base.ProcessButtonClicked( controlNo );

      switch( controlNo )
      {
        case 102005901:
          // A calculation is created first if instance 1 of form 900 is missing, so the dialog has
          // one to work with.
          if( !FormExist( 900, 1 ) )
          {
            Skatteberakning.CreateBerakning( 102 );
          }
          frmSpecEgenavgifter = new SpecEgenavgifter();
          frmSpecEgenavgifter.Initialize( 1 );
          frmSpecEgenavgifter.ShowDialog();
          if( !SpecEgenavgifter.Cancel )
          {
            // After confirmation, the dialog's input is applied and the calculation is rebuilt
            // before the reduction is read back.
            frmSpecEgenavgifter.ProcessDialog();
            Skatteberakning.CreateBerakning( 102 );
            Double nedsEgenAvgFastighetsbaseratUnderskott = 0;
            Double nedsEgenAvgFastighetsbaseratOverskott = 0;
            Boolean delagare = false;

            // The three values start at zero and false and are filled by reference. Only the
            // deficit-based reduction is written to field 102005107.
            GetNedsEgenAvgSB( ref nedsEgenAvgFastighetsbaseratUnderskott, ref nedsEgenAvgFastighetsbaseratOverskott, ref delagare );

            SetField( 102005107, nedsEgenAvgFastighetsbaseratUnderskott );

            // Page one is updated first, then page two with the flag raised, and finally the
            // controls are refreshed.
            UpdatePage1();
            updateSkatteberakning = true;
            UpdatePage2();
            updateSkatteberakning = false;
            UpdateCtrls();
          }
          break;
        default:
          break;
      }

      return 0;
    }
  } // Form
} // Namespace
