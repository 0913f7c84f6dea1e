/*
 * Click handlers on the calculation window, each opening a modal dialog for one part of the tax
 * calculation. Each handler passes the current calculation type as an int, and some also pass the
 * result of GetIfEnableControls. After ShowDialog returns, the handler reads the dialog type's
 * static Cancel flag. When the flag is false it calls ProcessDialog and only then
 * SumCurrentBerakning(false), so the totals are summed after the dialog's input is processed. Base
 * data is the exception: it goes through the main application's ShowDialog and is checked against
 * a form's Cancel flag.
 */
using System.Windows;
using ActiproSoftware.Windows;


namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        private void PensionsavgiftINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Pensionsavgift dlg = new SkatteberakningDialogs.Pensionsavgift(this);
            dlg.Initialize(GetIfEnableControls(),(int)typeOfBerakning);
            dlg.ShowDialog();
            
            // Cancel is read from the dialog class, not the dlg instance, so the result comes from
            // a static member shared by every instance of that dialog type.
            if (SkatteberakningDialogs.Pensionsavgift.Cancel == false)
            {
                dlg.ProcessDialog();
                SumCurrentBerakning(false);
            }
            
            dlg = null;
        }

        private void SkattereduktionerINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Skattereduktion dlg = new SkatteberakningDialogs.Skattereduktion(this);
            dlg.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            dlg.ShowDialog();
            
            if (SkatteberakningDialogs.Skattereduktion.Cancel == false)
            {
                dlg.ProcessDialog();
                SumCurrentBerakning(false);
            }

            dlg = null;
            // Marking the routed event handled stops it from travelling further up the element
            // tree; only the two tax reduction handlers do this.
            e.Handled = true;
        }

        private void SkattereduktionerINK1_NY_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.SkattereduktionNY dlg = new SkatteberakningDialogs.SkattereduktionNY(this);
            // The dialog for the following year follows the same order of calls as the
            // current-year dialog, with enable flag first and calculation type second.
            dlg.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            dlg.ShowDialog();

            if (SkatteberakningDialogs.SkattereduktionNY.Cancel == false)
            {
                dlg.ProcessDialog();
                SumCurrentBerakning(false);
            }

            dlg = null;
            e.Handled = true;
        }      

        private void SkatteavdragINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.PreliminarskattINK1 dlg = new SkatteberakningDialogs.PreliminarskattINK1(this);
            // This dialog's Initialize takes only the calculation type, and its ProcessDialog
            // takes the type again.
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();
            

            if (SkatteberakningDialogs.PreliminarskattINK1.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            
            dlg = null;

        }

        private void InkomsterINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Inkomstuppgifter dlg = new SkatteberakningDialogs.Inkomstuppgifter(this);
            // The argument order is reversed here: calculation type first, then the enable flag.
            dlg.Initialize((int)typeOfBerakning,GetIfEnableControls());
            dlg.ShowDialog();
            
            if (SkatteberakningDialogs.Inkomstuppgifter.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            
            dlg = null;

        }

        private void GrundavdragINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Grunddata dlg = new SkatteberakningDialogs.Grunddata(this);
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();

            if (SkatteberakningDialogs.Grunddata.Cancel == false)
            {
                dlg.ProcessDialog();
                SumCurrentBerakning(false);
                // After base data is saved, the main application's active form is refreshed only
                // when its FormNo is one of these four values. The null check comes first so
                // FormNo is never read when no form is active.
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null &&
                    (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 187 ||
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 196 ||
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 235 ||
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 220))
                {
                    // PreProcessForm runs before UpdateCtrls so the controls are refreshed after
                    // the form's preprocessing.
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                }

            }

            dlg = null;

        }

        private void GrundavdragNYINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.GrunddataNextYear dlg = new SkatteberakningDialogs.GrunddataNextYear(this);
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();

            if (SkatteberakningDialogs.GrunddataNextYear.Cancel == false)
            {
                dlg.ProcessDialog();
                SumCurrentBerakning(false);
            }

            dlg = null;

        }

        private void BasuppgifterINK1_Click(object sender, RoutedEventArgs e)
        {
            // The base data dialog is opened through the main application rather than a local
            // dialog object. Its outcome is then read from the P_FTGSBASUPPG_1 form's static
            // Cancel flag.
            WinSkattMainClass.WinSkattMain.Instance.ShowDialog(3L, 1L);
            if (Forms.P_FTGSBASUPPG_1.Cancel == false)
            {
                // SetValuesToSB gets 1L for the Fysiker calculation type and 2L for every other
                // type.
                if (typeOfBerakning == TypeOfBerakning.Fysiker)
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(1L);
                }
                else
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(2L);
                }
                // Unlike the other handlers, both sums run here, first with false and then with
                // true.
                SumCurrentBerakning(false);
                SumCurrentBerakning(true);
            }
        }

        private void UtlandskSkattINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.UtlandskSkattINK1 dlg = new SkatteberakningDialogs.UtlandskSkattINK1(this);
            // This dialog also receives the debitering type and a true flag; the same two types
            // are passed again to ProcessDialog.
            dlg.Initialize((int)typeOfBerakning, (int)typeOfdebitering, true);
            dlg.ShowDialog();
            
            if (SkatteberakningDialogs.UtlandskSkattINK1.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning, (int)typeOfdebitering);
                SumCurrentBerakning(false);
            }

            dlg = null;
        }

        private void AckumuleradInkomst_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.AckumuleradInkomst dlg = new SkatteberakningDialogs.AckumuleradInkomst(this);
            // Initialize and ProcessDialog both take the calculation type, so the same type is
            // used when loading and when saving.
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();
            
            if (SkatteberakningDialogs.AckumuleradInkomst.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            
            dlg = null;
        }
    }
}
