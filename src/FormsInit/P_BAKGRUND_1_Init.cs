/*
 * Keeps a form model, the active form and page, multiple and field numbers in static fields behind
 * instance properties, so every instance of the class reads and writes the same values; its canvas
 * load and unload handlers do nothing.
 */
namespace FormsInit
{
  using CoreFormModel;
  using System.Windows.Controls;
  using GeneralFormsInit;
  using WinSkattMainClass;
  using CoreEventManager;
  using CoreInfo;
  using System.Windows;
  using CoreCommonTypes;
  using WorksheetInit;
  using Forms;

  /// <summary>
  /// Interaction logic for P_BAKGRUND_1.xaml
  /// </summary>
  public partial class P_BAKGRUND_1_Init : ResourceDictionary
  {
    /// <summary>
    /// Static, so a model set through Model on any instance is what all other instances return.
    /// </summary>
    private static FormModel model;
    private static long pageNo;
    private static long multNo;
    private static long fieldNo;

    private static P_BAKGRUND_1 form;

    // Note: Have not customized this form.
    public void CanvasLoaded(object sender, RoutedEventArgs e)
    {
    }
    // Note: Have not customized this form.
    public void CanvasUnloaded(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Setting ActiveForm on one instance replaces the form that every other instance returns.
    /// </summary>
    public P_BAKGRUND_1 ActiveForm
    {
      get
      {
        return form;
      }

      set
      {
        form = value;
      }
    }
    public FormModel Model
    {
      get
      {
        return model;
      }

      set
      {
        model = value;
      }
    }
    public long PageNo
    {
      get
      {
        return pageNo;
      }

      set
      {
        pageNo = value;
      }
    }
    public long MultNo
    {
      get
      {
        return multNo;
      }

      set
      {
        multNo = value;
      }
    }
    public long FieldNo
    {
      get
      {
        return fieldNo;
      }

      set
      {
        fieldNo = value;
      }
    }
  }
}
