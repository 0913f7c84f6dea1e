/*
 * Copies one value into the same field on every instance of four related forms, and refreshes this
 * form's header from its model entry. Both reach shared state through the WinSkattMain singleton.
 */
using CoreFormModel;
using CoreMainForm;
using WinSkattMainClass;

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : CoreMainForm.MainForm
    {
         
        public WinSkattForm()
            : base()
        {
        }

        public WinSkattForm(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
            
        }

        /// <summary>
        /// A form is written only when FormExist reports it. Each field id starts with its form
        /// number, e.g. form 855 uses 855000004.
        /// </summary>
        public static void UpdateBilBilagor(string value)
        {
            var anyForm = WinSkattMain.Instance.AnyForm;
            if (anyForm.FormExist(855, 1))
            {
                // Instances are walked by their multiple number, and 0 marks the end, so a form
                // with no instances skips the body.
                for (var multNo = anyForm.GetFirstMultNoInForm(855); multNo != 0; multNo = anyForm.GetNextMultNoInForm(855, multNo))
                {
                    anyForm.SetField(855000004, value, multNo);
                }
            }
            if (anyForm.FormExist(850, 1))
            {
                for (var multNo = anyForm.GetFirstMultNoInForm(850); multNo != 0; multNo = anyForm.GetNextMultNoInForm(850, multNo))
                {
                    anyForm.SetField(850000004, value, multNo);
                }
            }
            if (anyForm.FormExist(865, 1))
            {
                for (var multNo = anyForm.GetFirstMultNoInForm(865); multNo != 0; multNo = anyForm.GetNextMultNoInForm(865, multNo))
                {
                    anyForm.SetField(865000004, value, multNo);
                }
            }
            if (anyForm.FormExist(860, 1))
            {
                for (var multNo = anyForm.GetFirstMultNoInForm(860); multNo != 0; multNo = anyForm.GetNextMultNoInForm(860, multNo))
                {
                    anyForm.SetField(860000004, value, multNo);
                }
            }


        }
        public void SetHeader()
        {
            // The model entry is looked up by this form's own FormNo and MultNo.
            SetHeader(WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo));
        }
    }
}
