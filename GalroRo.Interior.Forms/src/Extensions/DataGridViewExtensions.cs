/*
 * Adds DataGridView helpers: one switches the grid's protected double buffering through
 * reflection, and the others report whether the grid's own vertical or horizontal scroll bar is
 * shown.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace GalroRo.Interior.Forms.Extensions
{
    public static class DataGridViewExtensions
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            Type dgvType = dgv.GetType();
            // DoubleBuffered is not public, so the lookup needs the NonPublic and Instance flags.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }

        public static bool HasVScrollBar(this DataGridView dgv)
        {
            // The grid holds its scroll bars as child controls, and hidden ones count as absent.
            for (int i = 0; i < dgv.Controls.Count; i++)
                if (dgv.Controls[i] is VScrollBar)
                    if (dgv.Controls[i].Visible)
                        return true;
            return false;
        }

        public static bool HasHScrollBar(this DataGridView dgv)
        {
            for (int i = 0; i < dgv.Controls.Count; i++)
                if (dgv.Controls[i] is HScrollBar )
                    if (dgv.Controls[i].Visible)
                        return true;
            return false;
        }
    }
}
