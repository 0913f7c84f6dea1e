/*
 * Fills a worksheet page from several sources. When the page opens, it writes the BasInfo name and
 * a default date. It copies up to five text lines from per-user registry values when an
 * auto-transfer flag there is set, and it fills the footer fields from the print settings'
 * footnote variables. SumAll repeats the registry copy. ProcessControl flags any of the five lines
 * the user edits so that later copies skip them. UpdateFoljebrev must run before SetFromReg or
 * GetifAutoTransfer, because it creates the shared registry helper both of them use.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CoreMainForm;
using WinSkattMainClass;
using CoreFormModel;
using CoreWarningManager;
using CommonWinSkattFunctions;
using WinSkattDialogs;

namespace Forms
{
    public class P_FOLJEBREVREKO_1 : WinSkattFormWorksheet 
    {
        /// <summary>
        /// This registry helper is null until UpdateFoljebrev assigns it, and every call to
        /// UpdateFoljebrev creates a fresh instance rooted at the current user's hive.
        /// </summary>
        private CoreUtilities.ModifyRegistry reg;
        
        public P_FOLJEBREVREKO_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region form flow, pre, post
        /// <summary>
        /// The name in 142000010 is overwritten every time the page opens, while 142000011 gets
        /// today's date only when it is empty. The registry text is loaded before the footer is
        /// filled.
        /// </summary>
        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

            SetField(142000010, WinSkattMain.Instance.BasInfo.Name);

            if (EmptyField(142000011))
                SetField(142000011, DateTime.Today.Date.ToShortDateString());

            UpdateFoljebrev();
            SetFootNote();
            return 0;
        }

        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }
        #endregion

        #region Events
        /// <summary>
        /// Editing one of the five lines marks it user changed. SetFromReg checks that flag, so a
        /// later SumAll or reopening keeps the typed text instead of the registry value.
        /// </summary>
        public override Int32 ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 142000030:
                case 142000040:
                case 142000050:
                case 142000060:
                case 142000070:
                    SetUserChangedField(controlNo,true);
                    break;
            }

            return 0;
        }

        /// <summary>
        /// A right click on any control is handled as ProcessButtonClicked for that control.
        /// </summary>
        public override Int32 ProcessRightMouseButtonDown(long controlNo, long choice)
        {

            //hårdkodat hantering av högerklick i pilknapp
            ProcessButtonClicked(controlNo);

            return 0;
        }

        #endregion

        /// <summary>
        /// Recalculation only re-runs the registry copy; the footer fields are left as SetFootNote
        /// last wrote them.
        /// </summary>
        public override void SumAll()
        {
            UpdateFoljebrev();
            return;
        }

        /// <summary>
        /// The SubKey is set on each call. The value read for key replaces the field only when the
        /// field is not flagged user changed and the value is non-null and non-empty. Otherwise the
        /// field is left as it is.
        /// </summary>
        private void SetFromReg(long controlNo, string key, bool generell = false)
        {
            if (!IsUserChangedField(controlNo, null))
            {
                reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo";
                string s = reg.Read(key);

                if (s != null && s.Length > 0)
                    this.SetField(controlNo, s);
            }
        }

        /// <summary>
        /// Setting BaseRegistryKey before any read is required, because SetFromReg and
        /// GetifAutoTransfer only set the SubKey. The five lines are copied only when the
        /// auto_transfer check passes.
        /// </summary>
        private void UpdateFoljebrev()
        {
            reg = new CoreUtilities.ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;

            if (GetifAutoTransfer())
            {
                SetFromReg(142000030, "folje1");
                SetFromReg(142000040, "folje2");
                SetFromReg(142000050, "folje3");
                SetFromReg(142000060, "folje4");
                SetFromReg(142000070, "folje5");
            }
        }
        /// <summary>
        /// The check is true only for a non-empty value containing an upper-case X. For example,
        /// "X" gives true, while "x", an empty string or a missing value gives false.
        /// </summary>
        private bool GetifAutoTransfer()
        {
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo";
            string ati = reg.Read("auto_transfer");
            if (ati != null && ati.Length > 0 && ati.Contains("X"))
                return true;
            return false;
        }

        /// <summary>
        /// The foljebrev flag in the footnote variables chooses between the configured footer
        /// layout and a fixed one.
        /// </summary>
        private void SetFootNote()
        {
            var fNoteVar = WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();
            if (fNoteVar.foljebrev)
            {
                // The logo is shown only when showLogotyp is set and IsFarProcess is not, since
                // this step works on the Canvas. MaxSizeY is set to 50 before validation, and the
                // validated Width and Height then size both the field and the Image element.
                if (fNoteVar.showLogotyp && !IsFarProcess)
                {

                    WinSkattDialogs.PreviewDialog.ImageObject imgObj = new WinSkattDialogs.PreviewDialog.ImageObject();
                    imgObj.FileName = fNoteVar.logoPath;
                    imgObj.MaxSizeY = 50;
                    imgObj.ValidateImage();
                    if (imgObj.IsValid())
                    {

                        CoreFormModel.ElementProperties ep = new CoreFormModel.ElementProperties();
                        ep.Width = imgObj.Width;
                        ep.Height = imgObj.Height;


                        // The control number combines the active form's page number with element
                        // 100, which matches the Image named P_FOLJEBREVREKO_1_100 looked up
                        // below. The canvas must contain that element, because the direct cast and
                        // property writes assume it is found.
                        Int64 controlNo = CoreMainForm.MainForm.MakeControlNo(WinSkattMain.Instance.ActiveForm.PageNo, 100);
                        Int64 multNo = WinSkattMain.Instance.ActiveForm.MultNo;
                        this.SetFieldElementProperties(controlNo, ep, null, multNo);
                        this.SetField(controlNo, imgObj.FileName, multNo);

                        System.Windows.Controls.Image logo1 = (System.Windows.Controls.Image)this.Canvas.FindName("P_FOLJEBREVREKO_1_100");
                        logo1.Visibility = System.Windows.Visibility.Visible;
                        logo1.Tag = imgObj;

                        // ImageSourceConverter turns the file name into an ImageSource; the
                        // as-cast yields null if the result is of another type.
                        System.Windows.Media.ImageSourceConverter cc = new System.Windows.Media.ImageSourceConverter();
                        System.Windows.Media.ImageSource source = cc.ConvertFromString(imgObj.FileName) as System.Windows.Media.ImageSource;
                        logo1.Source = source;

                        logo1.Height = imgObj.Height;
                        logo1.Width = imgObj.Width;
                    }
                }
                // All four footer fields are cleared first so that any option switched off leaves
                // its field empty. 142000103 stays empty in this branch.
                this.SetField(142000116, null);

                this.SetField(142000103, null);
                this.SetField(142000108, null);
                this.SetField(142000109, null);


                // With both options set, the field holds the date, a space and the time. With only
                // one set, it holds that part alone. Both parts use the current culture's short
                // formats.
                if (fNoteVar.showClock || fNoteVar.showDate)
                {
                    if (fNoteVar.showClock && fNoteVar.showDate)
                        this.SetField(142000116, DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
                    else
                    {
                        if (fNoteVar.showClock)
                        {
                            this.SetField(142000116, DateTime.Now.ToShortTimeString());
                        }
                        else if (fNoteVar.showDate)
                            this.SetField(142000116, DateTime.Today.ToShortDateString());
                    }

                }

                if (fNoteVar.showVersion)
                {

                    this.SetField(142000109, "Contoso Skatt 2017.7.103");

                }


                if (fNoteVar.showPageNr)
                {
                    this.SetField(142000108, "1(1)");

                }


            }
            else
            {
                // Without footnote settings, the logo is hidden when a Canvas is in use. Fixed
                // text then fills the fields: version text in 142000103, "1(1)" in 142000109 and
                // today's date in 142000116, while 142000108 is cleared.
                if (!IsFarProcess)
                {
                    System.Windows.Controls.Image logo1 = (System.Windows.Controls.Image)this.Canvas.FindName("P_FOLJEBREVREKO_1_100");
                    logo1.Visibility = System.Windows.Visibility.Hidden;
                }


                this.SetField(142000103, "Contoso Skatt 2017.7.103");
                this.SetField(142000108, null);
                this.SetField(142000109, "1(1)");
                this.SetField(142000116, DateTime.Today.ToShortDateString());
            }

        }
    }
}
