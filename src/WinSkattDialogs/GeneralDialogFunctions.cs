/*
 * Static WPF dialog helpers that move keyboard focus between TextBoxes, and that save and restore
 * window position, size and state as one underscore-separated registry value named "DLG" plus a
 * Registry enum number. Positions and sizes are stored as fractions of the primary screen, so they
 * can be restored on a screen of another resolution. The nested DialogZoomManager singleton keeps
 * each registered dialog's startup size and rescales all of them from a slider on the main window.
 */
namespace WinSkattDialogs
{
    using ActiproSoftware.Windows.Controls.Ribbon;
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using CoreSharedResources.Dialogs;
    using CoreUtilities;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using WinSkatt;
    using WinSkattMainClass;
    using Microsoft.Win32;
    using System.Windows.Threading;

    /// <summary>
    /// Generella dialogfunktioner som kan ärvas av dialogerna.
    /// </summary>
    public class GeneralDialogFunctions
    {
        /// <summary>
        /// Flyttar focus till nästa kontroll.
        /// </summary>
        /// <param name="elements"></param>
        public static void FocusNextCtrl(UIElementCollection elements)
        {
            FocusNextCtrl(elements, FocusNavigationDirection.Next);
        }

        /// <summary>
        /// Keeps moving focus in the given direction until it reaches an exact TextBox, which then
        /// gets all its text selected. It stops early on a ContentControl (handing over to
        /// SetFocusOnFirstOpenField), a RichTextBox or a Button. A focused UIElement must exist,
        /// otherwise the cast and MoveFocus throw.
        /// </summary>
        public static void FocusNextCtrl(UIElementCollection elements, FocusNavigationDirection direction)
        {
            bool selectContent = true;
            FocusNavigationDirection dir = direction;
            TraversalRequest tRequest = null;

            do
            {
                tRequest = new TraversalRequest(dir);
                (System.Windows.Input.Keyboard.FocusedElement as UIElement).MoveFocus(tRequest);

                // Types are compared exactly, so a subclass of TextBox or Button does not end the
                // loop.
                if (System.Windows.Input.Keyboard.FocusedElement.GetType() == typeof(ContentControl))
                {
                    SetFocusOnFirstOpenField(elements);
                    selectContent = false;
                    break;
                }

                if (System.Windows.Input.Keyboard.FocusedElement.GetType() == typeof(RichTextBox))
                {
                    selectContent = false;
                    (System.Windows.Input.Keyboard.FocusedElement as UIElement as RichTextBox).Focus();
                    break;
                }

                if (System.Windows.Input.Keyboard.FocusedElement.GetType() == typeof(Button))
                {
                    selectContent = false;
                    break;
                }
            }
            while ((System.Windows.Input.Keyboard.FocusedElement as UIElement).GetType() != typeof(TextBox));

            if (selectContent)
            {
                (System.Windows.Input.Keyboard.FocusedElement as UIElement as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// Sätter fokuset på nästa RegelTB-fält med kortast fältnummer
        /// </summary>
        /// <param name="elements"></param>
        public static void SetFocusOnFirstOpenField(UIElementCollection elements)
        {
            // Picks the editable, enabled TextBox with the lowest TabIndex. With tab indexes 3, 1,
            // 2 the scan stops at the second box because 1 is accepted at once as the lowest it
            // needs.
            TextBox t = null;
            long c = elements.Count;
            long TIMin = long.MaxValue;
            int iMin = -1;

            for (int i = 0; i < c; i++)
            {
                if (elements[i].GetType() == typeof(TextBox))
                {
                    t = elements[i] as TextBox;
                    if (t != null)
                    {
                        if (!t.IsReadOnly && t.IsEnabled)
                        {
                            long iTI = t.TabIndex;

                            if (iTI < TIMin)
                            {
                                TIMin = iTI;
                                iMin = i;

                                // Vi behöver inte hitta mer än första kontrollen på index 1
                                if (iTI == 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (iMin >= 0)
            {
                t = (elements[iMin] as TextBox);

                // A box that already has focus gets a light background instead, since calling
                // Focus again would change nothing visible.
                if (!t.IsFocused)
                {
                    t.Focus();
                }
                else
                {
                    t.Background = new SolidColorBrush(Color.FromArgb(255, 225, 255, 255));
                }

                t.SelectAll();
            }
        }

        /// <summary>
        /// Sätter fokuset på parent.
        /// Används i dialogrutor som använder ctrl+n och ctrl+f för att gå till nästa respektive föregående förvalda textbox
        /// </summary>
        /// <param name="elements"></param>
        public static void FocusNextCtrl_Limited(UIElementCollection elements)
        {
            FocusNextCtrl_Limited(elements, FocusNavigationDirection.Next);
        }

        /// <summary>
        /// Unlike FocusNextCtrl, stays within the given collection and wraps around its ends. It
        /// does nothing when the collection holds no TextBox or when the focused element is not one
        /// of its items.
        /// </summary>
        public static void FocusNextCtrl_Limited(UIElementCollection elements, FocusNavigationDirection direction)
        {
            bool inc = false;

            for(int i=0;i<elements.Count;i++)
            {
                if (elements[i].GetType() == typeof(TextBox))
                {
                    inc = true;
                    break;
                }
            }

            if (!inc)
            {
                return;
            }

            int indST = -1;
            int i2;

            for (int i = 0; i < elements.Count; i++)
            {
                if ( System.Windows.Input.Keyboard.FocusedElement == elements[i])
                {
                    indST = i;
                    break;
                }
            }

            if (indST == -1)
            {
                return;
            }

            if (direction == FocusNavigationDirection.Next)
            {
                // Example: with 4 elements and focus at index 3, Next starts at 4 and wraps to 0.
                i2 = indST + 1;
                // Ends on a usable box or after one full round. If the only usable one is the current box, the loop
                // comes back around to it.
                while (true)
                {
                    if (i2 >= elements.Count)
                    {
                        i2 = 0;
                    }

                    if (elements[i2].GetType() == typeof(TextBox))
                    {
                        TextBox tb = elements[i2] as TextBox;

                        if (tb.Focusable && tb.IsEnabled && tb.IsHitTestVisible)
                        {
                            tb.Focus();
                            tb.SelectAll();

                            break;
                        }
                    }
                    if (i2 == indST)
                    {
                        break;
                    }
                    i2++;
                }
            }
            else if (direction == FocusNavigationDirection.Previous)
            {
                // Starting at index 0, Previous gives -1, which wraps to the last element.
                i2 = indST - 1;
                while(true)
                {
                    if (i2 < 0)
                    {
                        i2 = elements.Count - 1;
                    }

                    if (elements[i2].GetType() == typeof(TextBox))
                    {
                        TextBox tb = elements[i2] as TextBox;

                        if (tb.Focusable && tb.IsEnabled && tb.IsHitTestVisible)
                        {
                            tb.Focus();
                            tb.SelectAll();

                            break;
                        }
                    }
                    if (i2 == indST)
                    {
                        break;
                    }
                    i2--;
                }
            }
        }

        /// <summary>
        /// Updaterar storlek och position fatrån en sparad registry nyckel för fönstret.
        /// </summary>
        /// <param name="registry"></param>
        /// <param name="window"></param>
        /// <param name="setWidthandHeight"></param>
        public static void UpdateWindowFromRegistry(Registry registry, Window window, bool setWidthandHeight)
        {
            // The key name is "DLG" plus the enum's number, for example PREVIEWDLG reads "DLG2".
            GeneralDialogFunctions.UpdateWindowFromRegistry("DLG" + ((int)registry).ToString(), window, setWidthandHeight);
        }

        /// <summary>
        /// Sparar information om fönstrets storlek och position till registry.
        /// </summary>
        /// <param name="registry"></param>
        /// <param name="window"></param>
        public static void UpdateWindowToRegistry(Registry registry, Window window)
        {
            // Writes under the same "DLG" plus number name that the Registry overload of
            // UpdateWindowFromRegistry reads.
            GeneralDialogFunctions.UpdateWindowToRegistry("DLG" + ((int)registry).ToString(), window);
        }

        /// <summary>
        /// Updaterar storlek och position fatrån en sparad registry nyckel för fönstret.
        /// </summary>
        /// <param name="registry"></param>
        /// <param name="window"></param>
        /// <param name="setWidthandHeight"></param>
        public static void UpdateWindowFromRegistry(string registry, Window window, bool setWidthandHeight)
        {
            // Manual startup location is set first so that the Left and Top assigned below are
            // used. Nothing changes when no value is stored.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            ModifyRegistry reg = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            string s = reg.Read(registry);

            if (s == null || s.Length == 0)
            {
                return;
            }
            else
            {
                // The parts are left, top, width, height as screen fractions, then the window
                // state and, for the main window only, the ribbon flag. They are parsed with the
                // current culture, matching how UpdateWindowToRegistry wrote them.
                string[] ss = s.Split('_');

                if (window is WinSkattMainWindow)
                {
                    (((window as WinSkattMainWindow)).FindName("ribbonPanel") as Ribbon).IsMinimized = (int.Parse(ss[5]) == 1);
                }
                else
                {
                    double x = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                    double y = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                    // Fractions are scaled back by the primary screen size and kept non-negative.
                    double l = CTMath.MaxValue(0, double.Parse(ss[0]) * x);
                    double t = CTMath.MaxValue(0, double.Parse(ss[1]) * y);

                    // The right-edge limit only applies with a single screen, so a window on a
                    // second monitor keeps its position. Example: a 1920-pixel screen, stored left
                    // 0.9 and width 0.25 give 1728, limited to 1920 − 480 = 1440.
                    if (System.Windows.Forms.Screen.AllScreens.Length == 1)
                    {
                        if (setWidthandHeight)
                        {
                            l = CTMath.MinValue(l, x - double.Parse(ss[2]) * x);
                        }
                        else
                        {
                            l = CTMath.MinValue(l, x - window.Width);
                        }
                    }

                    if (setWidthandHeight)
                    {
                        // The bottom limit applies whatever the screen count, using the stored
                        // height or the window's current height.
                        t = CTMath.MinValue(t, y - double.Parse(ss[3]) * y);
                    }
                    else
                    {
                        t = CTMath.MinValue(t, y - window.Height);
                    }

                    window.Left = l;
                    window.Top = t;
                    window.WindowState = (WindowState)int.Parse(ss[4]);

                    if (setWidthandHeight)
                    {
                        window.Width = double.Parse(ss[2]) * x;
                        window.Height = double.Parse(ss[3]) * y;
                    }
                }
            }
        }

        /// <summary>
        /// Sparar information om fönstrets storlek och position till registry.
        /// </summary>
        /// <param name="registry"></param>
        /// <param name="window"></param>
        public static void UpdateWindowToRegistry(string registry, Window window)
        {
            // Writes to the same settings key that UpdateWindowFromRegistry reads.
            ModifyRegistry reg = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");

            double screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int wState = (int)window.WindowState;

            // A minimized state (enum value 1) is stored as Normal (0), so a window is never
            // restored minimized.
            if (wState == 1)
            {
                wState = 0;
            }

            // Restoring a minimized window before reading its bounds keeps the stored size and
            // position usable.
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            // Each value is divided by the primary screen size, so a 480-pixel-wide window on a
            // 1920-pixel screen is stored as 0.25.
            string s = (window.Left / screenWidth).ToString() + "_" + (window.Top / screenHeight).ToString() + "_" + (window.Width / screenWidth).ToString() + "_" + (window.Height / screenHeight).ToString() + "_" + wState.ToString();

            if (window is WinSkattMainWindow)
            {
                int b = ((((window as WinSkattMainWindow)).FindName("ribbonPanel") as Ribbon).IsMinimized ? 1 : 0);
                s += ("_" + b.ToString());
            }   
           
            reg.Write(registry, s);
        }


        /// <summary>
        /// Denna manager är ansvarig för att zoma samtliga guide dialogrutor när scaleslidern i guiden ändras.
        /// </summary>
        public class DialogZoomManager
        {
            /// <summary>
            /// Created on first access to Instance and reused for every dialog after that.
            /// </summary>
            private static DialogZoomManager instance = null;

            private Slider slider;
            /// <summary>
            /// One entry per registered window, holding the size it had when it was registered.
            /// </summary>
            private List<DialogZoomObject> dialogs = new List<DialogZoomObject>();

            /// <summary>
            /// Records the window's current size as its base size and applies the current zoom to
            /// it at once, so Width and Height must already be set.
            /// </summary>
            public void Initialize(Window window)
            {
                DialogZoomObject obj = new DialogZoomObject(window);
                dialogs.Add(obj);
                UpdateZoom(obj);
            }

            /// <summary>
            /// Removes only the first entry for the window; windows registered twice keep one
            /// entry.
            /// </summary>
            public void Deinitialize(Window window)
            {
                for(int i=0;i<dialogs.Count;i++)
                {
                    if (dialogs[i].Window == window)
                    {
                        dialogs.RemoveAt(i);
                        break;
                    }
                }
            }

            /// <summary>
            /// Does nothing for a window that was never registered.
            /// </summary>
            public void UpdateZoom(Window window)
            {
                for (int i = 0; i < dialogs.Count; i++)
                {
                    DialogZoomObject obj = dialogs[i];
                    if (obj.Window == window)
                    {
                        UpdateZoom(obj);
                        break;
                    }
                }
            }

            /// <summary>
            /// Looks up the slider on the main window once and caches it, so that window must
            /// contain an element named scaleSliderGuideDialoger. Size is the base size times the
            /// slider value, for example 400×300 at 1.25 becomes 500×375.
            /// </summary>
            public void UpdateZoom(DialogZoomObject dialog)
            {
                if (slider == null)
                {
                    slider = (WinSkattMain.Instance.MainWindow.FindName("scaleSliderGuideDialoger") as Slider);
                }

                dialog.Window.Width = dialog.StartupWidth * slider.Value;
                dialog.Window.Height = dialog.StartupHeight * slider.Value;
                dialog.Window.UpdateLayout();
            }

            /// <summary>
            /// Rescales every registered dialog, for use when the slider value changes.
            /// </summary>
            public void UpdateZoom()
            {
                for (int i = 0; i < dialogs.Count; i++)
                {
                    DialogZoomObject obj = dialogs[i];
                    UpdateZoom(obj);
                }               
            }

            public static DialogZoomManager Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new DialogZoomManager();
                    }

                    return instance;
                }
            }

            /// <summary>
            /// Width and Height are copied when the object is built, so later manual resizes do not
            /// change the base used for zooming.
            /// </summary>
            public class DialogZoomObject
            {
                public Window Window;
                public double StartupWidth;
                public double StartupHeight;

                public DialogZoomObject(Window window)
                {
                    Window = window;
                    StartupWidth = Window.Width;
                    StartupHeight = Window.Height;
                }
            }
        }


        /// <summary>
        /// Enums för att demonstrera hur registry referenser för dialogfönstrena ser ut
        /// </summary>
        public enum Registry : int
        {
            /// <summary>
            /// These numbers become part of the stored registry value names, so changing one makes
            /// the saved settings for that dialog unreachable.
            /// </summary>
            UTSKRIFTSDIALOG = 0,
            CUSTOMTHEMEDIALOG = 1,
            PREVIEWDLG = 2,
            SKATTEBERAKNING = 3,
            BERAKNINGSHJALP = 4,
            MAIN_WINDOW = 5, 
            CLOUDLOGIN = 6, 
            CLOUDHANDLER = 7, 
            CLOUDRENAMEFILE = 8, 
            CLOUDSAVEFILE = 9
        }
    }
}
