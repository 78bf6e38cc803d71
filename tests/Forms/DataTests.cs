/*
 * Tests data-bound controls: SortedBindingList under a DataGridView, DataGridHelper and
 * DataGridFormater building DataGrid table styles from a DataTable schema, DataGridPrint laying
 * rows out into pages, DataPicture binding and PropertyTable in a PropertyGrid. People builds the
 * shared table, with a text, date, picture and read-only id column. BitmapPrint runs the print
 * loop onto bitmaps, so printing needs no printer and page counts can be compared.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalroRo.Interior.Forms.Collections;
using GalroRo.Interior.Forms.Data;
using GalroRo.Interior.Forms.Dialogs;
using GalroRo.Interior.Forms.Windows;
using Xunit;

namespace BatchFileRename.Tests.Forms
{
    [Collection("Process")]
    public class DataTests
    {
        /// <summary>
        /// Public properties, so the DataGridView generates the "Name" and "Size" columns the test
        /// looks up.
        /// </summary>
        public class Item
        {
            public string Name { get; set; }
            public int Size { get; set; }
        }

        [Fact]
        public void SortedBindingList_SortsForTheGridAndShowsItemChanges()
        {
            SortedBindingList<Item> sblItems = new SortedBindingList<Item>();
            foreach (int intSize in new[] { 5, 40, 12 }) sblItems.Add(new Item { Name = "n" + intSize, Size = intSize });
            DataGridView dgv = new DataGridView { DataSource = sblItems };
            using (Form frm = Ui.Show(dgv))
            {
                // Sorting through the grid is expected to reorder the list itself, since the
                // assert reads sblItems and not the grid rows.
                dgv.Sort(dgv.Columns["Size"], ListSortDirection.Descending);
                Assert.Equal(new[] { 40, 12, 5 }, sblItems.Select(i => i.Size));
                Assert.Equal("n40", dgv.Rows[0].Cells["Name"].Value);

                // Item raises no change notification, so ItemChanged is called for the grid to
                // show the new name in row 2, the size 5 item after the sort.
                sblItems[2].Name = "changed";
                sblItems.ItemChanged(sblItems[2]);
                Assert.Equal("changed", dgv.Rows[2].Cells["Name"].Value);
            }
        }

        /// <summary>
        /// Row i is named "Person i", born 1 January 1990 plus i days, with an 8x8 bitmap and Id i.
        /// Name allows at most 20 characters and Id is read-only. The table name "People" is the
        /// mapping name a table style uses later.
        /// </summary>
        private static DataTable People(int intRows)
        {
            DataTable dt = new DataTable("People");
            dt.Columns.Add("Name", typeof(string)).MaxLength = 20;
            dt.Columns.Add("Born", typeof(DateTime));
            dt.Columns.Add("Photo", typeof(Image));
            dt.Columns.Add("Id", typeof(int)).ReadOnly = true;
            for (int i = 0; i < intRows; i++) dt.Rows.Add("Person " + i, new DateTime(1990, 1, 1).AddDays(i), new Bitmap(8, 8), i);
            return dt;
        }

        [Fact]
        public void DataGridHelper_FormatsTheGridFromTheSchemaAndItsExceptions()
        {
            DataGrid dg = new DataGrid { DataSource = People(3) };
            using (Form frm = Ui.Show(dg))
            {
                DataGridHelper dgh = new DataGridHelper(dg);
                // Photo is expected to vanish from the column styles, Born to become read-only,
                // and Id to stay read-only from its schema.
                dgh.Exceptions.Add("Photo", DataGridHelper.SpecialFields.Behaviour.Hidden);
                dgh.Exceptions.Add("Born", DataGridHelper.SpecialFields.Behaviour.ReadOnly);
                DataGridTableStyle dgts = dgh.FormatDataGrid();

                Assert.Equal(new[] { "Name", "Born", "Id" }, dgts.GridColumnStyles.Cast<DataGridColumnStyle>().Select(c => c.HeaderText));
                Assert.Equal(new[] { false, true, true }, dgts.GridColumnStyles.Cast<DataGridColumnStyle>().Select(c => c.ReadOnly));
                // The Name column's editing box takes its MaxLength of 20 from the schema.
                Assert.Equal(20, ((DataGridTextBoxColumn)dgts.GridColumnStyles["Name"]).TextBox.MaxLength);
                Assert.InRange(dgh.AutoSizeColumns(300), 30, 3 * 302);
            }
        }

        [Fact]
        public void DataGridFormater_DatesAndPicturesGetTheirColumnsAndDatesEditInThePicker()
        {
            DataTable dt = People(2);
            // Column styles are chosen by data type: the DateTime column becomes a time picker
            // column with format "dd/MM/yyyy", and the Image column a picture column.
            DataGridTableStyle dgts = new DataGridFormater().FromDataTable(dt);
            DataGridTimePickerColumn dgtpBorn = Assert.IsType<DataGridTimePickerColumn>(dgts.GridColumnStyles["Born"]);
            Assert.IsType<DataGridDataPictureColumn>(dgts.GridColumnStyles["Photo"]);
            Assert.Equal("dd/MM/yyyy", dgtpBorn.Format);

            DataGrid dg = new DataGrid { Size = new Size(400, 200) };
            dg.TableStyles.Add(dgts);
            dg.DataSource = dt;
            using (Form frm = Ui.Show(dg))
            {
                // The bytes are discarded; the snapshot only makes the grid draw itself before a
                // cell is selected.
                Ui.Snapshot(dg);
                // Row 0, column 1 is the first person's Born cell, so the picker should show 1
                // January 1990.
                dg.CurrentCell = new DataGridCell(0, 1);
                Ui.Pump(50);
                Assert.True(dgtpBorn.DateTimePicker.Visible);
                Assert.Equal(new DateTime(1990, 1, 1), dgtpBorn.DateTimePicker.Value);

                dgtpBorn.DateTimePicker.Value = new DateTime(2001, 2, 3);
                // Moving to another cell is expected to commit the picker's value into the
                // DataTable row.
                dg.CurrentCell = new DataGridCell(1, 0);
                Ui.Pump(50);
                Assert.Equal(new DateTime(2001, 2, 3), dt.Rows[0]["Born"]);
            }
        }

        /// <summary>
        /// Runs the print loop of a PrintController on bitmap pages (Mono's preview controller
        /// needs an installed printer).
        /// </summary>
        private class BitmapPrint : DataGridPrint
        {
            public BitmapPrint(DataGrid dg) : base(dg) { }

            /// <summary>
            /// Begins printing once, prints pages onto 850x1100 bitmaps with a 100-pixel margin all
            /// round (a 650x900 area) until no more pages are reported, ends printing, and returns
            /// the page count.
            /// </summary>
            public int PrintPages()
            {
                PrintPageEventArgs e;
                int intPages = 0;
                OnBeginPrint(new PrintEventArgs());
                do
                {
                    using (Bitmap bmp = new Bitmap(850, 1100))
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                        OnPrintPage(e);
                    }
                    intPages++;
                } while (e.HasMorePages && intPages < 100);
                OnEndPrint(new PrintEventArgs());
                return intPages;
            }
        }

        [Fact]
        public void DataGridPrint_LaysTheRowsOutOverSeveralPages()
        {
            DataGrid dg = new DataGrid { DataSource = People(120) };
            using (Form frm = Ui.Show(dg))
            using (BitmapPrint bp = new BitmapPrint(dg))
            {
                int intPages = bp.PrintPages();
                Assert.InRange(intPages, 2, 10);
                // A second run must give the same count, so each run starts its layout afresh from
                // the begin-print step.
                Assert.Equal(intPages, bp.PrintPages());
            }
        }

        [Fact]
        public void FormsSlips_SearchPictureTypingAndPrintGiveTheRightResults()
        {
            // A pattern option set in code rebuilds the search; wildcards find inside the text.
            const string strText = "the cat sat on a cot";
            SearchReplace sr = new SearchReplace { FindWhat = "CAT" };
            // Without match case "CAT" finds "cat" once; with it, nothing matches.
            Assert.Single(sr.GetSearchRegex().Matches(strText));
            sr.MatchCase = true;
            Assert.Empty(sr.GetSearchRegex().Matches(strText));
            sr.FindWhat = "c?t";
            // As a wildcard, "c?t" matches "cat" and "cot" but not "sat".
            sr.SearchMeathod = SearchReplace.Meathod.WildCard;
            Assert.Equal(new[] { "cat", "cot" }, sr.GetSearchRegex().Matches(strText).Cast<Match>().Select(m => m.Value));

            // An in-memory picture is stored as a BMP of its own length; a cleared one as DBNull.
            DataTable dt = new DataTable();
            dt.Columns.Add("Picture", typeof(byte[]));
            DataPicture dp = new DataPicture();
            // The byte array column is bound to the picture's Image, and WriteValue pushes the
            // control's value into the row.
            dp.DataBindings.Add("Image", dt, "Picture");
            dt.Rows.Add(DBNull.Value);
            using (Form frm = Ui.Show(dp))
            {
                dp.Image = new Bitmap(3, 2);
                dp.DataBindings["Image"].WriteValue();
                byte[] abStored = (byte[])dt.Rows[0]["Picture"];
                Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(abStored, 0, 2));
                // Bytes 2 to 5 of a BMP header hold the file size, which must equal the stored
                // array length.
                Assert.Equal(BitConverter.ToInt32(abStored, 2), abStored.Length);

                dp.Image = DataPicture.EmptyBitmap;
                dp.DataBindings["Image"].WriteValue();
                Assert.Equal(DBNull.Value, dt.Rows[0]["Picture"]);
            }

            // The caret stays where the typing is when a second '.' moves the point.
            using (ControlsTests.KeyProbe ntb = new ControlsTests.KeyProbe { AllowDecimal = true })
                Assert.Equal("15.2", ntb.Type("1.5.2"));

            // A table style that leaves out and reorders columns still prints.
            DataGridTableStyle dgts = new DataGridTableStyle { MappingName = "People" };
            dgts.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = "Id" });
            dgts.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = "Name" });
            DataGrid dg = new DataGrid();
            dg.TableStyles.Add(dgts);
            dg.DataSource = People(3);
            using (Form frm = Ui.Show(dg))
            using (BitmapPrint bp = new BitmapPrint(dg))
                Assert.Equal(1, bp.PrintPages());
        }

        [Fact]
        public void PropertyTable_ShowsAndTakesValuesInAPropertyGrid()
        {
            PropertyTable pt = new PropertyTable();
            // Two specs with values set through the indexer; the grid shows them as properties of
            // the table.
            pt.Properties.Add(new PropertySpec("Title", typeof(string)));
            pt.Properties.Add(new PropertySpec("Count", typeof(int)));
            pt["Title"] = "first";
            pt["Count"] = 3;
            PropertyGrid pg = new PropertyGrid { SelectedObject = pt, Size = new Size(300, 300) };
            using (Form frm = Ui.Show(pg))
            {
                GridItem giRoot = pg.SelectedGridItem;
                while (giRoot.Parent != null) giRoot = giRoot.Parent;
                GridItem[] agiProperties = giRoot.GridItems.Cast<GridItem>().SelectMany(g => g.GridItemType == GridItemType.Property ? new[] { g } : g.GridItems.Cast<GridItem>()).ToArray();
                // Sorted by label, Count (3) comes before Title ("first").
                Assert.Equal(new object[] { 3, "first" }, agiProperties.OrderBy(g => g.Label).Select(g => g.Value));

                // Setting through the grid's property descriptor is expected to write the value
                // back into the table.
                agiProperties.Single(g => g.Label == "Title").PropertyDescriptor.SetValue(pt, "second");
                Assert.Equal("second", pt["Title"]);
            }
        }
    }
}
