// Stand-in for the ActiproSoftware WPF control libraries (ribbon, wizard, editors, navigation bar, calendar,
// themes): the XAML namespaces the program's .xaml files use, mapped to the stand-in namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/wizard", "ActiproSoftware.Windows.Controls.Wizard")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors")]
