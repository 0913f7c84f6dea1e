using System.Windows;

namespace ObdeLin.Besk.frmb420
{
    /// <summary>
    /// The window WinSkattMainWindow.ShowForm(object, EventArgs) opens for a ribbon button tagged
    /// "Frmb420MainForm". Its layout is not in the tree, so it is a plain, empty window.
    /// </summary>
    public class Frmb420MainForm : Window
    {
    }
}
