using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
	/// <summary>
	/// Description of _4P4_2.
	/// </summary>
	public class P_R4P4_2 : P_R4P4
	{
		/// <summary>
		/// Worksheet page that adds barcode, person number and a link back to the person
		/// information page on top of what P_R4P4 already sets up.
		/// </summary>
		public P_R4P4_2(long pageNo, long multNo)
			: base(pageNo, multNo)
		{
		}
		
		/// <summary>
        /// Setting fields as default, loading fields value
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Set barcode
            SetField(219005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(219, "2"));

            // Set person no
            SetField(219005020, WinSkattMain.Instance.BasInfo.PersonNo);

            // Link to PersonInformation
            SetHyperlinkText(219005900, "4S");

            // Runs after the fields above are filled so that any totals are right as soon as the
            // page is shown.
            SumAll();
            return 0;
        }
		
		public override int PostProcessForm()
		{
			base.PostProcessForm();

			return 0;
		}
		
		/// <summary>
        /// Process every control of the form
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // Runs on every control change, whatever controlNo is.
            UpdatePage2();

            return 0;
        }
		
		/// <summary>
        /// Right mousebutton is clicked. Clear the clicked field 
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            //Clear the clicked field
            ProcessButtonClicked(controlNo);

            return 0;
        }
		
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            //We use our own ProcessLeftButtonClicked, call the main method
            base.ProcessLeftButtonClicked(controlNo);
            // The base handler runs first for every click; only this one hyperlink opens another
            // page.
            if (controlNo == 219005900)//Hyperlink to PersonInformation
            {
                string strFormLink = GetHyperlinkText(controlNo);
                // Field used to place the cursor in the opened page; it is turned into a field
                // number in the ShowForm call.
                long lFormNo = 218000012;
                long lOpenFormNo = GetFormNoFromHyperlinkText(strFormLink);
                // Starting point: the first free instance of the target page, which stays in use
                // when the target is a main form or has no linked instance.
                long lOpenMultNo = GetFirstFreeMultNoInForm(lOpenFormNo);
                Form currentForm = FormModel.GetForm(FormNo, MultNo);

                if (FormExist(lOpenFormNo))
                {
                    if (ApplicationInfo.FormInfo.IsMainForm(lOpenFormNo) == false)
                    {
                        // A page already linked to this one wins over any free instance, so the
                        // link goes back to the person information that belongs to it.
                        if (FormModel.GetFirstFormLinkedToForm(lOpenFormNo, currentForm) != null)
                            lOpenMultNo = FormModel.GetFirstFormLinkedToForm(lOpenFormNo, currentForm).MultNo;
                        else
                        {
                            // With no linked page, a multiple-instance page whose first free
                            // instance is above 1 opens its first existing instance instead of an
                            // empty new one.
                            if (ApplicationInfo.FormInfo.IsMultiple(lOpenFormNo) && (lOpenMultNo > 1))
                            {
                                lOpenMultNo = GetFirstMultNoInForm(lOpenFormNo);
                            }
                        }
                    }
                }

                WinSkattMain.Instance.ShowForm(lOpenFormNo, 0, MainForm.ControlNoToFieldNo(lFormNo), lOpenMultNo);
            }
            return 0;
        }
	}
}
