/*
 * Shows a reusable popup message window placed next to an anchor. The anchor can be a control, a
 * tool strip item, a screen rectangle or a point, and it is stored until the window asks for its
 * location. SetPosition records the anchor, side and gap. Show creates the MessagePopupForm on
 * first use, or after the previous one closed, and otherwise refills and re-activates the open
 * form. CalculatePosition turns the stored anchor and the window size into a screen point. The
 * Closing handler clears the form reference so the next Show starts a fresh window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SWin = System.Windows;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using GalroRo.Interior.Forms.CommandStructure;

namespace GalroRo.Interior.Forms.Controls
{
    public class MessagePopup
    {
        #region Private Members

        TimeSpan _tsLifeSpan = TimeSpan.Zero;

        /// <summary>
        /// When this is set, its bounds are read live at positioning time and override _rectAnchor.
        /// </summary>
        IBoundedItem _biAnchor = null;
        /// <summary>
        /// Used only while _biAnchor is null, and taken as screen coordinates without conversion.
        /// </summary>
        Rectangle _rectAnchor = Rectangle.Empty;
        ContentAlignment _caRelation = ContentAlignment.MiddleRight;
        int _intDistance = 4;

        MessagePopupForm _msgPopup;

        #endregion // Private Members

        #region Public Properties

        public TimeSpan LifeSpan
        {
            get
            {
                return _tsLifeSpan;
            }
            set
            {
                _tsLifeSpan = value;
            }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// The Control, ToolStripItem and Rectangle overloads reset the other anchor kind, so only
        /// the latest call decides the position.
        /// </summary>
        public void SetPosition(Control cntAnchor, ContentAlignment caRelation, int intDistance)
        {
            _biAnchor = new BoundedItem_Control(cntAnchor);
            _rectAnchor = Rectangle.Empty;
            _caRelation = caRelation;
            _intDistance = intDistance;
        }

        public void SetPosition(ToolStripItem cntAnchor, ContentAlignment caRelation, int intDistance)
        {
            _biAnchor = new BoundedItem_ToolStripItem(cntAnchor);
            _rectAnchor = Rectangle.Empty;
            _caRelation = caRelation;
            _intDistance = intDistance;
        }

        public void SetPosition(Rectangle rectAnchor, ContentAlignment caRelation, int intDistance)
        {
            _biAnchor = null;
            _rectAnchor = rectAnchor;
            _caRelation = caRelation;
            _intDistance = intDistance;
        }

        public void SetPosition(Point pntAnchor, ContentAlignment caRelation, int intDistance)
        {
            _biAnchor = null;
            // Only the location is replaced, so any width and height left from an earlier
            // Rectangle call still shift the Center, Right and Bottom placements.
            _rectAnchor.Location = pntAnchor;
            _caRelation = caRelation;
            _intDistance = intDistance;
        }

        public void Show(Form frmOwner, string strText, string strCaption, MessageBoxIcon iconDisplay)
        {
            bool bShow = false;

            // A null form means no popup is open, either because none was shown yet or because
            // _msgPopup_Closing cleared it.
            if (_msgPopup == null)
            {
                _msgPopup = new MessagePopupForm(this);
                _msgPopup.Closing += _msgPopup_Closing;
                bShow = true;
            }

            _msgPopup.Owner = frmOwner;
            _msgPopup.Text = strText;
            _msgPopup.Caption = strCaption;
            _msgPopup.DisplayIcon = iconDisplay;

            // A new form is shown as owned by frmOwner, while an open one is only brought forward
            // with its new text.
            if(bShow)
            {
                _msgPopup.Show(frmOwner);
            }
            else
            {
                _msgPopup.Activate();
            }
        }

        /// <summary>
        /// Places the window on the chosen side of the anchor, _intDistance pixels away, or centres
        /// it on the anchor along the other axis. For example, with MiddleRight, an anchor at
        /// (100,50) sized 80x20, a 200x60 window and a gap of 4, this gives x = 180 + 4 = 184 and y
        /// = 50 - (60 - 20) / 2 = 30.
        /// </summary>
        internal Point CalculatePosition(Size sizeWindow)
        {
            Point pntPosition;
            Rectangle rectRelation;

            if (_biAnchor == null)
            {
                rectRelation = _rectAnchor;
            }
            else
            {
                // Item bounds are converted with the owner form's RectangleToScreen. A popup must
                // therefore exist with an Owner set by Show before this runs for an item anchor.
                rectRelation = _msgPopup.Owner.RectangleToScreen(_biAnchor.Bounds);
            }

            switch (_caRelation)
            {
                case ContentAlignment.TopLeft:
                    pntPosition = new Point(
                        rectRelation.Left - sizeWindow.Width - _intDistance,
                        rectRelation.Top - sizeWindow.Height - _intDistance);
                    break;
                case ContentAlignment.TopCenter:
                    pntPosition = new Point(
                        rectRelation.Left - (sizeWindow.Width - rectRelation.Width) / 2,
                        rectRelation.Top - sizeWindow.Height - _intDistance);
                    break;
                case ContentAlignment.TopRight:
                    pntPosition = new Point(
                        rectRelation.Right + _intDistance,
                        rectRelation.Top - sizeWindow.Height - _intDistance);
                    break;
                case ContentAlignment.MiddleLeft:
                    pntPosition = new Point(
                        rectRelation.Left - sizeWindow.Width - _intDistance,
                        rectRelation.Top - (sizeWindow.Height - rectRelation.Height) / 2);
                    break;
                case ContentAlignment.MiddleCenter:
                    pntPosition = new Point(
                        rectRelation.Left - (sizeWindow.Width - rectRelation.Width) / 2,
                        rectRelation.Top - (sizeWindow.Height - rectRelation.Height) / 2);
                    break;
                case ContentAlignment.MiddleRight:
                    pntPosition = new Point(
                        rectRelation.Right + _intDistance,
                        rectRelation.Top - (sizeWindow.Height - rectRelation.Height) / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    pntPosition = new Point(
                        rectRelation.Left - sizeWindow.Width - _intDistance,
                        rectRelation.Bottom + _intDistance);
                    break;
                case ContentAlignment.BottomCenter:
                    pntPosition = new Point(
                        rectRelation.Left - (sizeWindow.Width - rectRelation.Width) / 2,
                        rectRelation.Bottom + _intDistance);
                    
                    break;
                case ContentAlignment.BottomRight:
                    pntPosition = new Point(
                        rectRelation.Right + _intDistance,
                        rectRelation.Bottom + _intDistance);
                    break;
                // Values outside the nine alignments fall back to the TopLeft placement.
                default:
                    pntPosition = new Point(
                        rectRelation.Left - sizeWindow.Width - _intDistance,
                        rectRelation.Top - sizeWindow.Height - _intDistance);
                    break;
            }

            return pntPosition;
        }

        private void _msgPopup_Closing(object sender, CancelEventArgs e)
        {
            // Unhooking and clearing here makes the next Show build and subscribe a new form
            // instead of touching the closing one.
            _msgPopup.Closing -= _msgPopup_Closing;
            _msgPopup = null;
        }

        #endregion // Public Methods


        #region BoundedItems

        /// <summary>
        /// Lets the position code read Bounds from either a Control or a ToolStripItem without
        /// caring which type it has.
        /// </summary>
        internal interface IBoundedItem
        {
            System.Drawing.Rectangle Bounds { get; }
        }

        internal class BoundedItem_Control : IBoundedItem
        {
            private Control _cntBound;

            public BoundedItem_Control(Control cntBound) { _cntBound = cntBound; }

            #region IBoundedItem Members

            public Rectangle Bounds
            {
                get { return _cntBound.Bounds; }
            }

            #endregion
        }

        internal class BoundedItem_ToolStripItem : IBoundedItem
        {
            private ToolStripItem _cntBound;

            public BoundedItem_ToolStripItem(ToolStripItem cntBound) { _cntBound = cntBound; }

            #region IBoundedItem Members

            public Rectangle Bounds
            {
                get { return _cntBound.Bounds; }
            }

            #endregion
        }

        #endregion // BoundedItems
    }
}
