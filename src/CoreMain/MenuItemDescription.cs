namespace CoreMain
{
    /// <summary>
    /// One entry of a form menu on the ribbon (Blanketter): the menu text ("number\tdescription"),
    /// the form key that opens it ("P_1"), the small image and whether the entry is enabled. The
    /// menus get lists of these as their ItemsSource (WinSkattMain.SetMenuItemsSource).
    /// </summary>
    public class MenuItemDescription
    {
        public MenuItemDescription(string text, string name, string image, bool isEnabled)
        {
            Text = text;
            Name = name;
            Image = image;
            IsEnabled = isEnabled;
        }

        public string Text { get; private set; }
        public string Name { get; private set; }
        public string Image { get; private set; }
        public bool IsEnabled { get; private set; }
    }
}
