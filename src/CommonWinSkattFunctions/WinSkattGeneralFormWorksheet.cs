/*
 * Base class for worksheet forms: it records each form instance once in a set of initialized IDs
 * held in the shared application data, and it passes the form-processing hooks to the base class.
 * SumAll and GetBasuppgifter are empty virtual hooks for subclasses to fill.
 */
using System;
using System.Linq;
using CoreTableModel;
using CoreFormModel;
using WinSkattMainClass;
using CoreWarningManager;
using CoreMainForm;





using CoreMain;

using CorePrintEngine;
using CoreFileSerializer;

using WinSkattInfo;

namespace CommonWinSkattFunctions
{
    public class WinSkattGeneralFormWorksheet : WinSkattForm
    {
        public WinSkattGeneralFormWorksheet(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }


        public virtual void Initialize()
        {
            Form form = WinSkattMain.Instance.FormModel.GetForm(this.FormNo, this.MultNo);

            // The key joins form number and internal enclosure number, so FormNo 12 with
            // EnclNoInternal 3 gives "12-3".
            String id = form.FormNo + "-" + form.EnclNoInternal;

            // Only the first call for a given key adds it; repeat calls return without changing
            // anything.
            if (((WinSkattAppData)WinSkattMain.Instance.AppData).FormsInitialized.Contains(id) == false)
            {
                ((WinSkattAppData)WinSkattMain.Instance.AppData).FormsInitialized.Add(id);
            }
            else
            {
                return;
            }
        }


        public virtual void SumAll()
        {

        }

        public virtual void GetBasuppgifter()
        {

        }


        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Zoom is refreshed after the base pre-processing has run.
            WinSkattMain.Instance.UpdateZoom();
            // The base result is discarded; this override always returns 0.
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
            return 0;
        }



    }
}
