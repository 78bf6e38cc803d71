/*
 * Saves and restores a form's window state and its bounds relative to the screen it was on, as the
 * child settings Screen, Left, Top, Width, Height and State under one root. FormToSettings records
 * where the form is. SettingsToForm maps the saved offsets back onto that screen, or onto the
 * primary screen, then limits size and position to the form's size limits and the screen's working
 * area before applying them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GalroRo.Interior.Settings;

using GalroRo.ApplicationCore.Common;

namespace GalroRo.ApplicationCore.Forms.SettingsSpecialised
{
    public class FormPosition
    {
        private Setting m_setPosRoot;
        private Setting m_setScreen;
        private Setting m_setLeft;
        private Setting m_setTop;
        private Setting m_setWidth;
        private Setting m_setHeight;
        private Setting m_setState;

        public FormPosition(Setting setRoot) {

            m_setPosRoot = setRoot;
            // Child settings are looked up once here, and each property then reads and writes its
            // cached child.
            m_setScreen = m_setPosRoot.Children["Screen"];
            m_setLeft = m_setPosRoot.Children["Left"];
            m_setTop = m_setPosRoot.Children["Top"];
            m_setWidth = m_setPosRoot.Children["Width"];
            m_setHeight = m_setPosRoot.Children["Height"];
            m_setState = m_setPosRoot.Children["State"];
        }

        /// <summary>
        /// Screen - The screen number saved in the settings
        /// </summary>
        public int ScreenNumber { 
            get {
                return (int)m_setScreen.GetValue(0);
            }
            private set {
                m_setScreen.Value = value;
            }
        }
        /// <summary>
        /// Left - The relative offset from the top left of the saved screen (in pixels)
        /// </summary>
        public int Left {
            get {
                return (int)m_setLeft.GetValue(100);
            }
            private set {
                m_setLeft.Value = value;
            }
        }
        /// <summary>
        /// Top - The relative offset from the top left of the saved screen (in pixels)
        /// </summary>
        public int Top {
            get {
                return (int)m_setTop.GetValue(100);
            }
            private set {
                m_setTop.Value = value;
            }
        }
        /// <summary>
        /// Width - The width of the  form in the saved screen (in pixels)
        /// </summary>
        public int Width {
            get {
                return (int)m_setWidth.GetValue(600);
            }
            private set {
                m_setWidth.Value = value;
            }
        }
        /// <summary>
        /// Height - The height of the  form in the saved screen (in pixels)
        /// </summary>
        public int Height {
            get {
                return (int)m_setHeight.GetValue(600);
            }
            private set {
                m_setHeight.Value = value;
            }
        }
        /// <summary>
        /// The saved state of the form.
        /// </summary>
        public FormWindowState State {
            get {
                return (FormWindowState)m_setState.GetValue(FormWindowState.Normal);
            }
            private set {
                m_setState.Value = value;
            }
        }

        public void SettingsToForm(Form frmPosition) {

            Screen scrSpecified;
            // A saved screen number at or beyond the current screen count falls back to the
            // primary screen. For example, 2 is out of range once a monitor is unplugged and two
            // screens remain.
            if (ScreenNumber<Screen.AllScreens.Length) {
                scrSpecified = Screen.AllScreens[ScreenNumber];
            }
            else {
                scrSpecified = Screen.PrimaryScreen;
            }

            // Offsets are relative to the screen's bounds: Left 100 on a screen whose bounds start
            // at x 1920 gives x 2020.
            Rectangle recResult = new Rectangle(Left+scrSpecified.Bounds.Left,
                                                Top+scrSpecified.Bounds.Top,
                                                Width,
                                                Height);
            /* Check the minimum and maximum size */
            if (frmPosition.MinimumSize.IsEmpty) {
                // When the form has no minimum size, the window is kept at least 100 by 100.
                if (recResult.Width<100) recResult.Width=100;
                if (recResult.Height<100) recResult.Height=100;
            }
            else {
                if (recResult.Width<frmPosition.MinimumSize.Width) recResult.Width=frmPosition.MinimumSize.Width;
                if (recResult.Height<frmPosition.MinimumSize.Height) recResult.Height=frmPosition.MinimumSize.Height;
            }
            if (!frmPosition.MaximumSize.IsEmpty) {
                if (recResult.Width>frmPosition.MaximumSize.Width) recResult.Width=frmPosition.MaximumSize.Width;
                if (recResult.Height>frmPosition.MaximumSize.Height) recResult.Height=frmPosition.MaximumSize.Height;
            }
            // Size is clamped to the working area first so that the moves below can fit the whole
            // window. For example, x 1500 with width 600 on a working area ending at 1920 has
            // Right 2100, so the window moves left by 180 to x 1320.
            if (recResult.Width>scrSpecified.WorkingArea.Width) recResult.Width = scrSpecified.WorkingArea.Width;
            if (recResult.Height>scrSpecified.WorkingArea.Height) recResult.Height = scrSpecified.WorkingArea.Height;
            if (recResult.Right>scrSpecified.WorkingArea.Right) recResult.Offset(scrSpecified.WorkingArea.Right-recResult.Right, 0);
            if (recResult.Bottom>scrSpecified.WorkingArea.Bottom) recResult.Offset(0,scrSpecified.WorkingArea.Bottom-recResult.Bottom);
            if (recResult.Top<scrSpecified.WorkingArea.Top) recResult.Offset(0,scrSpecified.WorkingArea.Top - recResult.Top);
            if (recResult.Left<scrSpecified.WorkingArea.Left) recResult.Offset(scrSpecified.WorkingArea.Left - recResult.Left, 0 );
            recResult.Intersect(scrSpecified.WorkingArea);
            /* Set all the values in the form, location first to avoid annoying mim/max stuff */
            frmPosition.SetDesktopBounds(recResult.X,recResult.Y,recResult.Width,recResult.Height);
            // A saved minimized state is not restored, so the form opens in its saved placement
            // rather than minimized.
            if (State!=FormWindowState.Minimized) {
                frmPosition.WindowState = State; /* Done last - to avoid annoying min/max stuff */
            }
        }

        /// <summary>
        /// Screen.FromControl picks the screen that holds the largest part of the form.
        /// </summary>
        public void FormToSettings(Form frmPosition) {

            Screen scrSource = Screen.FromControl(frmPosition);

            State = frmPosition.WindowState;
            ScreenNumber = Array.IndexOf<Screen>(Screen.AllScreens,scrSource); 

            // Bounds are stored only in the Normal state, so a maximized or minimized form keeps
            // the last normal bounds, and restoring from maximized returns to them.
            if (frmPosition.WindowState == FormWindowState.Normal) {
                // Top and Left are saved relative to the screen's bounds, the inverse of the
                // addition in SettingsToForm.
                Top = (frmPosition.Top - scrSource.Bounds.Top);
                Left = (frmPosition.Left - scrSource.Bounds.Left);
                Width = frmPosition.Width;
                Height = frmPosition.Height;
            }
        }
    }
}
