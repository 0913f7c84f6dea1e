namespace WinSkatt.Guides
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Helpers shared by the guides, as GeneralDialogFunctions is for the dialogs.
    /// </summary>
    public class GeneralGuideFunctions
    {
        /// <summary>
        /// Return in a guide text box moves on to the next control of the page.
        /// </summary>
        public static void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && sender is UIElement element)
            {
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
    }
}
