/*
 * Checks the form model: finding forms, pages and fields, reading field values back from their
 * save lists, removing form links, and choosing a field's value by the current form mode. FormMode
 * is constructed before fields are read, and the mode is switched through FormMode.StaticInstance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CoreFormMode;
using CoreFormModel;
using Xunit;

namespace WinSkatt.Tests
{
    public class CoreFormModelTests
    {
        // A stored field value as a client file holds it: the save list without its markers.
        static Field.FieldObject ReadBack(Field.FieldObject value)
        {
            // The save list starts and ends with a marker. They are left out so that FromSaveList
            // gets only the stored values.
            List<object> saved = value.GetAsSaveList();
            var back = new Field.FieldObject();
            back.FromSaveList(saved.Skip(1).Take(saved.Count - 2).ToList());
            return back;
        }

        [Fact]
        public void FieldValuesAreFoundByControlNumberAndReadBackAsSaved()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
            // The field lookups below use FormMode.StaticInstance, which is created by
            // constructing FormMode.
            new FormMode();
            var page = new Page(136005, 0);
            page.FieldList.Add(new Field(136005055, 55, 1500.5, "", "L", ""));
            page.FieldList.Add(new Field(136005056, 56, null, "Rad ett\nRad två", "X", "", isReadOnly: true));
            var form = new Form { FormNo = 136, MultNo = 2 };
            form.PageList.Add(page);
            var model = new FormModel();
            model.Formlist.Add(form);

            Page found = model.GetForm(136, 2).GetPage(136005);
            // Only MultNo 2 exists for form 136, so asking for number 1 gives null.
            Assert.Null(model.GetForm(136, 1));
            // Field 136005055 on page 136005 is found both by its short number 55 and by its full
            // number.
            Assert.Same(found.GetField(55), found.GetField(136005055));

            Field.FieldObject amount = ReadBack(found.GetField(55).GetCurrent());
            Assert.Equal(1500.5, amount.Value);
            Field.FieldObject text = ReadBack(found.GetField(136005056).GetCurrent());
            Assert.Equal("Rad ett\nRad två", text.Text);
            Assert.Null(text.Value);
            Assert.True(text.IsReadOnly);
        }

        [Fact]
        public void AFieldShownAsTextOnlyReadsBackShownAsTextOnly()
        {
            var value = new Field.FieldObject(null, "Anna", "X") { ShowTextOnly = true };

            Assert.True(ReadBack(value).ShowTextOnly);
        }

        [Fact]
        public void RemovingTheLastOfSeveralLinksLeavesTheOthersReadable()
        {
            var form = new Form { FormNo = 226 };
            form.AddLink("546-1");
            form.AddLink("546-2");
            form.AddLink("136-1");

            form.RemoveLink("136-1");

            // After the last link is removed, the remaining links stay joined by commas with no
            // trailing separator.
            Assert.Equal("546-1,546-2", form.Link);
            Assert.False(form.IsLinkedTo(136L));
        }

        [Fact]
        public void AFieldShowsTheValueOfTheCurrentFormModeAndFallsBackToTheDefault()
        {
            var field = new Field(136005057, 57, 0, "", "L", "");
            field.FieldObjects.Add(new Field.FieldObject(7, "", "B"));
            new FormMode();

            // In mode "B" the field shows the value added for B (7). Mode "C" has no value of its
            // own, so it falls back to the 0 the field was created with.
            FormMode.StaticInstance.CurrentFormMode = "B";
            Assert.Equal(7, field.GetCurrent().Value);
            FormMode.StaticInstance.CurrentFormMode = "C";
            Assert.Equal(0, field.GetCurrent().Value);
        }
    }
}
