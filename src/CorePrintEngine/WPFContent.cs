/*
 * Turns form pages into WPF print output. Each page's layout is loaded as a ControlTemplate
 * resource from the main window, filled with the page's field values, recoloured for the chosen
 * ColorFormat and wrapped as a FixedPage inside a FixedDocument. CreateDocumentWithPages is the
 * entry point: it stores the window in a static field, selects the pages, and calls
 * CreatePageContent, CreateFixedPage and CreateVisual for each page. CreateVisual walks the
 * element tree recursively through CreateVisual_CreateElement and, when asked, adds debug labels
 * through GetAllDebugInfoControls and HandleDebugInfoObject. State lives in static fields: the
 * window, an optional instance whose SetupForPrint hook runs on each template that CreateVisual
 * loads, and two hide flags that are set during the walk and consumed at its end. The window must
 * therefore be set before any page is built.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using CoreFormModel;
using CoreInfo;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls.Calendar;
using System.Windows.Markup;
using System.IO;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using System.Windows.Documents;
using CoreSharedConstants;
using Page = CoreFormModel.Page;

namespace CorePrintEngine
{
   /// <summary>
   /// A public constructor and a virtual SetupForPrint let a subclass be stored in the static
   /// instance field; all of the printing work itself is done by static methods.
   /// </summary>
   public class WPFContent
   {
      public WPFContent()
      {
      }

      /// <summary>
      /// Does nothing here. CreateVisual calls it on the static instance, when one is set, with the
      /// freshly loaded template canvas, before that canvas's children are moved to the returned
      /// canvas, so an override can change the layout first.
      /// </summary>
      public virtual void SetupForPrint(Canvas canvas, Page page)
      {
      }

      /// <summary>
      /// Optional hook object; when it is null, CreateVisual skips the SetupForPrint step.
      /// </summary>
      protected static WPFContent instance = null;
      private static string contentDir;
      public static void SetContentDir(string ContentDir)
      {
         contentDir = ContentDir;
      }

      /// <summary>
      /// Window whose resources hold one ControlTemplate per worksheet page. Each
      /// CreateDocumentWithPages overload assigns it, and CreateVisual and CreateFixedPage read it,
      /// so calling them while it is still null throws.
      /// </summary>
      static private Window mainWindow;

      /// <summary>
      /// Print colour mode read by GetAdjustedColor and by a few element branches. Grayscale
      /// averages solid colours, OnlyBlackOrWhite maps each brush to opaque black or white
      /// depending on the element type, and Color leaves brushes as they are.
      /// </summary>
      public enum ColorFormat
      {
         Grayscale,
         OnlyBlackOrWhite,
         Color,
      }

      /// <summary>
      /// Metadata that CreateFixedPage attaches to every FixedPage through its Tag, so code that
      /// receives the page can read the form number, the page number and the IsA3 and IsFortryckt
      /// flags.
      /// </summary>
      public class PrintPageInfo
      {
         private long formNo;
         private bool isA3;
         private bool isFortryckt;
         private long pageNo;

         public PrintPageInfo()
         {
         }

         public bool IsA3
         {
            get { return isA3; }
            set { isA3 = value; }
         }

         public bool IsFortryckt
         {
            get { return isFortryckt; }
            set { isFortryckt = value; }
         }

         public long PageNo
         {
            get { return pageNo; }
            set { pageNo = value; }
         }

         public long FormNo
         {
            get { return formNo; }
            set { formNo = value; }
         }
      }

      /// <summary>
      /// Holds an image file name and, after ValidateImage, the image size scaled down to at most
      /// MaxSizeY in height. IsValid reports the outcome of the last validation and is false until
      /// ValidateImage succeeds.
      /// </summary>
      public class ImageObject
      {
         private bool isValid = false;

         public string FileName = "";
         public double MaxSizeY = 600;
         public bool IgnoreHeightOnCalculations = false;
         public double Width = 0;
         public double Height = 0;

         public ImageObject()
         {


         }

         // validate that the image exists and read the image
         public void ValidateImage()
         {
           // The file name must be non-empty and the file must exist, and ImageSourceConverter
           // must turn the path into an ImageSource. Any failure clears isValid and returns early,
           // leaving Width and Height at their previous values.
           ImageSource tmpImage = null ;
           

           if (FileName.Length != 0 && System.IO.File.Exists(FileName))
           {
               tmpImage = new ImageSourceConverter().ConvertFromString(FileName) as ImageSource;
             
               if ( tmpImage != null )
               {
                  isValid = true;
               }
               else
               {
                  isValid = false;
                  return;
               }
            }
            else
            {
              isValid = false;
              return;
            }

            // Only images taller than MaxSizeY are shrunk, and both sides use the same factor so
            // the aspect ratio is kept. For example, 800 x 1200 with MaxSizeY 600 gives a factor
            // of 0.5 and a result of 400 x 600; smaller images keep their size.
            Width = tmpImage.Width;
            Height = tmpImage.Height;
           if (Height > MaxSizeY)
           {
              double test = MaxSizeY  / Height;
              
              Width = Width * test;
              Height = Height * test;
           }             
         }

         public bool IsValid()
         {
            return isValid;
         }
      }

      /// <summary>
      /// Builds the printable canvas for one page. The resource key is the worksheet name of
      /// formNo, an underscore and pageNo, so a missing template makes FindResource throw. The
      /// template is loaded, offered to the SetupForPrint hook, and its children are moved to a new
      /// canvas of the same size; CreateVisual_CreateElement then fills and recolours every
      /// element. Debug labels and the hiding of the Kontobenamning pair come only after the walk,
      /// because the walk is what sets the hide flags.
      /// </summary>
      public static System.Windows.Controls.Canvas CreateVisual(long formNo, Page page, long pageNo, ColorFormat colorFormat, bool isDebugInfoRequired = false, bool isFetstil = false, bool isKursiv = false, int textSize = 0, Visibility tmpVisibility = Visibility.Visible, bool tmpInnehallsforteckningGreyLine = false)
      {
         string key = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + pageNo;
         ControlTemplate control = (ControlTemplate)mainWindow.FindResource(key);


         long fieldNo = page.GetFirstFieldNo();
         Field field = page.GetField(fieldNo);
         
         // LoadContent creates a new element tree on each call, so this canvas can be emptied
         // below without touching the resource itself.
         Canvas canvas = (Canvas)control.LoadContent();


         if (instance != null)
            instance.SetupForPrint(canvas, page);


         Canvas retVal = new Canvas();

         // A WPF element can have only one parent, so each child is removed from the template
         // canvas before it is added to retVal. Always taking index 0 moves all children in their
         // original order and leaves the template canvas empty.
         while (canvas.Children.Count != 0)
         {
            UIElement child = canvas.Children[0];
            canvas.Children.RemoveAt(0);
            retVal.Children.Add(child);
         }

         retVal.Width = canvas.Width;
         retVal.Height = canvas.Height;

         // The tag uses page.PageNo, the stored page number, not the pageNo argument that built
         // the resource key.
         retVal.Tag = "Worksheet-" + formNo.ToString() + "-" + page.PageNo.ToString();

         retVal.UpdateLayout();

         CreateVisual_CreateElement(formNo, page, pageNo, retVal, colorFormat, isFetstil, isKursiv, textSize, tmpVisibility, tmpInnehallsforteckningGreyLine);

         // The field controls are collected first and labelled afterwards, so labels added to
         // retVal by HandleDebugInfoObject are never visited themselves; the list index becomes
         // part of some label names.
         if (isDebugInfoRequired)
         {
            List<object> objectsList = new List<object>();
            GetAllDebugInfoControls(retVal, ref objectsList);

            for (int cntDebugObject = 0; cntDebugObject < objectsList.Count; cntDebugObject++)
               HandleDebugInfoObject(retVal, objectsList[cntDebugObject], cntDebugObject);

            objectsList.Clear();
         }

         //
         // if this is set the account name must be hidden by making its textbox invisible as well as the line drawn under it
         //
         if (hideKontobenamning && hideLinjeKontobenamning)
         {
            // Both flags are set only by the Z2 branch of CreateVisual_CreateElement, when its
            // text is longer than four characters. They are static, so they are reset here to keep
            // them from hiding these elements on the next page built.
            System.Windows.Controls.TextBlock tmpTextBlock = canvas.FindName("Kontobenamning") as System.Windows.Controls.TextBlock;
            tmpTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            System.Windows.Shapes.Path tmpPath = canvas.FindName("LinjeKontobenamning") as System.Windows.Shapes.Path;
            tmpPath.Visibility = System.Windows.Visibility.Collapsed;

            hideKontobenamning = false;
            hideLinjeKontobenamning = false;
         }

         return retVal;
      }

      /// <summary>
      /// Shared across calls; set together during the element walk and cleared by CreateVisual once
      /// it has acted on them.
      /// </summary>
      private static bool hideKontobenamning = false;
      private static bool hideLinjeKontobenamning = false;

      /// <summary>
      /// Returns a brush for one element in the given print mode. type is the element itself, and
      /// its exact runtime type picks the rule, so subclasses of the listed types fall through to
      /// the later branches. A null brush is returned unchanged in every mode, and every brush
      /// created here is fully opaque.
      /// </summary>
      public static Brush GetAdjustedColor(Brush brush, ColorFormat colorFormat, object type)
      {
         // transform colors according print settings
         if (brush == null)
         {
            return brush;
         }
         else if (colorFormat == ColorFormat.OnlyBlackOrWhite)
         {
            // all foreground text should be black
            // all background e.g. rectangle should be white other should be black
            if (type.GetType() == typeof(Rectangle))
            {
               return new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            }
            else if (type.GetType() == typeof(System.Windows.Documents.Glyphs))
            {
               return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            else if (type.GetType() == typeof(System.Windows.Shapes.Path))
            {
                // Paths are judged by their own Fill rather than the brush argument. The fill's
                // string form, the #AARRGGBB text a SolidColorBrush produces, is looked up in the
                // list below: a match prints black, and any other fill, including a non-solid one,
                // prints white.
                System.Windows.Shapes.Path path = (System.Windows.Shapes.Path)type;

                List<string> colorPalette = new List<string>();
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 35, 31, 32)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 153, 155, 158)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 1, 2, 2)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 70, 67, 65)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 151, 153, 156)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 153, 155, 158)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 164, 166, 165)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 50, 46, 46)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 92, 89, 84)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 40, 36, 37)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 94, 94, 94)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 190, 192, 185)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 203, 204, 194)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 152, 153, 156)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 182, 183, 179)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 177, 179, 175)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 159, 161, 163)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 151, 154, 156)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 164, 166, 166)).ToString());
                colorPalette.Add(new SolidColorBrush(Color.FromArgb(255, 152, 154, 157)).ToString());

               if (colorPalette.Contains(path.Fill.ToString()))
               {
                  colorPalette.Clear();
                  return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
               }
               else
               {
                  colorPalette.Clear();
                  return new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
               }
            }
            else if (type.GetType() == typeof(TextBox) || type.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional) || type.GetType() == typeof(TextBlock))
            {
               // Text boxes, text blocks and barcodes always print black in this mode.
               return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            else if (brush is SolidColorBrush)
            {
               // Any other solid brush is tested on its RGB channels only, ignoring alpha. Pure
               // black stays black, and anything else, even a near-black such as RGB 1,1,1,
               // becomes white. Non-solid brushes fall through to the final branch and become
               // black.
               SolidColorBrush tmpColor = brush as SolidColorBrush;
               bool isBlack = true;
               if (tmpColor.Color.R != 0) isBlack = false;
               if (tmpColor.Color.G != 0) isBlack = false;
               if (tmpColor.Color.B != 0) isBlack = false;

               if (isBlack == true)
               {
                  return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
               }
               else
               {
                  return new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
               }
            }
            else
            {
               return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
         }
         else if (colorFormat == ColorFormat.Grayscale)
         {
            if (brush is SolidColorBrush)
            {
               SolidColorBrush tmpColor = brush as SolidColorBrush;
               // Averages the three channels and truncates the result. For example, R 255, G 0, B
               // 0 gives 255 / 3 = 85, so pure red prints as RGB 85,85,85; the original alpha is
               // dropped. Gradient and other non-solid brushes print black.
               byte gray = (byte)((0.0 + tmpColor.Color.R + tmpColor.Color.G + tmpColor.Color.B) / 3.0);

               return new SolidColorBrush(Color.FromArgb(255, gray, gray, gray));
            }
            else
            {
               return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
         }
         else
         {
            // keep the colors as they are
            return brush;
         }
      }

      /// <summary>
      /// Recursive worker that fills and restyles one element of a page. It dispatches on the exact
      /// runtime type of obj: container types recurse into their children, and an Expander recurses
      /// only into a Grid content. Leaf controls get their field value from page, lose focus and
      /// hit testing, and are recoloured, resized or hidden. Field-bound controls take their field
      /// number from their Name, so a name without enough underscore-separated parts, or with a
      /// non-numeric part, makes the parse throw. Types not listed are left untouched.
      /// </summary>
      public static void CreateVisual_CreateElement(long formNo, Page page, long pageNo, object obj, ColorFormat colorFormat, bool isFetStil, bool isKursiv, int fontSizeModifier, Visibility tmpVisibility, bool tmpInnehallsforteckningGreyLine)
      {
         // transform colors according print settings
         // all foreground text should be black
         // all background e.g. rectangle should be white other should be black

         if (obj.GetType() == typeof(Expander))
         {
            Expander expander = obj as Expander;

            // An Expander tagged ES is collapsed and its content is not visited. Any other
            // Expander reads its field number from the last underscore-separated part of its Name
            // and is expanded only when that field's value equals 1.
            if (expander != null && expander.Tag != null && expander.Tag.ToString() == "ES")
            {
               expander.Visibility = Visibility.Collapsed;
            }
            else
            {
               string[] name = expander.Name.Split('_');

               Field field = page.GetField(Int64.Parse(name[name.Length - 1]));

               if (field.GetCurrent().Value == 1)
               {
                  expander.IsExpanded = true;
               }
               else
               {
                  expander.IsExpanded = false;
               }

               expander.Focusable = false;
               expander.IsHitTestVisible = false;

               if (expander.Content.GetType() == typeof(Grid))
                  CreateVisual_CreateElement(formNo, page, pageNo, expander.Content, colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
            }
         }
         else if (obj.GetType() == typeof(TabControl))
         {
            TabControl tabControl = obj as TabControl;

            for (int i = 0; i < tabControl.Items.Count; i++)
               CreateVisual_CreateElement(formNo, page, pageNo, tabControl.Items[i], colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
         }
         else if (obj.GetType() == typeof(TabItem))
         {
            TabItem tab = obj as TabItem;

            if (tab.Content != null)
               CreateVisual_CreateElement(formNo, page, pageNo, tab.Content, colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
         }
         else if (obj.GetType() == typeof(Canvas))
         {
            Canvas canvas = obj as Canvas;

            for (int i = 0; i < canvas.Children.Count; i++)
               CreateVisual_CreateElement(formNo, page, pageNo, canvas.Children[i], colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
         }
         else if (obj.GetType() == typeof(Grid))
         {
            Grid grid = obj as Grid;

            for (int i = 0; i < grid.Children.Count; i++)
               CreateVisual_CreateElement(formNo, page, pageNo, grid.Children[i], colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
         }
         else if (obj.GetType() == typeof(StackPanel))
         {
            StackPanel stackPanel = obj as StackPanel;

            for (int i = 0; i < stackPanel.Children.Count; i++)
               CreateVisual_CreateElement(formNo, page, pageNo, stackPanel.Children[i], colorFormat, isFetStil, isKursiv, fontSizeModifier, tmpVisibility, tmpInnehallsforteckningGreyLine);
         }
         else if (obj.GetType() == typeof(TextBox))
         {
            TextBox textBox = obj as TextBox;

            // get Tag from textbox and transform it depending on tag type S,N,L,F,D,DD,XF,X
            string fieldType = textBox.Tag.ToString();

            // set field data
            string[] name = textBox.Name.Split('_');
            // The foreground is adjusted for the colour mode before the element properties are
            // applied, so a ForegroundColor set there replaces the adjusted colour and is printed
            // as stored.
            textBox.Foreground = GetAdjustedColor(textBox.Foreground, colorFormat, obj);

            textBox.Focusable = false;
            textBox.IsHitTestVisible = false;

            // The fourth underscore-separated part of the Name, index 3, is the field number; for
            // instance, a name whose parts are a, b, c and 42 reads field 42.
            Field field = page.GetField(Int64.Parse(name[3]));
            ElementProperties props = null;

            // Element properties override the template only where set: -1 for numbers, "" for
            // strings, NULL for enums and a zero Thickness mean "keep the template value".
            if (field.ElementInfo != null)
            {

            props = field.ElementInfo;

            if (props.Height != -1)
               textBox.Height = props.Height;

            if (props.TextAlignment != BL_TextAlignment.NULL)
            {
               if (props.TextAlignment == BL_TextAlignment.LEFT)
                  textBox.TextAlignment = TextAlignment.Left;
               else if (props.TextAlignment == BL_TextAlignment.RIGHT)
                  textBox.TextAlignment = TextAlignment.Right;
               else if (props.TextAlignment == BL_TextAlignment.CENTER)
                  textBox.TextAlignment = TextAlignment.Center;
               else if (props.TextAlignment == BL_TextAlignment.JUSTIFY)
                  textBox.TextAlignment = TextAlignment.Justify;
            }

            if (props.VerticalContentAlignment != BL_VerticalAlignment.NULL)
            {
               if (props.VerticalContentAlignment == BL_VerticalAlignment.TOP)
                  textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
               else if (props.VerticalContentAlignment == BL_VerticalAlignment.CENTER)
                  textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
               else if (props.VerticalContentAlignment == BL_VerticalAlignment.BOTTOM)
                  textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
               else if (props.VerticalContentAlignment == BL_VerticalAlignment.STRETCH)
                  textBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            }

            if (props.ForegroundColor != "")
               textBox.Foreground = ElementProperties.TextToColor(props.ForegroundColor);

            if (props.FontName != "")
               textBox.FontFamily = new FontFamily(props.FontName);

            if (props.FontStyle != BL_FontStyle.NULL)
            {
               if (props.FontStyle == BL_FontStyle.ITALIC)
                  textBox.FontStyle = FontStyles.Italic;
               else
                  textBox.FontStyle = FontStyles.Normal;
            }

            if (props.FontWeight != -1)
               textBox.FontWeight = FontWeight.FromOpenTypeWeight(props.FontWeight);

            if (props.TextDecoration != null)
               textBox.TextDecorations = props.TextDecoration;

            if (props.TextWrapping != BL_TextWrapping.NULL)
            {
               if (props.TextWrapping == BL_TextWrapping.NOWRAP)
                  textBox.TextWrapping = TextWrapping.NoWrap;
               if (props.TextWrapping == BL_TextWrapping.WRAP)
                  textBox.TextWrapping = TextWrapping.Wrap;
               if (props.TextWrapping == BL_TextWrapping.WRAPWITHOVERFLOW)
                  textBox.TextWrapping = TextWrapping.WrapWithOverflow;
            }

            if (props.BackgroundColor != "")
               textBox.Background = ElementProperties.TextToColor(props.BackgroundColor);

            if (props.Width != -1)
               textBox.Width = props.Width;

            if (props.FontSize != -1)
               textBox.FontSize = props.FontSize;

            // Padding is replaced only when at least one side is non-zero, so an all-zero padding
            // in the element properties cannot override the template.
            if (props.Padding != new Thickness(0, 0, 0, 0))
               textBox.Padding = props.Padding;

            // Left is nullable, and only a set value moves the box; this branch applies no Top
            // value.
            if (props.Left != null)
               Canvas.SetLeft(textBox, (double)props.Left);
            }

            // Any tag containing the letter S is collapsed. That covers XS and CXS and also
            // composite tags such as Z1_S1, whose text is still formatted below even though the
            // box will not show.
            if (fieldType.Contains("S"))
            {
               textBox.Visibility = Visibility.Collapsed;
            }

            if (fieldType == "L" || fieldType == "LF" || fieldType == "D" || fieldType == "DD" || fieldType == "F" || fieldType == "FD")
            {
               // remove background and borderline color for some content professional look
               if ((props == null) || (props != null && props.BackgroundColor == ""))
                  textBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));

               // Unlike the background above, which keeps an explicit BackgroundColor from the
               // element properties, the border is always made transparent.
               textBox.BorderBrush = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));

               // Left aligned Inputs should be formatted with thousand-separator (“ ”) if numeric
               // Negative numbers should be displayed with minus sign (“-“)

               // number of letters are multiplied with this value as a means of testing
               // if the text will fit into the form.
               double avgLetterLength = 7.0 + (fontSizeModifier * 1.75);

               // Growing the height by the same amount the top moves up keeps the bottom edge in
               // place. With modifier 2, a box at top 100 with height 20 becomes top 98 with
               // height 22, still ending at 120.
               textBox.FontSize = textBox.FontSize + fontSizeModifier;
               textBox.Height = textBox.Height + fontSizeModifier;

               if (fontSizeModifier != 0)
                  Canvas.SetTop(textBox, Canvas.GetTop(textBox) - fontSizeModifier);

               if (isFetStil == true)
               {
                  textBox.FontWeight = FontWeights.Bold;
                  avgLetterLength += 1.0;
               }

               if (isKursiv == true)
               {
                  textBox.FontStyle = FontStyles.Italic;
                  avgLetterLength += 1.0;
               }

               // widen the field if the unformatted value does not fit with the changed font size
               double valueLength = field.GetCurrent().Value.ToString().Length * avgLetterLength;
               double fieldWidth = textBox.Width;
               // Widening happens only when the font size was changed. For example, modifier 2
               // plus bold gives 7 + 3.5 + 1 = 11.5 per character, so the value 1234567 needs 7 x
               // 11.5 = 80.5. A box 60 wide then becomes 80.5 and moves left by 20.5 - 6 = 14.5,
               // so its right edge ends 6 units further right.
               if (fieldWidth < valueLength && fontSizeModifier != 0)
               {
                  textBox.Width = valueLength;

                  double diffX = valueLength - fieldWidth;
                  Canvas.SetLeft(textBox, Canvas.GetLeft(textBox) - (diffX - 6));
               }

               if (fieldType == "L" || fieldType == "LF")
               {
                  // Left aligned and thousand separator
                  // this is the default init one, could be changed after.
                  textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(field.GetCurrent().Value.ToString(), 0));
               }
               else if (fieldType == "DD")
               {
                  // DecimalDot field Format , 0.5000 = 0.50 negative numbers should have minus sign
                  textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(string.Format("{0:0.00}", field.GetCurrent().Value));
               }
               else if (fieldType == "D")
               {
                  // Decimal field format xxxxxxxx.al 00000000.50 negativa tal ska med minus
                  var decimalPart = (field.GetCurrent().Value.HasValue == false) ? null : field.GetCurrent().Value - (int)field.GetCurrent().Value.Value;
                  // Subtracting the truncated int leaves the fraction: 12.5 - 12 = 0.5, and -2.5 -
                  // (-2) = -0.5. Any non-whole value, positive or negative, therefore gets two
                  // decimals, and whole values get none.
                  textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : (decimalPart == 0) ? CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(field.GetCurrent().Value.ToString(), 0)) : CoreCommonTypes.FormatString.ThousandSeparator(string.Format("{0:0.00}", field.GetCurrent().Value));
               }
               else if (fieldType == "F")
               {
                  // Finance field 1 = 1.00 0.666666666 = 0.6667 33.33 = 33.33 
                  var decimalPart = (field.GetCurrent().Value.HasValue == false) ? null : field.GetCurrent().Value - (int)field.GetCurrent().Value.Value;
                  if (field.GetCurrent().Value.HasValue == false || decimalPart == 0)
                  {
                     textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(field.GetCurrent().Value.ToString(), 0));
                  }
                  else
                  {
                     // For F values with a fraction, NoOfDecimals is called with 4 and the
                     // fraction. A result of 1 pads the value to two decimals; any other result
                     // prints the value's own ToString with thousand separators.
                     int noOfDecimals = CoreCommonTypes.FormatString.NoOfDecimals(4, decimalPart.Value);
                     if (noOfDecimals == 1)
                     {
                        textBox.Text = CoreCommonTypes.FormatString.ThousandSeparator(string.Format("{0:0.00}", field.GetCurrent().Value));
                     }
                     else
                     {
                        textBox.Text = CoreCommonTypes.FormatString.ThousandSeparator(field.GetCurrent().Value.ToString());
                     }
                  }
               }
               else if (fieldType == "FD")
               {
                  // DecimalDot field 0.66666666 = 0.6667
                  textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(string.Format("{0:0.0000}", field.GetCurrent().Value));
               }
               else
               {
                  // do not format at all
                  textBox.Text = (field.GetCurrent().Value.HasValue == false) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(field.GetCurrent().Value.ToString());
               }

               // do some alignment handling as stuff is being written
               double writtenText = (textBox.Text.Length * 6.0);
               double fw = textBox.Width;
               // Final check on the formatted text at 6 units per character, run whatever the font
               // modifier. Nine characters need 54, so a box 40 wide becomes 54 and shifts left by
               // 14 - 10 = 4, leaving its right edge 10 units further right.
               if (fw < writtenText)
               {
                  textBox.Width = writtenText;

                  double calcX = writtenText - fw;
                  Canvas.SetLeft(textBox, Canvas.GetLeft(textBox) - (calcX - 10));
               }
            }
            else if (fieldType == "X" || fieldType == "ORG" || fieldType == "CX" || fieldType == "CXF" || fieldType == "XF" || fieldType == "P" || fieldType == "A" || fieldType == "AF" || fieldType == "Z1" || fieldType == "Z1_S1" || fieldType == "Z2")
            {
               // Extendable field
               // Insert text and formatting according to format specifications
               if (fieldType == "CX" || fieldType == "CXF")
               {
                  // CX and CXF become a fixed 16 x 16 box with font size 16, nudged 3.5 up and 2
                  // left. They ignore the font modifier and the bold and italic options.
                  textBox.FontSize = 16;
                  textBox.Width = 16;
                  textBox.Height = 16;
                  Canvas.SetTop(textBox, Canvas.GetTop(textBox) - 3.5);
                  Canvas.SetLeft(textBox, Canvas.GetLeft(textBox) - 2.0);
               }
               else
               {
                  // number of letters are multiplied with this value as a means of testing
                  // if the text will fit into the form.
                  double letterSize = 7.0 + (fontSizeModifier * 1.75);
                  textBox.FontSize = textBox.FontSize + fontSizeModifier;
                  textBox.Height = textBox.Height + fontSizeModifier;

                  if (fontSizeModifier != 0)
                     Canvas.SetTop(textBox, Canvas.GetTop(textBox) - fontSizeModifier);

                  if (isFetStil == true)
                  {
                     textBox.FontWeight = FontWeights.Bold;
                     letterSize += 1.0;
                  }

                  if (isKursiv == true)
                  {
                     textBox.FontStyle = FontStyles.Italic;
                     letterSize += 1.0;
                  }


                  double totalTextLength = field.GetCurrent().Text.Length * letterSize;

                  // Unlike numeric fields, text fields widen only when wrapping is off and the
                  // font size changed, and they grow to the right because Left is not moved. The
                  // estimate uses the raw field text.
                  if (textBox.Width < totalTextLength && fontSizeModifier != 0 && textBox.TextWrapping == System.Windows.TextWrapping.NoWrap)
                  {
                     textBox.Width = totalTextLength;
                  }
               }

               // Editable boxes get a transparent background and border plus one extra unit of
               // height; read-only boxes keep their template look.
               if (textBox.IsReadOnly == false)
               {
                  // remove background and borderline color for some content professional look
                  textBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                  textBox.BorderBrush = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                  textBox.Height = textBox.Height + 1;
               }

               if (fieldType == "A" || fieldType == "AF")
               {
                  // A and AF texts go through DateWithHyphen. Every other type prints the field
                  // text, except that exactly --- or any text containing ---> is printed as empty.
                  textBox.Text = CoreCommonTypes.Date.DateWithHyphen(field.GetCurrent().Text.ToString());
               }
               else
               {
                  string txt = field.GetCurrent().Text;
                  if (txt == "---" || txt.Contains("--->"))
                     txt = string.Empty;

                  textBox.Text = txt;
               }

               // A Z2 text longer than four characters widens the box to a fixed width and raises
               // both static hide flags. CreateVisual acts on those flags after the whole page has
               // been walked.
               if (fieldType == "Z2" && textBox.Text.Length > 4)
               {
                  textBox.Width = 326.096;
                  hideKontobenamning = true;
                  hideLinjeKontobenamning = true;
               }
            }
            else if ((fieldType == "XS" || fieldType == "CXS") && textBox.IsReadOnly == false)
            {
               // remove background and borderline color for some content professional look
               textBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
               // No text is written to XS or CXS boxes here; only their look changes, and only
               // when they are editable.
               textBox.BorderBrush = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            }
         }
         else if (obj.GetType() == typeof(TextBlock))
         {
            TextBlock textBlock = obj as TextBlock;
            // Unlike TextBox, a TextBlock without a Tag is accepted and treated as an empty field
            // type. Its foreground is recoloured before any of the early returns below, so even
            // blocks that end up hidden are adjusted.
            textBlock.Foreground = GetAdjustedColor(textBlock.Foreground, colorFormat, obj);
            string fieldType = "";
            if(textBlock.Tag != null)
               fieldType = textBlock.Tag.ToString();

            string textValue = textBlock.Text;
            if (textBlock.Name == "Copyright")
            {
               // make it possible to display version information
               textBlock.Visibility = Visibility.Visible;
               return;
            }
            else if (textBlock.Name.StartsWith("ScreenOnly"))
            {
               // texts only meant for the screen are not printed
               textBlock.Visibility = Visibility.Hidden;
               return;
            }
            else if (textBlock.Tag != null && textBlock.Tag.ToString() == "ScreenOnly")
            {
               // texts only meant for the screen are not printed
               textBlock.Visibility = Visibility.Hidden;
               return;
            }
            else if (fieldType == "XHS" || fieldType == "{")
            {
               // remove "text" from finishpage that is not supposed to be printed, designer hole
               textBlock.Visibility = Visibility.Hidden;
               return;
            }
            else if (fieldType == "¤")
            {
               // fill in program name, organisation number or worksheet name
               switch (Int32.Parse(textBlock.Text))
               {
                  case 1:
                     textBlock.Text = ApplicationInfo.PROGRAM_NAME;
                     textBlock.Visibility = Visibility.Visible;
                     break;

                  case 2:
                     textBlock.Text = ApplicationInfo.ORGNR;
                     textBlock.Visibility = Visibility.Visible;
                     break;

                  case 4:
                     // Drops the first two characters of the worksheet name and appends a hyphen
                     // and the page number; with a six-character name and pageNo 3, the result is
                     // the name's last four characters followed by -3.
                     textBlock.Text = ApplicationInfo.FormInfo.GetWorksheetName(formNo).Substring(2) + "-" + pageNo.ToString();
                     textBlock.Visibility = Visibility.Visible;
                     break;

                  default:
                     break;
               }
            }
         }
         else if (obj.GetType() == typeof(CheckBox))
         {
            CheckBox checkbox = obj as CheckBox;
            string fieldType = checkbox.Tag.ToString();

            // set field data
            string[] name = checkbox.Name.Split('_');
            Field field = page.GetField(Int64.Parse(name[3]));

            // The box is checked only when the field value equals exactly 1. ApplyTemplate builds
            // the control's template now rather than at a later layout pass, and boxes tagged CS
            // are hidden.
            if (field.GetCurrent().Value == 1)
            {
               checkbox.IsChecked = true;
            }
            else
            {
               checkbox.IsChecked = false;
            }

            checkbox.Focusable = false;
            checkbox.IsHitTestVisible = false;
            checkbox.ApplyTemplate();

            if (fieldType == "CS")
            {
               checkbox.Visibility = Visibility.Hidden;
            }
         }
         else if (obj.GetType() == typeof(RadioButton))
         {
            RadioButton radioButton = obj as RadioButton;
            string fieldType = radioButton.Tag.ToString();

            // set field data
            string[] name = radioButton.Name.Split('_');
            Field field = page.GetField(Int64.Parse(name[3]));

            // Radio buttons use the field text instead of the value and are selected only when
            // that text is exactly X; those tagged RBS are hidden.
            if (field.GetCurrent().Text == "X")
            {
               radioButton.IsChecked = true;
            }
            else
            {
               radioButton.IsChecked = false;
            }

            radioButton.Focusable = false;
            radioButton.IsHitTestVisible = false;

            if (fieldType == "RBS")
            {
               radioButton.Visibility = Visibility.Hidden;
            }
         }
         else if (obj.GetType() == typeof(System.Windows.Controls.Button))
         {
            // Buttons of the WPF type and of the Actipro ribbon Button and PopupButton types are
            // hidden. Only exact types match, so other button classes are left as they are.
            System.Windows.Controls.Button aButton = obj as System.Windows.Controls.Button;
            aButton.Visibility = Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
         {
            ActiproSoftware.Windows.Controls.Ribbon.Controls.Button aButton = obj as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
            aButton.Visibility = Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton))
         {
            ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton aButton = obj as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
            aButton.Visibility = Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(RichTextBox))
         {
            RichTextBox textBox = obj as RichTextBox;
            // The border brush has zero alpha, so it does not show in print whatever its RGB
            // values.
            textBox.BorderBrush = new SolidColorBrush(Color.FromArgb(0, 25, 255, 255));
            string fieldType = textBox.Tag.ToString();

            // set field data
            string[] name = textBox.Name.Split('_');
            Field field = page.GetField(Int64.Parse(name[3]));

            textBox.Focusable = false;
            textBox.IsHitTestVisible = false;

            string s = "";
            s += "\n";

            // Text containing a newline is split into one paragraph per line, so a, newline, b
            // becomes two paragraphs; otherwise the whole text becomes one paragraph. Either way,
            // the old document content is cleared and each paragraph gets LineHeight 1.
            if (field.GetCurrent().Text.Contains(s))
            {
               textBox.Document.Blocks.Clear();

               foreach (string text in field.GetCurrent().Text.Split('\n'))
               {
                  Paragraph p = new Paragraph(new Run(text));
                  p.LineHeight = 1;
                  textBox.Document.Blocks.Add(p);
               }
            }
            else
            {
               Paragraph p = new Paragraph(new Run(field.GetCurrent().Text));
               p.LineHeight = 1;
               textBox.Document.Blocks.Clear();
               textBox.Document.Blocks.Add(p);
            }

            // The font modifier changes only the font size here; the box's height and position are
            // not adjusted.
            textBox.FontSize = textBox.FontSize + fontSizeModifier;

            if (isFetStil == true)
            {
               textBox.FontWeight = FontWeights.Bold;
            }

            if (isKursiv == true)
            {
               textBox.FontStyle = FontStyles.Italic;
            }
         }
         else if (obj.GetType() == typeof(System.Windows.Shapes.Path))
         {
            System.Windows.Shapes.Path path = obj as System.Windows.Shapes.Path;

            // Grey lines take the caller's visibility. When that is Visible, names containing 3
            // show only if tmpInnehallsforteckningGreyLine is true, and names containing 2 (tested
            // after 3) show only if it is false; names with neither digit stay visible.
            if (path.Name.Contains("Greyline"))
            {
               path.Visibility = tmpVisibility;

               if (tmpVisibility == Visibility.Visible)
               {
                  if (path.Name.Contains("3"))
                  {
                     path.Visibility = System.Windows.Visibility.Collapsed;

                     if (tmpInnehallsforteckningGreyLine == true)
                     {
                        path.Visibility = System.Windows.Visibility.Visible;
                     }
                  }
                  else if (path.Name.Contains("2"))
                  {
                     path.Visibility = System.Windows.Visibility.Visible;

                     if (tmpInnehallsforteckningGreyLine == true)
                     {
                        path.Visibility = System.Windows.Visibility.Collapsed;
                     }
                  }
               }
            }
            else if (path.Name == "path1")
            {
               // This is used to 'copy' the tab colour to the worksheet
               Brush tmpColor = null;

               // find the associated big rectangle to grab the color from
               Rectangle tmpRectangle = null;
               // Looks for a sibling named rectangle1 in the same parent, which must be a Canvas
               // or the cast throws. The rectangle is hidden, and its fill is copied to the path
               // in Color mode or replaced by white otherwise; without such a rectangle the path
               // keeps its fill. If rectangle1 comes earlier among the children, the Rectangle
               // branch has already adjusted its fill by the time it is read here.
               for (int i = 0; i < ((Canvas)path.Parent).Children.Count; i++)
               {
                  if ((((Canvas)path.Parent).Children[i] as FrameworkElement).Name == "rectangle1")
                  {
                     tmpRectangle = ((Canvas)path.Parent).Children[i] as Rectangle;
                     break;
                  }
               }
               if (tmpRectangle != null)
               {
                  tmpColor = tmpRectangle.Fill;
                  tmpRectangle.Visibility = System.Windows.Visibility.Hidden;
               }

               if (tmpColor != null)
               {
                  if (colorFormat == ColorFormat.Color)
                  {
                     path.Fill = tmpColor;
                  }
                  else
                  {
                     path.Fill = Brushes.White;
                  }
               }
            }
            else
            {
               path.Fill = GetAdjustedColor(path.Fill, colorFormat, obj);
            }

            // The ScreenOnly tag check runs after every branch above, so it overrides any
            // visibility the grey-line rule set.
            if (path.Tag != null && path.Tag.ToString() == "ScreenOnly")
            {
               path.Visibility = Visibility.Hidden;
            }
         }
         else if (obj.GetType() == typeof(Rectangle))
         {
            Rectangle rectangle = obj as Rectangle;

            // Rectangles other than rectangle1 change only in OnlyBlackOrWhite mode, where they
            // become white, and keep their colour in Grayscale. rectangle1 goes through
            // GetAdjustedColor in every mode.
            if (rectangle.Name != "rectangle1")
            {
               if (colorFormat == ColorFormat.OnlyBlackOrWhite)
                  rectangle.Fill = Brushes.White;
            }
            else
            {
               rectangle.Fill = GetAdjustedColor(rectangle.Fill, colorFormat, obj);
            }

         }
         else if (obj.GetType() == typeof(System.Windows.Documents.Glyphs))
         {
            System.Windows.Documents.Glyphs glyphs = obj as System.Windows.Documents.Glyphs;
            glyphs.Fill = GetAdjustedColor(glyphs.Fill, colorFormat, obj);
         }
         else if (obj.GetType() == typeof(ComboBox))
         {
            ComboBox comboBox = obj as ComboBox;

            // set field data
            string[] name = comboBox.Name.Split('_');
            Field field = page.GetField(Int64.Parse(name[3]));

            // The combo box shows the stored field text directly; text containing the word tested
            // below is printed as empty.
            comboBox.Text = field.GetCurrent().Text.ToString();
            if (comboBox.Text.Contains("Välj"))
               comboBox.Text = "";

            comboBox.BorderBrush = null;
            comboBox.Background = null;
            comboBox.Focusable = false;
            comboBox.IsHitTestVisible = false;
            comboBox.IsEditable = true;

            double width = 0;
            // Sets the system vertical scroll-bar width to 0 for this combo box only. The old
            // entry is removed first because ResourceDictionary.Add throws when the key already
            // exists.
            comboBox.Resources.Remove(SystemParameters.VerticalScrollBarWidthKey);
            comboBox.Resources.Add(SystemParameters.VerticalScrollBarWidthKey, width);
         }
         else if (obj.GetType() == typeof(System.Windows.Controls.Image))
         {
            System.Windows.Controls.Image image = obj as System.Windows.Controls.Image;

            if (image.Name.Length != 0) // if an Image SHOULD exist on this form
            {
               if (image.Source == null) // if an Image SHOULD exist and does not
               {
                  image.Visibility = Visibility.Collapsed;

                  // set field data
                  string[] name = image.Name.Split('_');
                  // The field text is treated as a file path; only an existing file is loaded, and
                  // otherwise the image stays collapsed. OnLoad caching reads the whole file
                  // during EndInit, so the using block can close the stream while the bitmap stays
                  // usable.
                  Field field = page.GetField(Int64.Parse(name[3]));
                  string fieldText = "";

                  if (field.GetCurrent().Text != null)
                     fieldText = field.GetCurrent().Text.ToString();

                  if (File.Exists(fieldText))
                  {
                     BitmapImage image3 = new BitmapImage();
                     using (FileStream stream = File.OpenRead(fieldText))
                     {
                        image3.BeginInit();
                        image3.CacheOption = BitmapCacheOption.OnLoad;
                        image3.StreamSource = stream;
                        image3.EndInit();
                     }
                     image.Source = image3;
                     // Left and Top are applied only when set, but Width and Height always come
                     // from ElementInfo.
                     if (field.ElementInfo.Left.HasValue)
                        Canvas.SetLeft(image, (double)field.ElementInfo.Left.Value);
                     if (field.ElementInfo.Top.HasValue)
                        Canvas.SetTop(image, (double)field.ElementInfo.Top.Value);
                     image.Width = field.ElementInfo.Width;
                     image.Height = field.ElementInfo.Height;
                     image.Visibility = Visibility.Visible;
                  }
               }
            }
            else
            {
               //
               // no image name, hence no file name. if image source used, change to black
               //
               if (image.Source != null
                     && image.Source.ToString().Contains("PIL")
                     && colorFormat == ColorFormat.OnlyBlackOrWhite)
               {
                  // For example, a source ending in PIL.png becomes PILBLACK.png. Replace changes
                  // every PIL in the path, and sources that already contain BLACK are left alone.
                  string imageFilePath = image.Source.ToString();
                  if (!imageFilePath.Contains("BLACK"))
                  {
                     //change image file path to black
                     imageFilePath = imageFilePath.Replace("PIL", "PILBLACK");

                     //replace picture
                     ImageSource newImageSrc = new ImageSourceConverter().ConvertFromString(imageFilePath) as ImageSource;
                     image.Source = newImageSrc;
                  }
               }
            }
         }
         else if (obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional))
         {
            Neodynamic.WPF.BarcodeProfessional bc = obj as Neodynamic.WPF.BarcodeProfessional;

            // get Tag from Barcode
            string fieldType = bc.Tag.ToString();

            // set field data
            string[] name = bc.Name.Split('_');
            // In OnlyBlackOrWhite mode GetAdjustedColor forces the foreground to black. The field
            // text becomes both the Code and the Text of the barcode.
            bc.Foreground = GetAdjustedColor(bc.Foreground, colorFormat, obj);
            bc.Focusable = false;
            bc.IsHitTestVisible = false;
            Field field = page.GetField(Int64.Parse(name[3]));
            bc.Code = field.GetCurrent().Text;
            bc.Text = field.GetCurrent().Text;
         }
      }

      /// <summary>
      /// Builds one FixedDocument from the requested forms in the given order. Each entry in forms
      /// is compared with == against model.Formlist, and its pages are rendered one by one.
      /// intervalToPrint entries have four ¤-separated parts: form number, mult number, first page
      /// index and end index, where an end of 0 means up to NoOfPages; forms without an entry print
      /// all pages. Progress goes to LoadingDlg unless skipped, and a cancel there returns the
      /// pages built so far.
      /// </summary>
      public static FixedDocument CreateDocumentWithPages(FormModel model, Window applicationWindow, List<Form> forms, ColorFormat colorFormat, bool isDebugInfoRequired = false, Visibility tmpVisibility = Visibility.Visible, bool tmpInnehallsforteckningGreyLine = false, bool skipLoadingDlg = false, bool isFortryckt = false, bool isFetstil = false, bool isKursiv = false, int textSize = 0, string logotyp = "", List<string> intervalToPrint = null)
      {
         mainWindow = applicationWindow;

         FixedDocument fixedDocument = CreateFixedDocument();
         int cntProgress = 0;

         for (int j = 0; j < forms.Count; j++)
         {
            bool foundMatch = false;

            for (int i = 0; i < model.Formlist.Count; i++)
            {
               Form form = (Form)model.Formlist[i];

               if (forms[j] == form)
               {

                  string[] result = null;
                  if (intervalToPrint != null)
                  {
                     // The loop leaves result set only when it breaks on a matching entry; each
                     // non-matching entry resets it to null, so null afterwards means this form
                     // has no interval. For example, 12¤1¤0¤2 selects page indexes 0 and 1 of form
                     // 12 with MultNo 1.
                     for (int ctr = 0; ctr < intervalToPrint.Count; ctr++)
                     {
                        result = intervalToPrint[ctr].Split('¤');
                        if (result[0] == form.FormNo.ToString())
                        {
                           if (result[1] == form.MultNo.ToString())
                           {
                              break;
                           }
                        }
                        result = null;
                     }
                  }

                  // toPageIndex is also passed on as the page count, so an interval changes what
                  // CreateFixedPage sees when it sets IsA3.
                  long toPageIndex = form.NoOfPages;
                  int fromIndex = 0;

                  if (result != null)
                  {
                     // An entry with fewer than four parts, or with non-numeric parts, makes this
                     // parsing throw.
                     fromIndex = Int32.Parse(result[2]);
                     toPageIndex = Int64.Parse(result[3]) != 0 ? Int64.Parse(result[3]) : form.NoOfPages;
                  }

                  // The page loop also stops at the end of PageList, so an end index beyond
                  // PageList.Count simply ends the loop early.
                  for (int cntPrintPage = fromIndex; cntPrintPage < toPageIndex && cntPrintPage < form.PageList.Count; cntPrintPage++)
                  {
                     Page tmpPage = (Page)form.PageList[cntPrintPage];
                     // Converts the stored page number into the one-based number that forms the
                     // template resource key.
                     long pageNo = GetPageNo(form.FormNo, tmpPage.PageNo);
                     var page = CreatePageContent(form.FormNo, tmpPage, pageNo, colorFormat, toPageIndex, isDebugInfoRequired, isFortryckt, isFetstil, isKursiv, textSize, logotyp, tmpVisibility, tmpInnehallsforteckningGreyLine);

                     fixedDocument.Pages.Add(page);
                     foundMatch = true;

                     // LoadingDlg is updated only while it is open, and the counter counts
                     // rendered pages across all forms.
                     if (!skipLoadingDlg && LoadingDlg.IsOpen())
                     {
                        LoadingDlg.SetCurrentElement(++cntProgress);

                        if (LoadingDlg.Cancel == true)
                           return fixedDocument;
                     }
                  }
               }

               // Once a form has yielded at least one page, the model scan stops; a matching form
               // that produced no pages lets the scan continue.
               if (foundMatch == true)
                  break;
            }
         }

         return fixedDocument;
      }

      /// <summary>
      /// For form 3, the stored number 3010 gives 10, then 10 / 5 + 1 = 3, and 3000 gives 0, then 0
      /// + 1 = 1. A stored number below formNo * 1000 gives zero or a negative result; for example,
      /// 2995 gives -5 + 1 = -4.
      /// </summary>
      public static long GetPageNo(long aFormNo, long aPageNo)
      {
         // page numbers are stored as formNo * 1000 + index * 5,
         // convert them to a continuing one-based page number
         long formNoTimes5 = aFormNo * 1000;
         long tmpPageNo = aPageNo - formNoTimes5;

         if (tmpPageNo > 0)
            tmpPageNo = (tmpPageNo / 5) + 1;
         else
            tmpPageNo += 1;

         return tmpPageNo;
      }

      /// <summary>
      /// Selects pages by Page object. For each requested page in order, it scans every form whose
      /// MultNo equals multNo, or all forms when multNo is 0, comparing PageNo with the stored
      /// numbers formNo * 1000 + index * 5. A match is rendered with index + 1 as the page number
      /// and the form's NoOfPages as the page count. tmpInnehallsforteckningGreyLine is not passed
      /// and stays false. The scan does not stop at the first match, so each matching form
      /// contributes a page.
      /// </summary>
      public static FixedDocument CreateDocumentWithPages(FormModel model, Window applicationWindow, List<Page> pages, long multNo, ColorFormat colorFormat, bool isDebugInfoRequired = false, bool skipLoadingDlg = false, bool isFortryckt = false, bool isFetstil = false, bool isKursiv = false, int textSize = 0, string logotyp = "", Visibility tmpVisibility = Visibility.Visible)
      {
         mainWindow = applicationWindow;

         FixedDocument fixedDocument = CreateFixedDocument();
         int cntProgress = 0;

         for (int j = 0; j < pages.Count; j++)
         {
            for (int i = 0; i < model.Formlist.Count; i++)
            {
               Page page;
               Form form = (Form)model.Formlist[i];

               if (multNo == 0 || form.MultNo == multNo)
               {
                  long noOfPages = form.NoOfPages;
                  for (int kk = 0; kk < noOfPages; kk++)
                  {
                     // GetPage uses the stored numbering; for example, index 2 of form 7 is 7000 +
                     // 10 = 7010.
                     page = form.GetPage(form.FormNo * 1000 + (kk * 5));

                     if (pages[j].PageNo == page.PageNo)
                     {
                        var tmpPage = CreatePageContent(form.FormNo, page, kk + 1, colorFormat, noOfPages, isDebugInfoRequired, isFortryckt, isFetstil, isKursiv, textSize, logotyp, tmpVisibility);

                        fixedDocument.Pages.Add(tmpPage);


                        if (!skipLoadingDlg && LoadingDlg.IsOpen())
                        {
                           LoadingDlg.SetCurrentElement(++cntProgress);

                           if (LoadingDlg.Cancel == true)
                              return fixedDocument;
                        }
                     }
                  }
               }
            }
         }

         return fixedDocument;
      }

      /// <summary>
      /// 793.76 x 1122.56 units of 1/96 inch is the A4 size of 210 x 297 mm. This is only the
      /// document default; CreateFixedPage gives each FixedPage its own size from its template.
      /// </summary>
      private static FixedDocument CreateFixedDocument()
      {
         //794 x A4, 1123 = A4
         FixedDocument fixedDocument = new FixedDocument();
         fixedDocument.DocumentPaginator.PageSize = new Size(793.76, 1122.56);

         return fixedDocument;
      }

      /// <summary>
      /// Wraps one FixedPage in a PageContent through IAddChild, which is how a FixedDocument takes
      /// its pages.
      /// </summary>
      private static PageContent CreatePageContent(long formNo, Page page, long pageNo, ColorFormat colorFormat, long noOfPages, bool isDebugInfoRequired = false, bool isFortryckt = false, bool isFetstil = false, bool isKursiv = false, int textSize = 0, string logotyp = "", Visibility tmpVisibility = Visibility.Visible, bool tmpInnehallsforteckningGreyLine = false)
      {

         PageContent pageContent = new PageContent();
         FixedPage fixedPage = CreateFixedPage(formNo, page, pageNo, colorFormat, noOfPages, isDebugInfoRequired, isFortryckt, isFetstil, isKursiv, textSize, tmpVisibility, tmpInnehallsforteckningGreyLine);

         ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);

         return pageContent;
      }

      /// <summary>
      /// Renders the page through CreateVisual and pins the visual at the top-left corner. It sizes
      /// the FixedPage from the same template, loading it a second time just to read its Width and
      /// Height. The PrintPageInfo in Tag sets IsA3 only when noOfPages is exactly 4 and carries
      /// isFortryckt through unchanged.
      /// </summary>
      private static FixedPage CreateFixedPage(long formNo, Page page, long pageNo, ColorFormat colorFormat, long noOfPages, bool isDebugInfoRequired = false, bool isFortryckt = false, bool isFetstil = false, bool isKursiv = false, int textSize = 0, Visibility tmpVisibility = Visibility.Visible, bool tmpInnehallsforteckningGreyLine = false)
      {
         FixedPage fixedPage = new FixedPage();

         UIElement visual = CreateVisual(formNo, page, pageNo, colorFormat, isDebugInfoRequired, isFetstil, isKursiv, textSize, tmpVisibility, tmpInnehallsforteckningGreyLine);
         FixedPage.SetLeft(visual, 0);
         FixedPage.SetTop(visual, 0);

         //
         // Set the page size dynamically
         //
         string key = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + pageNo;
         ControlTemplate control = (ControlTemplate)mainWindow.FindResource(key);

         Canvas serverPage = control.LoadContent() as Canvas;

         double prntWidth = serverPage.Width;
         double prntHeight = serverPage.Height;

         fixedPage.Width = prntWidth;
         fixedPage.Height = prntHeight;

         fixedPage.Children.Add(visual);

         PrintPageInfo printInfo = new PrintPageInfo();

         printInfo.FormNo = formNo;
         printInfo.PageNo = pageNo;
         printInfo.IsA3 = (noOfPages == 4) ? true : false;
         printInfo.IsFortryckt = isFortryckt;
         fixedPage.Tag = printInfo;

         return fixedPage;
      }

      /// <summary>
      /// Returns the text box named PART_EditableTextBox from the DateTimePicker's template, or
      /// null when none is found. The template must already be applied.
      /// </summary>
      private static TextBox DateTimePicker_GetTextBox(DateTimePicker a_dateTimePicker)
      {
         return a_dateTimePicker.Template.FindName("PART_EditableTextBox", a_dateTimePicker) as TextBox;
      }

      /// <summary>
      /// Collects, depth first and in child order, the controls that HandleDebugInfoObject can
      /// label. Leaf types match by exact type, except DataGrid, which matches any subclass through
      /// is. Containers are searched as in CreateVisual_CreateElement, plus ScrollViewer content,
      /// and a null object ends the branch. Collected controls are not searched further.
      /// </summary>
      private static void GetAllDebugInfoControls(object obj, ref List<object> objList)
      {
         if (obj == null)
            return;

         if (obj.GetType() == typeof(TextBox) ||
             obj.GetType() == typeof(RichTextBox) ||
             obj.GetType() == typeof(CheckBox) ||
             obj.GetType() == typeof(ComboBox) ||
             obj.GetType() == typeof(System.Windows.Controls.Button) ||
             obj.GetType() == typeof(DateTimePicker) ||
             obj.GetType() == typeof(TextBlock) ||
             obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional) ||
             (obj is System.Windows.Controls.DataGrid))
         {
            objList.Add(obj);
         }
         else if (obj.GetType() == typeof(Expander))
         {
            Expander expander = obj as Expander;

            if (expander.Content.GetType() == typeof(Grid))
               GetAllDebugInfoControls(expander.Content, ref objList);
         }
         else if (obj.GetType() == typeof(TabControl))
         {
            TabControl tabControl = obj as TabControl;

            for (int i = 0; i < tabControl.Items.Count; i++)
               GetAllDebugInfoControls(tabControl.Items[i], ref objList);
         }
         else if (obj.GetType() == typeof(TabItem))
         {
            TabItem tab = obj as TabItem;

            if (tab.Content != null)
               GetAllDebugInfoControls(tab.Content, ref objList);
         }
         else if (obj.GetType() == typeof(Canvas))
         {
            Canvas canvas = obj as Canvas;

            for (int i = 0; i < canvas.Children.Count; i++)
               GetAllDebugInfoControls(canvas.Children[i], ref objList);
         }
         else if (obj.GetType() == typeof(Grid))
         {
            Grid grid = obj as Grid;

            for (int i = 0; i < grid.Children.Count; i++)
               GetAllDebugInfoControls(grid.Children[i], ref objList);
         }
         else if (obj.GetType() == typeof(StackPanel))
         {
            StackPanel stackPanel = obj as StackPanel;

            for (int i = 0; i < stackPanel.Children.Count; i++)
               GetAllDebugInfoControls(stackPanel.Children[i], ref objList);
         }
         else if (obj.GetType() == typeof(ScrollViewer))
         {
            GetAllDebugInfoControls((obj as ScrollViewer).Content, ref objList);
         }
      }

      // in debug mode show field number and field type in place of the control
      private static void HandleDebugInfoObject(Canvas insertToCanvas, object obj, int index)
      {
         // Each branch builds the label text, usually the last underscore-separated part of the
         // name, the tag and the Uid, and most branches hide or collapse the original control. A
         // branch that returns early leaves the control untouched, and unknown types are ignored.
         TextBlock debugText = null;
         string componentText = "";
         string componentNameText = "";
         double componentFontSize = 0;

         if (obj.GetType() == typeof(TextBlock))
         {
            TextBlock textBlock = obj as TextBlock;

            // A TextBlock is labelled only when it has a tag without curly braces. If it starts
            // with a Hyperlink, the block is hidden and replaced by a label; if it is tagged ¤ or
            // £, the block's own text is rewritten below.
            if (textBlock.Tag == null || textBlock.Tag.ToString().Contains("{") || textBlock.Tag.ToString().Contains("}"))
               return;

            if (textBlock.Inlines != null && textBlock.Inlines.FirstInline != null && textBlock.Inlines.FirstInline is Hyperlink)
            {
               Hyperlink test = (Hyperlink)textBlock.Inlines.FirstInline;

               string[] fieldnumber = textBlock.Name.Split('_');
               componentText = fieldnumber[fieldnumber.Length - 1] + " " + textBlock.Tag.ToString();
               componentNameText = "DebugObject" + textBlock.Name;
               componentFontSize = textBlock.FontSize;

               textBlock.Visibility = Visibility.Hidden;
            }
            else if (textBlock.Tag.ToString() == System.Convert.ToString('¤') || textBlock.Tag.ToString() == System.Convert.ToString('£'))
            {
               componentText = textBlock.Text + " " + textBlock.Tag.ToString();
               componentNameText = "DebugObjectSpecificHidden" + index.ToString();
               componentFontSize = textBlock.FontSize;
            }
            else
            {
               return;
            }
         }
         else if (obj.GetType() == typeof(TextBox))
         {
            TextBox textBox = obj as TextBox;
            if (textBox.Tag == null)
               return;

            // Collapsed boxes, such as those with an S in their tag, get no label.
            if (textBox.Visibility == System.Windows.Visibility.Collapsed)
               return;

            string[] fieldnumber = textBox.Name.Split('_');
            componentText = fieldnumber[fieldnumber.Length - 1] + " " + textBox.Tag.ToString() + " " + textBox.Uid;
            componentNameText = "DebugObject" + textBox.Name;
            componentFontSize = textBox.FontSize;

            textBox.Visibility = Visibility.Collapsed;
         }
         else if (obj is System.Windows.Controls.DataGrid)
         {
            System.Windows.Controls.DataGrid tmpGrid = obj as System.Windows.Controls.DataGrid;

            if (tmpGrid.Name == "")
               return;

            if (tmpGrid.Visibility == System.Windows.Visibility.Collapsed)
               return;

            componentText = tmpGrid.Name + " " + tmpGrid.Uid;
            componentNameText = "DebugObject" + tmpGrid.Name;
            componentFontSize = tmpGrid.FontSize;

            tmpGrid.Visibility = Visibility.Collapsed;
         }
         else if (obj.GetType() == typeof(DateTimePicker))
         {
            DateTimePicker dateTimePicker = obj as DateTimePicker;
            TextBox dateTimePicker_TextBox = DateTimePicker_GetTextBox(dateTimePicker);
            string[] fieldnumber = dateTimePicker.Name.Split('_');

            componentText = fieldnumber[fieldnumber.Length - 1] + " " + dateTimePicker.Tag.ToString() + " " + dateTimePicker.Uid;
            componentNameText = "DebugObject" + dateTimePicker.Name;
            // The font size comes from the picker's inner text box, which is also the only part
            // hidden, so the picker's other template parts stay visible.
            componentFontSize = dateTimePicker_TextBox.FontSize;

            dateTimePicker_TextBox.Visibility = System.Windows.Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(RichTextBox))
         {
            RichTextBox textBox = obj as RichTextBox;
            string[] fieldnumber = textBox.Name.Split('_');

            componentText = fieldnumber[fieldnumber.Length - 1] + " " + ((textBox.Tag == null) ? "" : textBox.Tag.ToString()) + " " + textBox.Uid;
            componentNameText = "DebugObject" + textBox.Name;
            componentFontSize = textBox.FontSize;

            textBox.Visibility = Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(CheckBox))
         {
            CheckBox checkBox = obj as CheckBox;
            if (checkBox.Tag == null)
               return;

            string[] fieldnumber = checkBox.Name.Split('_');
            componentText = fieldnumber[fieldnumber.Length - 1] + " " + checkBox.Tag.ToString() + " " + checkBox.Uid;
            componentNameText = "DebugObject" + checkBox.Name;
            componentFontSize = checkBox.FontSize;

            checkBox.Visibility = System.Windows.Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(ComboBox))
         {
            ComboBox comboBox = obj as ComboBox;
            if (comboBox.Tag == null)
               return;
            string[] fieldnumber = comboBox.Name.Split('_');
            componentText = fieldnumber[fieldnumber.Length - 1] + " " + comboBox.Tag.ToString() + " " + comboBox.Uid;
            componentNameText = "DebugObject" + comboBox.Name;
            componentFontSize = comboBox.FontSize;

            comboBox.Visibility = System.Windows.Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(System.Windows.Controls.Button))
         {
            System.Windows.Controls.Button button = obj as System.Windows.Controls.Button;

            if (button.Tag == null)
               return;
            string[] fieldnumber = button.Name.Split('_');
            componentText = fieldnumber[fieldnumber.Length - 1] + " " + button.Tag.ToString() + " " + button.Uid;
            componentNameText = "DebugObject" + button.Name;
            componentFontSize = button.FontSize;

            button.Visibility = System.Windows.Visibility.Hidden;
         }
         else if (obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional))
         {
            Neodynamic.WPF.BarcodeProfessional bc = obj as Neodynamic.WPF.BarcodeProfessional;

            if (bc.Tag == null)
               return;

            if (bc.Visibility == System.Windows.Visibility.Collapsed)
               return;

            string[] fieldnumber = bc.Name.Split('_');
            componentText = fieldnumber[fieldnumber.Length - 1] + " " + bc.Tag.ToString() + " " + bc.Uid;
            componentNameText = "DebugObject" + bc.Name;
            componentFontSize = bc.FontSize;

            bc.Visibility = System.Windows.Visibility.Collapsed;
         }
         else
         {
            return;
         }

         debugText = new TextBlock();

         // Only text boxes are coloured by field type, for example L, LF and LS in blue and FD in
         // dark orange. Every unlisted tag and every other control type gets red.
         if (obj.GetType() == typeof(TextBox))
         {
            string tmpTag = (obj as TextBox).Tag == null ? "" : (obj as TextBox).Tag.ToString();

            if (tmpTag.ToString() == "DD")
               debugText.Foreground = System.Windows.Media.Brushes.Green;
            else if (tmpTag.ToString() == "D")
               debugText.Foreground = System.Windows.Media.Brushes.DarkGreen;
            else if (tmpTag.ToString() == "L")
               debugText.Foreground = System.Windows.Media.Brushes.Blue;
            else if (tmpTag.ToString() == "LF")
               debugText.Foreground = System.Windows.Media.Brushes.Blue;
            else if (tmpTag.ToString() == "LS")
               debugText.Foreground = System.Windows.Media.Brushes.Blue;
            else if (tmpTag.ToString() == "F")
               debugText.Foreground = System.Windows.Media.Brushes.Cyan;
            else if (tmpTag.ToString() == "FS")
               debugText.Foreground = System.Windows.Media.Brushes.Cyan;
            else if (tmpTag.ToString() == "FD")
               debugText.Foreground = System.Windows.Media.Brushes.DarkOrange;
            else
               debugText.Foreground = System.Windows.Media.Brushes.Red;
         }
         else
         {
            debugText.Foreground = System.Windows.Media.Brushes.Red;
         }

         if (obj.GetType() == typeof(TextBlock))
         {
            string tmpTag = (obj as TextBlock).Tag == null ? "" : (obj as TextBlock).Tag.ToString();
            // For ¤ and £ blocks the label text goes into the block itself, and no separate label
            // is created.
            if (tmpTag.ToString() == System.Convert.ToString('¤') || tmpTag.ToString() == System.Convert.ToString('£'))
            {
               (obj as TextBlock).Text = componentText;
               debugText = null;
            }
         }

         if (obj.GetType() == typeof(TextBox))
         {
            TextBox text = obj as TextBox;
            // A text box that has text gets an Actipro ScreenTip showing that text in the box's
            // own font, made 1.75 times as wide, and its label ends with " *" to mark it.
            if (text.Text != null && text.Text != "")
            {
               ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip tip = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip();

               TextBlock second = new TextBlock();
               second.Text = text.Text.ToString();
               second.FontSize = text.FontSize;
               second.FontFamily = text.FontFamily;
               second.FontStretch = text.FontStretch;
               second.FontStyle = text.FontStyle;
               second.FontWeight = text.FontWeight;
               second.Foreground = text.Foreground;
               second.Tag = second.FontSize;

               tip.Description = second;
               tip.Width *= 1.75;
               debugText.ToolTip = tip;
               componentText = componentText + " *";
            }
         }

         if (debugText != null)
         {
            debugText.Text = componentText;
            debugText.Name = componentNameText;
            debugText.FontSize = componentFontSize;

            // The label is added before its position is read and is removed again if reading the
            // control's Canvas.Left or Canvas.Top throws. A control with no Canvas position yields
            // NaN, and the label keeps that NaN.
            insertToCanvas.Children.Add(debugText);
            try
            {
               double leftPos = Canvas.GetLeft(obj as UIElement);
               double topPos = Canvas.GetTop(obj as UIElement);

               Canvas.SetLeft(debugText, leftPos);
               Canvas.SetTop(debugText, topPos);
            }
            catch
            {
               insertToCanvas.Children.Remove(debugText);
            }
         }
      }
   }
}
