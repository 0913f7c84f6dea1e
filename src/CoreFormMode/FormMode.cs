/*
 * Decides which form controls are shown for the current mode, based on underscore-separated
 * control names whose fifth part names a mode. A control without a mode part is shown unless a
 * variant named with the current mode suffix is found on the given Canvas or Grid. A control with
 * a mode part is shown only when that part equals the current mode. SetNewMode changes the mode
 * used by later checks, and the most recently constructed instance is exposed statically.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CoreFormMode
{
    public class FormMode
    {
        /// <summary>
        /// Overwritten by every constructor call, so it refers to the last instance created.
        /// </summary>
        public static FormMode staticInstance;

        private string currentFormMode = "";

        public FormMode()
        {
            staticInstance = this;
        }

        public string GetModeOfControl(string controlName)
        {
            string[] nameSplit = controlName.Split('_');

            string result = "";

            // For example, "a_b_c_d_edit" yields "edit"; a name with fewer than five parts yields
            // "".
            if (nameSplit.Length >= 5)
            {
                result = nameSplit[4];
            }
            
            return result;
        }
        public bool GetShouldUse(string controlName, object canvas)
        {
            string[] nameSplit = controlName.Split('_');

            string modeName = "";

            if (nameSplit.Length >= 5)
            {
                modeName = nameSplit[4];
            }

            if( modeName == "" )
            {
                if (CurrentFormMode != "")
                {
                    object tmp = null;
                    // Exact type match: subclasses of Canvas, and any other object, take the Grid
                    // branch.
                    if (canvas.GetType() == typeof(Canvas))
                    {
                        // For example, "a_b_c_d" in mode "edit" looks up "a_b_c_d_edit"; if that
                        // variant exists, it is shown instead of this default control.
                        tmp = (canvas as Canvas).FindName(controlName + "_" + CurrentFormMode);
                    }
                    else
                    {
                        tmp = (canvas as Grid).FindName(controlName + "_" + CurrentFormMode);
                    }

                    // group control does not contain this mode
                    // no control in default mode used - show it
                    // control contains this mode - show the other, but not this one
                    if (tmp == null)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else if( modeName == CurrentFormMode )
            {
                return true;
            }

            // Reached when a mode-specific variant exists or when the control's mode differs from
            // the current mode.
            return false;

        }

        public void SetNewMode(string mode)
        {
            CurrentFormMode = mode;
        }

        public string GetNormalControlName(string controlName)
        {
            string result = "";
            string[] nameSplit = controlName.Split('_');

            // Keeps the first four parts and drops any mode suffix, so "a_b_c_d_edit" becomes
            // "a_b_c_d"; a name with fewer than four parts gives "".
            if (nameSplit.Length >= 4)
            {
                result = nameSplit[0] + "_" + nameSplit[1] + "_" + nameSplit[2] + "_" + nameSplit[3];
            }

            return result;
        }
        #region ** properties **
        /// <summary>
        /// Current Form Mode
        /// </summary>
        public string CurrentFormMode
        {
            get
            {
                return this.currentFormMode;
            }

            set
            {
                this.currentFormMode = value;
            }
        }

        public static FormMode StaticInstance
        {
            get
            {
                return FormMode.staticInstance;
            }
        }
        #endregion
    }
}
