/*
 * Holds Ui, the helper the form tests use to show controls and run the WinForms message loop on
 * the test thread, and tests for the message popup, numeric text box, time span editor, explorer
 * tree and icon cache. Ui.Show puts controls on a new form and pumps briefly so handles and layout
 * exist before a test reads them. Ui.Pump lets timers and queued messages run until a condition
 * holds or time runs out.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GalroRo.Interior.Forms.Controls;
using GalroRo.Interior.Forms.Drawing;
using Xunit;

namespace BatchFileRename.Tests.Forms
{
    /// <summary>Runs the WinForms message loop of the test thread.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Calls DoEvents about every 10 ms until the deadline passes or funcUntil returns true;
        /// the condition is checked before each pass, and a null condition means pumping for the
        /// whole time. A timeout returns quietly, leaving the check to the caller.
        /// </summary>
        public static void Pump(int intMilliseconds, Func<bool> funcUntil = null)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(intMilliseconds);
            while (DateTime.Now < dtEnd && (funcUntil == null || !funcUntil()))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The caller owns the returned form and disposes it, usually in a using block; the 50 ms
        /// pump lets the form finish showing.
        /// </summary>
        public static Form Show(params Control[] actrl)
        {
            Form frm = new Form();
            frm.Controls.AddRange(actrl);
            frm.Show();
            Pump(50);
            return frm;
        }

        /// <summary>
        /// Draws the control into a bitmap of its own size and returns it as BMP bytes; a caller
        /// may ignore the bytes and use the call only to make the control paint.
        /// </summary>
        public static byte[] Snapshot(Control ctrl)
        {
            using (Bitmap bmp = new Bitmap(ctrl.Width, ctrl.Height))
            using (MemoryStream ms = new MemoryStream())
            {
                ctrl.DrawToBitmap(bmp, new Rectangle(Point.Empty, ctrl.Size));
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
    }

    [Collection("Process")]
    public class ControlsTests
    {
        [Fact]
        public void MessagePopup_ShowsBesideItsAnchorAndClosesAfterLifeSpan()
        {
            MessagePopup mp = new MessagePopup { LifeSpan = TimeSpan.FromMilliseconds(300) };
            using (Form frmOwner = Ui.Show())
            {
                // Anchor 100,50 of size 80x20 with alignment MiddleRight and gap 4 gives x = 100 +
                // 80 + 4 = 184, and y centres the popup on the anchor: 50 - (height - 20) / 2.
                mp.SetPosition(new Rectangle(100, 50, 80, 20), ContentAlignment.MiddleRight, 4);
                mp.Show(frmOwner, "The text", "The caption", MessageBoxIcon.Warning);
                // The popup form is found by its Text, which is expected to equal the message
                // text.
                Form frmPopup = Application.OpenForms.Cast<Form>().Single(f => f.Text == "The text");
                Ui.Pump(100);
                Assert.True(frmPopup.Visible);
                Assert.Equal(new Point(184, 50 - (frmPopup.Height - 20) / 2), frmPopup.Location);

                // A 300 ms life span is given up to two seconds to close and dispose the popup.
                Ui.Pump(2000, () => frmPopup.IsDisposed);
                Assert.True(frmPopup.IsDisposed);
            }
        }

        /// <summary>
        /// Reaches the protected OnKeyPress: each character goes through the box's key filter and,
        /// when not handled, is inserted at the caret through SelectedText, as typing would.
        /// Returns the resulting text.
        /// </summary>
        internal class KeyProbe : NumericTextBox
        {
            public string Type(string strKeys)
            {
                foreach (char c in strKeys)
                {
                    KeyPressEventArgs e = new KeyPressEventArgs(c);
                    OnKeyPress(e);
                    if (!e.Handled) SelectedText = c.ToString();
                }
                return Text;
            }
        }

        [Theory]
        [InlineData(false, false, "12a-.3", "123")]
        [InlineData(false, true, "1.25", "1.25")]
        [InlineData(true, true, "42-", "-42")]
        [InlineData(true, true, "-42-", "42")]
        public void NumericTextBox_AcceptsOnlyNumberKeys(bool bNegative, bool bDecimal, string strKeys, string strText)
        {
            using (KeyProbe ntb = new KeyProbe { AllowNegative = bNegative, AllowDecimal = bDecimal })
            {
                Assert.Equal(strText, ntb.Type(strKeys));
                // Negative text is expected in red and any other text in black.
                Assert.Equal(strText.StartsWith("-") ? Color.Red : Color.Black, ntb.ForeColor);
            }
        }

        [Fact]
        public void TimeSpanEditor_HoldsDaysToSecondsAndRejectsNegative()
        {
            using (TimeSpanEditor tse = new TimeSpanEditor())
            {
                int intChanges = 0;
                tse.ValueChanged += delegate { intChanges++; };
                tse.Value = new TimeSpan(2, 3, 4, 5, 600);
                // The 600 ms part is dropped, so only whole seconds are held.
                Assert.Equal(new TimeSpan(2, 3, 4, 5), tse.Value);
                // Four change events are expected for this value, which differs from the zero
                // start in each of days, hours, minutes and seconds.
                Assert.Equal(4, intChanges);
                Assert.Throws<ArgumentOutOfRangeException>(() => tse.Value = TimeSpan.FromHours(-1));
            }
        }

        [Fact]
        public void ExplorerTree_ListsTheLocalDrivesAndFolders()
        {
            // A uniquely named temporary folder with an "inner" subfolder; the finally block
            // deletes it even when an assert fails.
            string strDir = Path.Combine(Path.GetTempPath(), "bfr-tree-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strDir, "inner"));
            try
            {
                ExplorerTree et = new ExplorerTree();
                using (Form frm = Ui.Show(et))
                {
                    TreeView tv = et.Controls.OfType<TreeView>().Single();
                    TreeNode tnComputer = tv.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "My Computer");
                    tnComputer.Expand();
                    // The drive node is found by the first character of the path root as its key,
                    // and image index 0 is expected for it.
                    TreeNode tnNode = tnComputer.Nodes.Find(Path.GetPathRoot(strDir).Substring(0, 1), false).Single();
                    Assert.Equal(0, tnNode.ImageIndex);
                    // Walks every folder name below the root, then "inner", expanding each node
                    // before searching its children by key.
                    foreach (string strPart in strDir.Substring(Path.GetPathRoot(strDir).Length).Split(Path.DirectorySeparatorChar).Concat(new[] { "inner" }))
                    {
                        tnNode.Expand();
                        tnNode = tnNode.Nodes.Find(strPart, false).Single();
                    }
                    tv.SelectedNode = tnNode;
                    // Selecting the node is expected to set CurrentFilePath to the full folder
                    // path.
                    Assert.Equal(Path.Combine(strDir, "inner"), et.CurrentFilePath);
                }
            }
            finally { Directory.Delete(strDir, true); }
        }

        [Fact]
        public void IconCache_GivesFileIconsSharedPerExtensionAndFolderIcons()
        {
            IconCache ic = new IconCache(false);
            using (IconCache.IIconReference irFirst = ic.OpenFileIcon("/some/a.txt"))
            using (IconCache.IIconReference irSecond = ic.OpenFileIcon("/other/B.TXT"))
            using (IconCache.IIconReference irFolder = ic.OpenSystemIcon_FolderClosed())
            {
                Assert.Equal(new Size(16, 16), irFirst.Image.Size);
                // "a.txt" and "B.TXT" are expected to share one image object, so the extension is
                // matched regardless of case.
                Assert.Same(irFirst.Image, irSecond.Image);
                // The folder icon is converted with ToBitmap before its size is checked.
                Assert.Equal(new Size(16, 16), irFolder.Image.ToBitmap().Size);
            }
            // Clear runs only after every icon reference has been disposed by the using blocks.
            ic.Clear();
        }
    }
}
