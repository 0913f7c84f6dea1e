/*
 * Drives one page of a tax form. On load it fills the two barcode fields, handles the estate case,
 * imports values from other forms, rebuilds the page through UpdatePage1 and builds hyperlinks
 * whose menus open or create attachment forms. Edits to listed controls recalculate the page, and
 * some also refresh warnings or a dependent form. Buttons open code dialogs; if the user confirms
 * a dialog, SumAll and UpdateCtrls run. The inherited updateSkatteberakning flag is raised for the
 * length of each control or button handler and lowered at its end. Before posting, an existing
 * form 409 must be removed, or the method returns 1.
 */
using System;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using WinSkattMainClass;
using WinSkattInfo;
using WinSkattDialogs;
using CoreWarningManager;
using CoreSharedResources.Dialogs;
using SkatteberakningMain;
using SkatteberakningDialogs;
using WinSkatt;

namespace Forms
{
  // ***************************************************************************************
  // SKV 1.1 sid 1
  // ***************************************************************************************
  public class P_1_1 : P_1
  {
    // -------------------------------------------------------------------------------------
    // Class Construction
    // -------------------------------------------------------------------------------------
    public P_1_1( long pageNo, long multNo ) :
      base( pageNo, multNo )
    {
    }

    // -------------------------------------------------------------------------------------
    // Procedures that are called from main modules, must use "Forms.P_1_1.XX"
    // -------------------------------------------------------------------------------------
    public override Int32 PreProcessForm()
    {
      // Inherited preprocessing runs before any page-specific value is written below.
      base.PreProcessForm();

      // Tvådimensionell streckkod
      SetField( 102000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode( 102, "1" ) );
      // The second barcode field reads the same worksheet barcode source with key "2" instead of
      // "1". Both fields use worksheet 102.
      SetField( 102005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode( 102, "2" ) );

      // For an estate, where the civil status contains "Dödsbo", the municipal tax from the
      // application data is copied in and field 102000951 is set to zero. In every other case both
      // fields keep whatever they already held.
      if( WinSkattMain.Instance.GetCivilStand( true ).Contains( "Dödsbo" ) )
      {
        SetField( 102000950, ( ( WinSkattAppData )WinSkattMain.Instance.AppData ).KommunSkatt );
        
        SetZeroField( 102000951 );
      }

      // Values from other forms are imported before UpdatePage1 runs, so the page totals are built
      // from the imported data.
      SetValuesFromBUF_Forms( 102 );

      GetFastighetValuesFromFR();

      UpdatePage1();
      // The hyperlink menus are built after the update, and each label reflects whether its
      // attachment form exists at this moment.
      SetupHyperLinks();

      // When the tax-calculation dialog is open, flags on Skatteberakning ask it to refresh its
      // combo box items and its layout. Nothing is recalculated directly here.
      if( WinSkattMain.Instance.SkatteberakningDialogOpen )
      {
        Skatteberakning.UpdateComboBoxItems = true;
        Skatteberakning.Update_Layout       = true;
      }

      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 PrePostProcessForm()
    {
      // The base result is what gets returned, unless the user refuses to remove form 409.
      var ret = base.PrePostProcessForm();

      if( FormExist( 409 ) ) // Det finns en 4313 som nu måste tas bort
      {
        // OK deletes instance 1 of form 409 and its worksheet tab. Cancel leaves the form in place
        // and makes the method return 1 instead of the base result.
        if( QuickMessage.Show( "Du har lagt upp en 4313 i din deklaration. Denna blanketter måste du plocka bort när du har en INK1.\n" +
                               "Vill du ta bort dem nu?", "", QuickMessage.Type.OkCancel, QuickMessage.Image.Warning ) == QuickMessage.ReturnValue.Ok )
        {
          WinSkattMain.Instance.DeleteForm( 409, 1, false, false );
          WinSkattMain.Instance.DeleteTabItemToWorksheet( 409, 1, false );
        }
        else
        {
          ret = 1;
        }
      }

      return ret;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 ProcessControl( Int64 controlNo )
    {
      base.ProcessControl( controlNo );

      // The flag stays raised while the switch runs, so code reached from it, such as the check in
      // case 102000045, can trigger a tax-calculation update. It is cleared again before
      // returning.
      updateSkatteberakning = true;

      switch( controlNo )
      {
        // Besides recalculating the page, this control also refreshes the warnings for this form,
        // instance and page.
        case 102000010:
          UpdatePage1();
          WarningManager.Instance.UpdateCurrentForm( FormNo, MultNo, PageNo );
          break;

        // Each of these controls only needs the page recalculated.
        case 102000011:
        case 102000012:
        case 102000013:
        case 102000014:
        case 102000016:
        case 102000017:
        case 102000018:
        case 102000020:
        case 102000021:
        case 102000022:
        case 102000023:
        case 102000024:
        case 102000025:
        case 102000027:
        case 102000028:
        case 102000029:
        case 102000030:
        case 102000036:
        case 102000037:
        case 102000040:
        case 102000042:
        case 102000043:
        case 102000046:
        case 102000047:
        case 102000048:
        case 102000049:
        case 102000050:
        case 102000052:
        case 102000057:
        case 102000058:
        case 102000061:
        case 102000062:
        case 102000063:
        case 102000064:
        case 102000065:
        case 102000066:
        case 102000067:
        case 102000080:
        case 102000083:
        case 102000089:
        case 102000091:
        case 102000907:
        case 102000917:
        case 102000940:
        case 102000941:
          UpdatePage1();
          break;

        // The two checkboxes are handled as a pair. The reseavdrag calculation in
        // ProcessButtonClicked treats them as alternatives in an else-if chain, with 102000918
        // tested first.
        case 102000918:
        case 102000919:
          ToggleCheckBoxStatusX( controlNo, 102000918, 102000919 );
          UpdatePage1();
          break;

        // A zero value marks the field to show its zero, so an entered 0 is distinguishable from
        // empty. A non-zero value clears that mark.
        case 102000928:
          if( GetField( 102000928 ) == 0 )
          {
            SetShowZero( true, 102000928 );
          }
          else
          {
            SetShowZero( false, 102000928 );
          }
          UpdatePage1();
          break;

        case 102000033:
          UpdatePage1();
          
          // If form 660 exists, its first instance is rebuilt from a template of its first page,
          // preprocessed and summed, so its totals follow this change. Warnings are refreshed in
          // every case.
          if( FormExist( 660 ) )
          {
            Form frm = FormModel.GetForm( 660, 1 );
            FormControlEvent events = WinSkattMain.Instance.CreateTemplateForm( frm.GetFirstPageNo(), frm.MultNo );
            events.PreProcessForm();
            events.SumAll();
          }

          WarningManager.Instance.UpdateCurrentForm( FormNo, MultNo, PageNo );
          break;

        case 102000045:  // Underlag för skattereduktion för förnybar el
          // Values above 30000 are capped. For example, entering 45000 shows the warning and
          // stores 30000.
          if( GetField( controlNo ) > 30000 )
          {
            QuickMessage.Show( "Underlag för skattereduktion för förnybar el får inte överstiga 30 000 kWh", "", QuickMessage.Type.Ok, QuickMessage.Image.Warning );
            SetField( controlNo, 30000 );
          }
          // The "kWh" unit label is shown whenever the field holds a value or a zero marked to
          // show. Otherwise the label is blanked.
          if( GetField( controlNo ) != 0 || IsShowZero( controlNo ) )
          {
            SetField( 102000945, "kWh" );
          }
          else
          {
            SetField( 102000945, "" );
          }
          // If the calculation dialog is open, it is only told to recalculate. Otherwise the
          // calculation is created directly, but only when instance 1 of form 900 exists.
          if( updateSkatteberakning )
          {
            if( WinSkattMain.Instance.SkatteberakningDialogOpen )
            {
              Skatteberakning.UpdateBerakning = true;
            }
            else if( FormExist( 900, 1 ) )
            {
              Skatteberakning.CreateBerakning( 102 );
            }
          }
          break;

        default:
          break;
      }

      // The flag is cleared so that code running after this handler does not trigger further
      // tax-calculation updates.
      updateSkatteberakning = false;

      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 ProcessRightMouseButtonDown( Int64 controlNo, Int64 choice )
    {
      base.ProcessButtonClicked( controlNo );

      switch( controlNo )
      {
        case 102000800:
        case 102000801:
        case 102000802:
        case 102000803:
        case 102000804:
        case 102000805:
        case 102000806:
        case 102000807:
        case 102000808:
        case 102000810:
        case 102000811:
        case 102000812:
        case 102000813:
        case 102000814:
        case 102000910:
        case 102000990:
        case 102000991:
        case 102000924:
        case 102000926:
        case 102000927:
          // The link text is split on '/', and menu choice n selects part n-1. For example,
          // "K4/K10/K12/K13" with choice 3 gives "K12", which is then mapped to a form number.
          String[] str = GetHyperlinkText( controlNo ).Split( '/' );
          Int64 target = 0, multNo = 0;

          switch( choice )
          {
            case 1: // Skapa ny bilaga / Gå till bilaga
              target = GetFormNoFromHyperlinkText( str[0] );
              break;
            case 2:
              // The text "K15A/B" splits into "K15A" and "B", so the second part is replaced with
              // the full name "K15B" before it is looked up.
              if( controlNo == 102000804 )    // Custom
              {
                str[1] = "K15B";
              }
              target = GetFormNoFromHyperlinkText( str[1] );
              break;
            case 3:
              target = GetFormNoFromHyperlinkText( str[2] );
              break;
            case 4:
              target = GetFormNoFromHyperlinkText( str[3] );
              break;
            case 5:
              // The text "K4/K10A/K12/K15A/B" splits into five parts, the fifth being "B", so it
              // is replaced with "K15B" before it is looked up.
              if( controlNo == 102000810 )    // Custom
              {
                str[4] = "K15B";
              }
              target = GetFormNoFromHyperlinkText( str[4] );
              break;
            default:
              break;
          }

          // The default is the first free instance, which creates a new one. For an existing
          // attachment that is not a main form, the instance linked to this form is preferred.
          // Failing that, for a multiple form whose first free number is above 1, its first
          // existing instance is opened instead of a new one.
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

          break;

        default:
          break;
      }

      return 0;
    }
    
    // -------------------------------------------------------------------------------------
    public override Int32 ProcessLeftButtonClicked( Int64 controlNo )
    {
      // These links carry a single form name, so the whole text is looked up. The instance is
      // chosen by the same rules as in the right-click menu.
      switch( controlNo )
      {
        case 102000800:
        case 102000814:
        case 102000910:
        case 102000990:
        case 102000991:
          {
            String str = GetHyperlinkText( controlNo );
            Int64 target = GetFormNoFromHyperlinkText( str );
            Int64 multNo = GetFirstFreeMultNoInForm( target );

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
      }

      return 0;
    }

    // -------------------------------------------------------------------------------------
    public override Int32 ProcessButtonClicked( Int64 controlNo )
    {
      // This value collects the travel deduction built from the dialog's fields, and it is written
      // to field 102000014 only after the user confirms.
      Double ReseDokringAbsolut = 0;

      base.ProcessButtonClicked( controlNo );
      updateSkatteberakning = true;

      switch( controlNo )
      {
        case 102000944: // Aktivera kod 7
          // The full Kod7 dialog is used when form 265 or 266 is linked; these are the FR and RU
          // attachments in the link menus. Otherwise the simple variant opens. Either way, SumAll
          // and UpdateCtrls run only if the user confirms.
          if( IsLinked( 102, 265 ) || IsLinked( 102, 266 ) )
          {
            Kod7_1.Open();
            if( !Kod7_1.Cancel )
            {
              SumAll();
              UpdateCtrls();
            }
          }
          else
          {
            Kod7_1simple.Open();
            if( !Kod7_1simple.Cancel )
            {
              SumAll();
              UpdateCtrls();
            }
          }
          break;

        case 102000971:  // Aktivera reseavdrag
          ReseAvdrag.Open();
          if( !ReseAvdrag.Cancel )
          {
            // After the dialog, field 102000014 is made read-only whenever any travel input is
            // present, because it then holds the computed amount. If no input is present, the
            // field stays editable.
            if( GetXField( 102000918 ) == "X" || GetXField( 102000919 ) == "X" ||
                GetField( 102000036 ) != 0 || GetField( 102000037 ) != 0 ||
                GetXField( 102000920 ) == "X" || GetXField( 102000921 ) == "X" ||
                GetField( 102000038 ) != 0 || GetField( 102000039 ) != 0 ||
                GetField( 102000136 ) != 0 || GetField( 102000137 ) != 0 || GetField( 102000138 ) != 0 )
            {
              SetReadOnlyOnControl( 102000014, true, true );
            }
            else
            {
              SetReadOnlyOnControl( 102000014, false );
            }

            // Each of the two trip rows contributes its two field values multiplied, divided by 10
            // and multiplied by a rate. The rate is 9.50 if the row's first box is X, 6.50 if its
            // second box is X, and 18.50 if neither is. For example, 200 and 100 with no box
            // checked give 200 × 100 / 10 × 18.50 = 37000.
            if( IsAnythingInFields( 1, 102000036, 102000037 ) || IsAnythingInFields( 1, 102000038, 102000039 ) )
            {
              if( GetXField( 102000918 ) == "X" )
              {
                ReseDokringAbsolut = GetField( 102000036 ) * GetField( 102000037 ) / 10 * 9.50;
              }
              else if( GetXField( 102000919 ) == "X" )
              {
                ReseDokringAbsolut += GetField( 102000036 ) * GetField( 102000037 ) / 10 * 6.50;
              }
              else if( GetXField( 102000918 ) != "X" && GetXField( 102000919 ) != "X" )
              {
                ReseDokringAbsolut += GetField( 102000036 ) * GetField( 102000037 ) / 10 * 18.50;
              }

              if( GetXField( 102000920 ) == "X" )
              {
                ReseDokringAbsolut += GetField( 102000038 ) * GetField( 102000039 ) / 10 * 9.50;
              }
              else if( GetXField( 102000921 ) == "X" )
              {
                ReseDokringAbsolut += GetField( 102000038 ) * GetField( 102000039 ) / 10 * 6.50;
              }
              else if( GetXField( 102000920 ) != "X" && GetXField( 102000921 ) != "X" )
              {
                ReseDokringAbsolut += GetField( 102000038 ) * GetField( 102000039 ) / 10 * 18.50;
              }
            }

            // The three amount fields are added unconditionally, even when neither trip row has
            // input.
            ReseDokringAbsolut += GetField( 102000136 ) + GetField( 102000137 ) + GetField( 102000138 );

            SetField( 102000014, ReseDokringAbsolut );

            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000972:
          // The dialog is told which related attachments are connected, and it appears to adjust
          // its content to them. The Kod53 to Kod83 dialogs below receive their own subsets of
          // these checks.
          Kod50.Open( FRisConnected(), RUisConnected(), K10IsConnected(), K12IsConnected(), Is2191Connected() );
          if( !Kod50.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000973:
          Kod53.Open( FRisConnected(), RUisConnected(), Is2191Connected() );
          if( !Kod53.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000974:
          Kod54.Open( K10IsConnected(), K12IsConnected() );
          if( !Kod54.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000975:
          Kod64.Open( K12IsConnected(), Is2192Connected() );
          if( !Kod64.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000976:
          Kod81.Open( K10IsConnected(), K12IsConnected() );
          if( !Kod81.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000977:
          Kod83.Open( K12IsConnected() );
          if( !Kod83.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000980:
          Kod120.Open( false );
          if( !Kod120.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000993: // Aktivera kod 16
          Kod16.Open();
          if( !Kod16.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        case 102000994:
          Kod09.Open();
          if( !Kod09.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }
          break;

        // RotochRut is opened with the arguments false, false and -1. SumAll and UpdateCtrls run
        // only on confirmation, as for the other dialogs.
        case 102000995:
          RotochRut.Open( false, false, -1 );
          if( !RotochRut.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }

          break;

        case 102000996:
          Begransningsregeln.Open();
          if( !Begransningsregeln.Cancel )
          {
            SumAll();
            UpdateCtrls();
          }

          break;

        default:
          break;
      }

      updateSkatteberakning = false;

      return 0;
    }

    // -------------------------------------------------------------------------------------
    // Help procedures
    // -------------------------------------------------------------------------------------
    private void SetupHyperLinks()
    {
      // Links with a single name are opened by a left click. Links containing '/' offer a
      // right-click menu whose entries must follow the same order as the parts of their text.
      SetHyperlinkText( 102000800, "2199" );
      SetHyperlinkText( 102000814, "K11" );
      SetHyperlinkText( 102000910, "KL" );
      SetHyperlinkText( 102000926, "T1/T2" );
      SetHyperlinkText( 102000927, "K10/K10A/K13" );
      SetHyperlinkText( 102000990, "SB1" );
      SetHyperlinkText( 102000991, "SB2" );
      SetHyperlinkText( 102000807, "FR/RU/K4" );
      SetHyperlinkText( 102000808, "K4/K10/K12/K13" );
      SetHyperlinkText( 102000924, "FR/RU" );
      SetHyperlinkText( 102000801, "K4/K10/K10A" );
      SetHyperlinkText( 102000802, "K12/K13" );
      SetHyperlinkText( 102000803, "K4/K12" );
      SetHyperlinkText( 102000810, "K4/K10A/K12/K15A/B" );
      SetHyperlinkText( 102000811, "K5/K6" );
      SetHyperlinkText( 102000812, "K7/K8" );
      SetHyperlinkText( 102000804, "K15A/B" );
      SetHyperlinkText( 102000805, "K5/K6" );
      SetHyperlinkText( 102000806, "K7/K8" );
      SetHyperlinkText( 102000813, "K4/K10/K10A/K12" );

      // Each label says "Gå till" when its form already exists and "Skapa ny" when it does not.
      // For example, with form 235 present and form 220 absent, the T1/T2 menu reads "Gå till
      // bilaga T1" and "Skapa ny bilaga T2".
      String t1 = FormExist( 235 ) ? "Gå till bilaga T1" : "Skapa ny bilaga T1";
      String t2 = FormExist( 220 ) ? "Gå till bilaga T2" : "Skapa ny bilaga T2";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { t1, t2 } ), true, new Int64[] { 102000926 } );

      String k10  = FormExist( 205 ) ? "Gå till bilaga K10" : "Skapa ny bilaga K10";
      String k10a = FormExist( 207 ) ? "Gå till bilaga K10A" : "Skapa ny bilaga K10A";
      String k13  = FormExist( 227 ) ? "Gå till bilaga K13" : "Skapa ny bilaga K13";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k10, k10a, k13 } ), true, new Int64[] { 102000927 } );

      String fr = FormExist( 265 ) ? "Gå till bilaga FR" : "Skapa ny bilaga FR";
      String ru = FormExist( 266 ) ? "Gå till bilaga RU" : "Skapa ny bilaga RU";
      String k4 = FormExist( 225 ) ? "Gå till bilaga K4" : "Skapa ny bilaga K4";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { fr, ru, k4 } ), true, new Int64[] { 102000807 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { fr, ru } ), true, new Int64[] { 102000924 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k4, k10, k10a } ), true, new Int64[] { 102000801 } );

      String k12 = FormExist( 206 ) ? "Gå till bilaga K12" : "Skapa ny bilaga K12";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k4, k10, k10a, k12 } ), true, new Int64[] { 102000813 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k12, k13 } ), true, new Int64[] { 102000802 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k4, k10, k12, k13 } ), true, new Int64[] { 102000808 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k4, k12 } ), true, new Int64[] { 102000803 } );

      String k15a = FormExist( 120 ) ? "Gå till bilaga K15A" : "Skapa ny bilaga K15A";
      String k15b = FormExist( 210 ) ? "Gå till bilaga K15B" : "Skapa ny bilaga K15B";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k15a, k15b } ), true, new Int64[] { 102000804 } );
      // The five entries line up with the five parts of "K4/K10A/K12/K15A/B". The last entry is
      // the one that is reached through the "B" replaced by "K15B".
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k4, k10a, k12, k15a, k15b } ), true, new Int64[] { 102000810 } );

      String k5 = FormExist( 180 ) ? "Gå till bilaga K5" : "Skapa ny bilaga K5";
      String k6 = FormExist( 195 ) ? "Gå till bilaga K6" : "Skapa ny bilaga K6";
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k5, k6 } ), true, new Int64[] { 102000805 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k5, k6 } ), true, new Int64[] { 102000811 } );

      String k7 = FormExist( 115 ) ? "Gå till bilaga K7" : "Skapa ny bilaga K7";
      String k8 = FormExist( 245 ) ? "Gå till bilaga K8" : "Skapa ny bilaga K8";
      // Both K7/K8 links share the same two labels. The K5/K6 pair above is handled the same way.
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k7, k8 } ), true, new Int64[] { 102000806 } );
      InitializePopupMenu( 0, 0, ToArray<String>( new String[] { k7, k8 } ), true, new Int64[] { 102000812 } );
    }
  } // Form
} // Namespace
