/*
 * Runs a numbered-field worksheet. PreProcessForm sets which controls can be edited.
 * ProcessControl keeps each row's difference field up to date and then refreshes the total through
 * SumAll. GetValueFromForm handles a context-menu choice: it copies a value from a chosen multiple
 * of form 700 into control 850000003 and locks that control, or unlocks it.
 */
#pragma warning disable 1591

namespace Forms
{
    using System.Windows.Forms;
    using CommonWinSkattFunctions;

    public class P_KORJOURNALSPEC_1 : WinSkattFormWorksheet
    {
        public P_KORJOURNALSPEC_1(long pageNo, long multNo) : 
                base(pageNo, multNo)
        {
        }

//******************************************************************************
//* PreProcessForm
//******************************************************************************
public override int PreProcessForm()
{
base.PreProcessForm();

EnableControls(true,850000001, 850000002, 850000004);

SetReadOnlyOnControl(850000001,false);
SetReadOnlyOnControl(850000002,false);

// A stored choice of 1 or 2 means control 850000003 holds a copied value, so it stays read-only
// when the form opens.
if (IsStatusChanged("rbHamtaVardenFranBilaga",1) || IsStatusChanged("rbHamtaVardenFranBilaga",2))
    SetReadOnlyOnControl(850000003, true, true);
else
    SetReadOnlyOnControl(850000003,false);

return 0;
}

//******************************************************************************
//* PostProcessForm
//******************************************************************************
        public override int PostProcessForm()
        {
           base.PostProcessForm();
           return 0;
        }

//******************************************************************************
//* ProcessControl
//******************************************************************************
        public override int ProcessControl(long controlNo)
        {
           base.ProcessControl(controlNo);
           // The last digit of the control number sets the field's role in its row. Editing
           // 850000014 sets 850000016 to 850000015 minus 850000014, and editing 850000015 gives
           // the same result.
           long ldModulo = controlNo % 10;

           // 850000004 ends in 4, so without this branch it would also overwrite 850000006.
           if (controlNo == 850000004)
	       WinSkattForm.UpdateBilBilagor(GetXField(controlNo,MultNo));
        else
	   {
	       if (ldModulo == 4)
		   SetField(controlNo+2, GetField(controlNo+1) - GetField(controlNo));

    	   // Control 850000005 is left out of this rule.
    	   if (ldModulo == 5 && controlNo != 850000005)
		   SetField(controlNo+1,GetField(controlNo) - GetField(controlNo-1));
	   	}
		SumAll();
        return 0;
        }

//******************************************************************************
//* ProcessRightMouseButtonDown
//******************************************************************************
        public override int ProcessRightMouseButtonDown(long controlNo,long choice)
        {
           base.ProcessButtonClicked(controlNo);
           // Only nonzero control numbers go to the shared handler, which gets this form as well.
           if (controlNo != 0)
               WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo,choice,this);
           return 0;
        }

//******************************************************************************
//* SumAll()
//******************************************************************************
        public override void SumAll()
        {
            // Stores in 850000236 what GetLoopValues gives for 850000016 through 850000226 with
            // step 10. These arguments start and end on result fields that end in 6.
            SetField(850000236, GetLoopValues(850000016,850000226,10));
        }

//******************************************************************************
//* GetValueFromForm()
//******************************************************************************
        public override void GetValueFromForm(long index)
        {
            long ldFirst = GetFirstMultNoInForm(700);
            long ldLast  = GetLastMultNoInForm(700);
            long ldMultChoosen = 1;

            if (index < 3)
            {
            // With one multiple of form 700 it is taken without a dialog. Cancelling the dialog
            // returns before any field or lock changes.
            if (ldFirst == ldLast)
                ldMultChoosen = ldFirst;
            else
            {
                WinSkattDialogs.ChooseMultNo.Open(index);
                ldMultChoosen = WinSkattDialogs.ChooseMultNo.choosenMult;
                if (WinSkattDialogs.ChooseMultNo.Cancel)
                    return;
            }
            }

            if (index == 1)
            {
                    // Index 1 copies field 700000002 and index 2 copies 700000044 from the chosen
                    // multiple. Each then locks 850000003.
                    SetField(850000003,GetXField(700000002,ldMultChoosen),GetMultNo());
                    SetReadOnlyOnControl(850000003,true,true);
            }

            else if (index == 2)
            {
                    SetField(850000003,GetXField(700000044,ldMultChoosen),GetMultNo());
                    SetReadOnlyOnControl(850000003,true,true);
            }
            else
                SetReadOnlyOnControl(850000003,false);

            UpdateCtrls();
        }

//******************************************************************************
//* GetContextButtonPopupItems()
//******************************************************************************
        public override string[] GetContextButtonPopupItems()
        {
            return new string[] {"Bil 1 från BBF","Bil 2 från BBF","Inget"};
        }
    }
}
