using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GalroRo.Interior.Forms.Data
{
	/// <summary>
	/// This class is a wrapper around the Print Document class.  The Print Document class allows page layout, but the grid
	/// print accepts a datagrid control and creates a quick dialog and print document for it.  This prints the datagrids data
	/// and takes into account the column widths.  It also allows preview.  If the document is long it prints several pages until
	/// the datagrid has been wholly formatted.
	/// </summary>
	public class DataGridPrint : PrintDocument
	{
		private DataTable m_dtTable;
		private Font		m_fontRow;
		private Font		m_fontRowHeader;
		private Font		m_fontHeader = null;
		private int			m_nCurPage;
		private int			m_nCurRow;
		private DataGrid	m_dgSource = null;
		private int []		m_anColWidths = null;
		private float		m_flScaling;
		
		/// <summary>
		/// Constructor.  Prepares the class for use.
		/// </summary>
		/// <param name="dgSource">The data grid control to print.</param>
		public DataGridPrint(DataGrid dgSource)
		{
			//save the datagrid
			m_dgSource = dgSource;
		}

		/// <summary>
		/// The event that is called when printing starts.  It resets variables, gets references
		/// to the selected font, and the data table in the datasource of the grid.
		/// </summary>
		/// <param name="ev">Parameters from the printer class.</param>
		protected override void OnBeginPrint(PrintEventArgs ev)
		{
			// Reset the page counter
			m_nCurPage = 1;
			// The row cursor must restart at zero because a preview and a later print reuse this
			// object; otherwise the second job would start past the last row.
			m_nCurRow = 0;

			// Reset the column width array
			m_anColWidths = null;

			// Scaling is only assigned when the table is wider than the page, so it has to drop
			// back to 1 here or a narrow table would inherit the last job's factor.
			m_flScaling = 1.0f;    

			// Use the datatable to gather information on the source of the datagrid
			m_dtTable = (DataTable)m_dgSource.DataSource;
    
			// Create the printer fonts, one for headers one for rows
			m_fontRow		= new Font(m_dgSource.Font.Name, 10);
			// The header row uses the same 10-point size as data rows, so the single row height
			// measured from m_fontRow fits both.
			m_fontRowHeader = new Font(m_dgSource.Font.Name, 10, FontStyle.Bold);
			m_fontHeader	= new Font(m_dgSource.Font.Name, 12, FontStyle.Bold);
		}

		/// <summary>
		/// Prints an individual page.  If the table does not fit completely on the first page more pages are printed and the
		/// event is called again.
		/// </summary>
		/// <param name="ev">The graphics to print to, and information about the area to print to</param>
		protected override void OnPrintPage(PrintPageEventArgs ev)
		{
			// Space taken by banners is measured in the page units of MarginBounds, before any
			// scaling is applied.
			float flTopUsed = 0;
			float flBottomUsed = 0;
  
			// Calculate the column widths if they have not been done.  Because we calculate the widths the pages
			// after the first may have larger or smaller columns, this is an option that  has to be changed some other way
			if (m_anColWidths  == null)
			{
				float flTableWidth = 0;

				// Calculate the column widths and add them up
				m_anColWidths  = MeasureColumnWidths(ev.Graphics, m_dtTable);
				// Widths are measured once per job over every row, so all pages share one layout
				// and one scale. For example, columns of 300, 400 and 200 total 900; a
				// MarginBounds width of 650 gives a scaling of 650 / 900, about 0.72.
				foreach(int nWidth in m_anColWidths )
					flTableWidth += nWidth;

				// If the width is more than the page width, find what percentage rows and columns need to be
				// scaled down by to make the page
				if (flTableWidth > ev.MarginBounds.Width)
					m_flScaling = ev.MarginBounds.Width / flTableWidth;
			}

			// Print headers
			flTopUsed		+= PrintPageHeader(ev);					// Every page
			// m_nCurPage starts at 1 in OnBeginPrint and is incremented after each page, so this
			// runs only for the first page.
			if (m_nCurPage == 1)
				flTopUsed	+= PrintDocumentHeader(ev, flTopUsed);	// First page only
			// The page header and footer are drawn before ScaleTransform, so they stay full size
			// and full width whatever the table scaling is.
			flBottomUsed	+= PrintPageFooter(ev);					// Footers last

			// Perform scaling.  This causes all drawing to be scaled by a factor between 0 and 1, essentially producing
			// a smaller view.  This view is used if the table row widths are longer than the page width
			ev.Graphics.ScaleTransform(m_flScaling, m_flScaling);


			// Check to see if there are more pages to be printed (the event is called again)
			ev.HasMorePages = PrintPageBody(ev, flTopUsed, flBottomUsed);
			// This comes after the footer has been drawn, so the footer shows this page's number
			// and the next page gets the next one.
			m_nCurPage++;
		}

		/// <summary>
		/// This event is called on the last page of the document, and resets all the control variables
		/// </summary>
		/// <param name="ev">Parameters and methods of the printer class</param>
		protected override void OnEndPrint(PrintEventArgs ev)
		{  
			// This resets state so the next job starts from scratch, even if OnBeginPrint were
			// changed.
			m_nCurPage = 0;
			m_nCurRow = 0;
			m_anColWidths = null;  
			m_flScaling = 1;

			// Release our copy of the dta table
			m_dtTable = null;

			// Release the fonts
			m_fontRow = null;
			m_fontRowHeader = null;
			m_fontHeader = null;
		}

		/// <summary>
		/// Prints the header of the document. A stylish beveled rectangle is surrounding it.
		/// </summary>
		/// <param name="ev">Graphics and coordinates to use for drawing</param>
		/// <returns>The top coordinate relative to margins supplied that has been used (how far down the page it goes)</returns>
		private float PrintPageHeader(PrintPageEventArgs ev)
		{
			// The banner is 40 units high, and the caller reserves 50 because of the 10-unit gap
			// returned below it.
			float flHeight = 40;
			RectangleF rcBanner = new RectangleF();

			StringFormat sfBanner = new StringFormat();

			// Assign the properties of the banner
			rcBanner.X = ev.MarginBounds.Left - 10;
			// The banner overhangs each margin by 10 units, with X at Left - 10 and the width
			// grown by 20.
			rcBanner.Y = ev.MarginBounds.Top;
			rcBanner.Height	= flHeight;
			rcBanner.Width = ev.MarginBounds.Width + 20;

			// Draw the beveled rectangle
			DrawBeveledRect(ev.Graphics, rcBanner, 4, true);
  
			// Print the text
			sfBanner.Alignment     = StringAlignment.Center;
			sfBanner.LineAlignment = StringAlignment.Center;
			ev.Graphics.DrawString("Fabrikam User List", m_fontHeader, Brushes.Black, rcBanner, sfBanner);

			return flHeight + 10;
		}

		/// <summary>
		/// This function allows for extra features at the top of the document, for example copyright notices etc.
		/// </summary>
		/// <param name="ev">Parameters and methods from the printer class</param>
		/// <param name="flTopUsed">Variables showing what has been done on the page</param>
		/// <returns>The height used by the document header</returns>
		private float PrintDocumentHeader(PrintPageEventArgs ev, float flTopUsed)
		{
			float flHeight = 0;

			return flHeight;
		}

		/// <summary>
		/// Prints the body of the page.  This is called by OnPrintPage and prints the column headers and
		/// as many rows of the datagrid as fit in the space left by headers and footers.
		/// </summary>
		/// <param name="ev">Parameters and methods of the printer class</param>
		/// <param name="flTopUsed">The area of the form used by headers</param>
		/// <param name="flBottomUsed">The area of the form used by footers</param>
		/// <returns>True if the method terminated because there was not enough space</returns>
		private bool PrintPageBody(PrintPageEventArgs ev, float flTopUsed, float flBottomUsed)
		{
			RectangleF rcDrawer = new RectangleF();
			RectangleF rcBody   = new RectangleF();
			float flRowHeight;

			// Rectangle for the usable area of the page after the header is removed
			rcBody.X	   = ev.MarginBounds.Left / m_flScaling;
			rcBody.Y	   = (ev.MarginBounds.Top + flTopUsed) / m_flScaling;
			rcBody.Height  = (ev.MarginBounds.Height - (flTopUsed + flBottomUsed)) / m_flScaling;
			rcBody.Width   = ev.MarginBounds.Width / m_flScaling;

			// Rectangle to draw the grid into, we start it as one row high
			flRowHeight    = m_fontRow.GetHeight(ev.Graphics);
			rcDrawer.X	   = rcBody.Left;
			rcDrawer.Y	   = rcBody.Top;
			// The column header row is the same height as a data row and is repeated at the top of
			// every page.
			rcDrawer.Height = flRowHeight;
 
			// Loop through each column and print it, keep track of the row width
			foreach(DataColumn dcCol in m_dtTable.Columns)
			{
				// Measure the column
				rcDrawer.Width = m_anColWidths[dcCol.Ordinal];

				// Draw the rectangle of the column
				DrawBeveledRect(ev.Graphics, rcDrawer, 2, true);
				// Draw the column
				ev.Graphics.DrawString(dcCol.ColumnName, m_fontRowHeader, Brushes.Black, rcDrawer);

				// Move the x position of the drawer
				rcDrawer.X += m_anColWidths[dcCol.Ordinal];
			}

			// Move to the next row
			rcDrawer.Y += flRowHeight;

			// Loop for as many rows as we can fit
			while ((rcDrawer.Y + flRowHeight) < rcBody.Bottom && m_nCurRow < m_dtTable.DefaultView.Count)
			{
				// Revert to the left hand side of the writing zone
				rcDrawer.X = rcBody.Left;

				// Loop for each column
				foreach(DataColumn dcColumn in m_dtTable.Columns)
				{
					rcDrawer.Width = m_anColWidths[dcColumn.Ordinal];
					ev.Graphics.DrawRectangle(Pens.DarkGray, rcDrawer.X, rcDrawer.Y, rcDrawer.Width, rcDrawer.Height);
					// Cell text is read from the table's default view, which holds the rows in the
					// grid's order, so a table style may leave out or reorder columns.
					ev.Graphics.DrawString(m_dtTable.DefaultView[m_nCurRow][dcColumn.Ordinal].ToString(), m_fontRow, Brushes.Black, rcDrawer);
					rcDrawer.X += m_anColWidths[dcColumn.Ordinal];
				}
				// The loop stops before any row whose bottom would reach rcBody.Bottom. m_nCurRow
				// is a field, so the next page resumes at the first row not yet printed.
				rcDrawer.Y += flRowHeight;

				// Next row
				m_nCurRow++;
			}

			// This outline uses scaled coordinates, so it falls on the unscaled body area between
			// the header and the footer.
			ev.Graphics.DrawRectangle(Pens.Black, rcBody.X, rcBody.Y, rcBody.Width, rcBody.Height);

			// If we are not finished, we need more pages
			return m_nCurRow < m_dtTable.DefaultView.Count; 
		}

		/// <summary>
		/// This function allows for extra features at the bottom of the document, for example the printing
		/// of totals in tables.
		/// </summary>
		/// <param name="ev">Parameters and methods from the printer class</param>
		/// <param name="flBottomUsed">Variables showing what has been done on the page</param>
		/// <returns>A float</returns>
		private float PrintDocumentFooter(PrintPageEventArgs ev, float flBottomUsed)
		{
			float flHeight = 0;

			return flHeight;
		}

		/// <summary>
		/// Prints the footer of the page, a stylish beveley rectangle with the page number inside it.
		/// </summary>
		/// <param name="ev">Graphics and coordinates to use for drawing</param>
		/// <returns>The top coordinate relative to margins supplied that has been used (how much space from the bottom)</returns>
		private float PrintPageFooter(PrintPageEventArgs ev)
		{
			float flHeight = 40;
			RectangleF rcBanner = new RectangleF();
   
			string strPageNum = "";
			StringFormat sfPageNum = new StringFormat();

			// Assign the properties of the banner
			rcBanner.X = ev.MarginBounds.Left - 10;
			// The footer sits on the bottom margin, and its 40 units plus a 10-unit gap are
			// removed from the body height.
			rcBanner.Y = ev.MarginBounds.Bottom - flHeight;
			rcBanner.Height = flHeight;
			rcBanner.Width = ev.MarginBounds.Width + 20;

			// Draw the beveled rectangle
			DrawBeveledRect(ev.Graphics, rcBanner, 4, true);

			// Print the text
			strPageNum = "Page - " + m_nCurPage;
			sfPageNum.Alignment     = StringAlignment.Center;
			sfPageNum.LineAlignment = StringAlignment.Center;
			ev.Graphics.DrawString(strPageNum, m_fontHeader, Brushes.Black, rcBanner, sfPageNum);

			return flHeight + 10;
		}

		/// <summary>
		/// Preforms measurements of the column widths
		/// </summary>
		/// <param name="grColumns">The graphics to measure the columns use</param>
		/// <param name="dtTable">A pointer to the datatable to measure</param>
		/// <returns>An array of all coloumn widths</returns>
		private int[] MeasureColumnWidths(Graphics grColumns, DataTable dtTable)
		{
			// There is one width per column, indexed by DataColumn.Ordinal.
			int [] anColWidths = new int[dtTable.Columns.Count];
			Array.Clear(anColWidths, 0, anColWidths.Length);

			// Loop through rows and columns, find out which rows are wide\narrower and keep track of the widest
			// Over time this will adjust the widths of the rows according to the width of the widest columns
			// This means that the first page will be formatted according to width of the widest 'page fulls ' of rows.  This is
			// an aggressive optimization and can be changed a number of ways
			int nCurWidth;
			foreach(DataRow drRow in dtTable.Rows)
			{
				if (drRow.RowState == DataRowState.Deleted)
					continue;
				foreach(DataColumn dcCol in dtTable.Columns)
				{
					// Widths are truncated to whole units, and cost grows with rows times columns
					// because every cell is measured.
					nCurWidth = (int)grColumns.MeasureString(drRow[dcCol].ToString(), m_fontRow).Width;
					if (nCurWidth > 0 && nCurWidth > anColWidths[dcCol.Ordinal])
						anColWidths[dcCol.Ordinal] = nCurWidth;
				}
			}

			// This loop just checks the column headers
			foreach(DataColumn dcCol in dtTable.Columns)
			{  			
				nCurWidth = (int)grColumns.MeasureString(dcCol.ColumnName, m_fontRowHeader).Width;
				// A header only widens a column that already has a non-zero cell width. A column
				// whose cells all measure zero keeps a width of zero.
				if (anColWidths[dcCol.Ordinal] > 0 && nCurWidth > anColWidths[dcCol.Ordinal])
					anColWidths[dcCol.Ordinal] = nCurWidth;
			}
  
			return anColWidths;
		}

		/// <summary>
		/// This function gets a rectangle and draws it with a beveled effect onto a graphics canvas.
		/// </summary>
		/// <param name="grDraw">The graphics to draw the bevel on</param>
		/// <param name="rcBeveled">The rectangle to draw the bevel around</param>
		/// <param name="nBevel">The width of the bevel</param>
		/// <param name="bOutline">Whether to outline the rectangle</param>
		public void DrawBeveledRect(Graphics grDraw, RectangleF rcBeveled, int nBevel, bool bOutline)
		{
			// Six points trace an L-shaped band: the outer bottom-left, top-left and top-right
			// corners, then back along the inner edge inset by nBevel.
			PointF[] aptPts = new PointF[6];

			// Move to the top left of hte rectangle
			aptPts[0].X = rcBeveled.Left;
			aptPts[0].Y = rcBeveled.Bottom;

			aptPts[1].X = rcBeveled.Left;
			aptPts[1].Y = rcBeveled.Top;

			aptPts[2].X = rcBeveled.Right;
			aptPts[2].Y = rcBeveled.Top;

			aptPts[3].X = rcBeveled.Right  - nBevel;
			aptPts[3].Y = rcBeveled.Top    + nBevel;

			aptPts[4].X = rcBeveled.Left   + nBevel;
			aptPts[4].Y = rcBeveled.Top	   + nBevel;

			aptPts[5].X = rcBeveled.Left   + nBevel;
			aptPts[5].Y = rcBeveled.Bottom - nBevel;

			// Draw the top left parts of the bevel
			grDraw.FillPolygon(new SolidBrush(Color.FromArgb(192, 192, 192)), aptPts);


			// Move to the bottom right of the rectangle
			aptPts[0].X = rcBeveled.Right;
			aptPts[0].Y = rcBeveled.Top;

			aptPts[1].X = rcBeveled.Right;
			aptPts[1].Y = rcBeveled.Bottom;

			aptPts[2].X = rcBeveled.Left;
			aptPts[2].Y = rcBeveled.Bottom;

			aptPts[3].X = rcBeveled.Left   + nBevel;
			aptPts[3].Y = rcBeveled.Bottom - nBevel;

			aptPts[4].X = rcBeveled.Right  - nBevel;
			aptPts[4].Y = rcBeveled.Bottom - nBevel;

			aptPts[5].X = rcBeveled.Right  - nBevel;
			aptPts[5].Y = rcBeveled.Top    + nBevel;

			// Draw the bottom right parts of the bevel
			grDraw.FillPolygon(new SolidBrush(Color.FromArgb(64, 64, 64)), aptPts);

			// Draw the background gray of the internal part
			RectangleF rcInternal = new RectangleF();

			// The face is inset by the bevel on every side. A 100 x 40 rectangle with a bevel of 4
			// gets a 92 x 32 face at (4, 4).
			rcInternal.X	 = rcBeveled.Left + nBevel;
			rcInternal.Y	 = rcBeveled.Top  + nBevel;
			rcInternal.Width  = rcBeveled.Width  - 2 * nBevel;
			rcInternal.Height = rcBeveled.Height - 2 * nBevel;

			grDraw.FillRectangle(new SolidBrush(Color.FromArgb(128, 128, 128)), rcInternal);

			// Outline in black
			if (bOutline)
				grDraw.DrawRectangle(Pens.Black, rcBeveled.X, rcBeveled.Y, rcBeveled.Width, rcBeveled.Height);
		} 

	}
}
