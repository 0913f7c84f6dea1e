/*
 * Declares a DataGrid subclass whose key-down override and private Tab and FocusCell helpers all
 * have empty bodies.
 */
namespace FormsInit
{
  using System.Resources;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Threading;

  public class P_UTD_1_DataGrid : DataGrid
  {
    protected override void OnKeyDown(KeyEventArgs e)
    {
    }
    private void Tab(FocusNavigationDirection direction)
    {
    }
    private void FocusCell(FocusNavigationDirection direction)
    {
    }
    /// <summary>
    /// Default constructor; setup is the base DataGrid's.
    /// </summary>
    public P_UTD_1_DataGrid() : base()
    {
    }
  }
}
