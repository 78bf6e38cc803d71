/*
 * Wires the main window's controls to the rename engine and keeps the grid, the rule list and the
 * status in step with it. Toolbar and menu clicks add rules to the current file set's rule set,
 * change the file mark mode, or start help, browsing and renaming. Refresh, tag-loading and
 * rule-application events can arrive off the GUI thread, so each handler re-invokes itself on the
 * form's thread before touching controls. A refresh detaches the grid from m_blstFiles and rebinds
 * it when the refresh ends; rules are then applied, tags start loading, and rules are applied
 * again once tags are loaded. During a refresh or a rename, mark-changed events are held and
 * released afterwards, so the mark count is only recomputed once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using GalroRo.ApplicationCore.Forms.Dialogs;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.Forms.Extensions;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.Text;

using BatchFileRename.Engine.Events;
using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
	/// <summary>
	/// Main window of the batch file rename utility.
	/// </summary>
	public partial class Form_Main : Form
	{
		#region Tool Bar

		private void tsbAbout_Click(object sender, EventArgs e)
		{
			// The dialog is disposed when the block ends, after the modal ShowDialog has returned.
			using (AboutDialog dlgAbout = new AboutDialog())
			{
				StringBuilder sbMessage = new StringBuilder();
				String strCompanyAnchor;
				String strProductAnchor;
				// One online location supplies the product and company anchors, the web link and
				// the contribution URL, so all of them point at the same place.
				GalroRo.ApplicationCore.Common.Product.OnlineLocation olLocation = ExecutionContext.Current.GetOnlineLocation();

				strCompanyAnchor = olLocation.MakeCompanyAnchor("Example Software");
				strProductAnchor = olLocation.MakeProductAnchor(dlgAbout.AboutText.Name);

				// The message is HTML: each paragraph is a <p> element, and the product name
				// appears as an anchor wherever it is mentioned.
				sbMessage.Append("<br><p>Thank you for using the ");
				sbMessage.Append(strProductAnchor);
				sbMessage.AppendLine(" utility. Feel free to use it as you wish; I hope that it will be useful to you.</p>");
				sbMessage.Append("<p>The ");
				sbMessage.Append(strProductAnchor);
				sbMessage.AppendLine(" utility has been designed to be simple and efficient to use, but if you have any suggestions please feel free to contact me by visiting the WEB site below, or using the feedback tab.</p>");
				sbMessage.Append("<p>To check for updates please visit ");
				sbMessage.Append(strCompanyAnchor);
				sbMessage.AppendLine(".</p>");
				sbMessage.Append("<p>");
				sbMessage.Append(strProductAnchor);
				sbMessage.Append(" uses <a href='http://www.UltraID3Lib.com'>UltraID3Lib</a>, an MP3 ID3 Tag Editor and MPEG Info Reader Library");
				sbMessage.Append("Copyright 2002 - 2010 <a href='http://www.HundredMilesSoftware.com'>Hundred Miles Software</a> (Sam Sample)</p>");

				dlgAbout.HTMLMessage = sbMessage.ToString();
				// The logo is the form's own icon, converted to a bitmap.
				dlgAbout.AboutLogo = Icon.ToBitmap();
				dlgAbout.InternetLocation = olLocation;
				dlgAbout.LogLocation = ExecutionContext.Current.UserDataPath;
				dlgAbout.ShowDialog(this);
			} // AboutDialog

			// Brings the main window back to the front after the modal dialog closes.
			Activate();
		} // tsbAbout_Click

		private void tsbPaypal_Click(object sender, EventArgs e)
		{
			GalroRo.ApplicationCore.Common.Product.OnlineLocation olLocation = ExecutionContext.Current.GetOnlineLocation();
			// With no contribution URL configured, the button does nothing.
			if (olLocation.HaveContributeURL())
			{  // Open the contribution page
				Process.Start(olLocation.ContributeURL);
			}  // Open the contribution page
		} // tsbPaypal_Click

		private void tsbHelp_Click(object sender, EventArgs e)
		{
			// Enters help mode: the help cursor shows, and capturing the mouse sends the next
			// click to the form's MouseDown handler even when it lands over a child control.
			this.Cursor = Cursors.Help;
			this.Capture = true;
		} // tsbHelp_Click

		private void Form_Main_MouseDown(object sender, MouseEventArgs e)
		{
			// Capture is true only while help mode is active, so normal clicks on the form fall
			// through untouched.
			if (this.Capture)
			{  // Help mode is active
				// The clicked control is kept in m_ctrlLastClicked, and its help ID selects the
				// topic opened in the compiled help file.
				m_ctrlLastClicked = this.GetControlUnderMouse();
				Help.ShowHelp(m_frmHelpHost, "BatchFileRename.chm", HelpNavigator.TopicId, m_hmHelpTopics.GetHelpID(m_ctrlLastClicked));
				// Restoring the cursor and releasing capture ends help mode after a single click.
				this.Cursor = Cursors.Default;
				this.Capture = false;
			}  // Help mode is active
		} // Form_Main_MouseDown

		#endregion Tool Bar

		#region Rule Menu

		private void tsmiRuleChangeCase_Click(object sender, EventArgs e)
		{
			// Each rule click appends a new rule with default settings to the current rule set;
			// the list view is filled from that rule set in CurrentFiles_RuleSetAttatched.
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_ChangeCase());
		}

		private void tsmiRuleAddSpace_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_SpaceAdd());
		}

		private void tsmiRuleRemoveSpace_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_SpaceRemove());
		}

		private void tsmiRuleTtextAdd_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_TextAdd());
		}

		private void tsmiRuleTextRemove_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_TextRemove());
		}

		private void tsmiRuleReplaceText_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_TextReplace());
		}

		/// <summary>
		/// The toolbar button and the menu item create the same rule type.
		/// </summary>
		private void tsbReplaceNumbers_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_NumbersReplace());
		}

		private void tsbReplaceDateTime_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_DateTimeReplace());
		}

		private void tsmiRuleNumbersReplaceText_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_NumbersReplace());
		}

		private void tsmiRuleDateTimeReplace_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_DateTimeReplace());
		}

		private void tsmiRulePathNameAdd_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_PathNameAdd());
		}

		private void tsmiRuleAddMusicTag_Click(object sender, EventArgs e)
		{
			Rule_FileTagAdd rNew = new Rule_FileTagAdd();
			// The music and image tag rules are one class; only Category differs.
			rNew.Category = FileDisposition.Audio;
			m_fsCurrentFiles.RuleSet.Rules.Add(rNew);
		}

		private void tsmiRuleAddImageTag_Click(object sender, EventArgs e)
		{
			Rule_FileTagAdd rNew = new Rule_FileTagAdd();
			rNew.Category = FileDisposition.Image;
			m_fsCurrentFiles.RuleSet.Rules.Add(rNew);
		}

		private void tsmiRuleAddNumbers_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_NumbersAdd());
		}

		private void tsmiRuleDateTimeAdd_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_DateTimeAdd());
		}

		private void tsmiRuleRemoveNumbers_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_NumbersRemove());
		}

		private void tsbAddTagMusic_Click(object sender, EventArgs e)
		{
			Rule_FileTagAdd rNew = new Rule_FileTagAdd();
			rNew.Category = FileDisposition.Audio;
			m_fsCurrentFiles.RuleSet.Rules.Add(rNew);
		}

		private void tsbAddTagImage_Click(object sender, EventArgs e)
		{
			Rule_FileTagAdd rNew = new Rule_FileTagAdd();
			rNew.Category = FileDisposition.Image;
			m_fsCurrentFiles.RuleSet.Rules.Add(rNew);
		}

		private void tsmiRuleSplitName_Click(object sender, EventArgs e)
		{
			m_fsCurrentFiles.RuleSet.Rules.Add(new Rule_SplitName());
		}

		private void tsbRuleDelete_Click(object sender, EventArgs e)
		{
			// The count in the prompt is the number of rows selected in the rules list.
			DialogResult drConfirm = MessageBox.Show("Are you sure you want to delete the " + lvRules.SelectedIndices.Count + " rules ?", "Action Confirmation", MessageBoxButtons.YesNo);
			if (drConfirm == DialogResult.Yes)
			{  // Delete the selected rules, last first
				// The stack is filled in the order of SelectedIndices, so the highest index is
				// popped first. Removing from the end keeps the lower indices valid: with rows 1
				// and 3 selected, row 3 goes first and row 1 still names the same rule.
				Stack stkIndices = new Stack(lvRules.SelectedIndices);
				RuleUpdates_Batch();
				while (stkIndices.Count > 0)
				{
					m_fsCurrentFiles.RuleSet.Rules.RemoveAt((int)stkIndices.Pop());
				}
			}  // Delete the selected rules, last first
		} // tsbRuleDelete_Click

		#endregion Rule Menu

		#region File Actions

		private void tsbFileActionCopyNames_Click(object sender, EventArgs e)
		{
			File_CopyNames();
		}

		private void tsbFileActionRefresh_Click(object sender, EventArgs e)
		{
			GUI_RefreshFiles();
		}

		private void tsbFileActionOpenFile_Click(object sender, EventArgs e)
		{
			File_Open(true);
		}

		private void tsbFileActionRename_Click(object sender, EventArgs e)
		{
			// -1 is passed here instead of a row index; the grid's double-click handler passes the
			// clicked row.
			File_ManualEdit(-1);
		}

		private void tsbFileActionDelete_Click(object sender, EventArgs e)
		{
			File_Delete();
		}

		private void tsbFileMarkManual_Click(object sender, EventArgs e)
		{
			m_fmmMode = FileMarkMode.Manual;
			// In Manual mode dgvFiles_CellClick toggles the marks. The column stays read-only, as in
			// the other modes, so the grid's own check box (Mono's) cannot toggle a mark back.
			dgvFiles.Columns[0].ReadOnly = true;
			GUI_Update();
		}

		private void tsbFileMarkChanged_Click(object sender, EventArgs e)
		{
			// Entering Changed mode marks the changed files at once instead of waiting for the
			// next rule pass.
			m_fmmMode = FileMarkMode.Changed;
			// In the automatic modes the mark column stays read-only; marks are only set through
			// the Mark_ methods.
			dgvFiles.Columns[0].ReadOnly = true;
			Mark_Changed(true);
			GUI_Update();
		}

		private void tsbFileMarkSelected_Click(object sender, EventArgs e)
		{
			m_fmmMode = FileMarkMode.Selected;
			dgvFiles.Columns[0].ReadOnly = true;
			// Marks are set from the current grid selection right away; dgvFiles_SelectionChanged
			// keeps them in step afterwards.
			Mark_Selection(true, true, true);
			GUI_Update();
		}

		#endregion File Actions

		#region Location

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// The browser opens at the location currently shown. The path and the file list change
			// only when the user confirms with OK.
			folderBrowserDialog.SelectedPath = llblPath.Text;
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{  // New location selected
				llblPath.Text = folderBrowserDialog.SelectedPath;
				GUI_RefreshFiles();
			}  // New location selected
		} // btnBrowse_Click

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			GUI_RefreshFiles();
		}

		private void llblPath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{  // Open the location folder
				// Starting the folder path through the shell opens it in the system file browser;
				// a path that no longer exists raises an exception.
				Process.Start(llblPath.Text);
			}  // Open the location folder
			catch (Exception excError)
			{  // Report the error
				GalroRo.Interior.Logging.Logging.WriteError("Opening location folder", excError);
				MessageBox.Show(this, "The location could not be opened for the following reason:\n\n" + excError.Message, "Location Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}  // Report the error
		} // llblPath_LinkClicked

		private void btnRename_Click(object sender, EventArgs e)
		{
			// The job list is taken from the current file set before the progress window opens.
			RenameJobCollection rjcJobs = m_fsCurrentFiles.GetRenameJobList();
			using (Form_Progress frmProgress = new Form_Progress())
			{
				// Subscribing to the job events lets the grid update row by row during the rename.
				rjcJobs.RenameBegin += new EventHandler(FileSet_BeforeRename);
				rjcJobs.RenamedFile += new RenameJobCollection.RenameFileEventHandler(FileSet_RenamedFileEvent);
				rjcJobs.RenameEnd += new EventHandler(FileSet_AfterRename);

				frmProgress.FileSet = m_fsCurrentFiles;
				frmProgress.RenameJobs = rjcJobs;
				frmProgress.HelpRequired += new HelpRequiredEventHandler<string>(Form_HelpRequired);
				// Showing the dialog modally blocks here until the rename window closes, so the
				// handlers below are removed only after the rename has ended.
				frmProgress.ShowDialog(this);
				frmProgress.HelpRequired -= new HelpRequiredEventHandler<string>(Form_HelpRequired);

				// Unsubscribing with new delegate instances works because delegates compare equal
				// by target and method.
				rjcJobs.RenameBegin -= new EventHandler(FileSet_BeforeRename);
				rjcJobs.RenamedFile -= new RenameJobCollection.RenameFileEventHandler(FileSet_RenamedFileEvent);
				rjcJobs.RenameEnd -= new EventHandler(FileSet_AfterRename);
			} // Form_Progress
			// The mark count is recomputed after the rename, because renamed files no longer count
			// as to rename.
			GUI_UpdateMarkChanged();

			Activate();
		} // btnRename_Click

		private void tsmiPathCopy_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(llblPath.Text);
		}

		private void tsmiPathPaste_Click(object sender, EventArgs e)
		{
			String strPath = Clipboard.GetText();
			// Only text naming an existing directory is accepted; any other clipboard content is
			// ignored with no message.
			if (System.IO.Directory.Exists(strPath))
			{  // Valid location pasted
				llblPath.Text = strPath;
				GUI_RefreshFiles();
			}  // Valid location pasted
		} // tsmiPathPaste_Click

		#endregion Location

		#region File Grid

		private void dgvFiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// The bounds check guards against the grid asking for rows while m_blstFiles is being
			// rebuilt. A new name longer than MAX_PATH is drawn in maroon in every column of its
			// row.
			if (e.RowIndex >= 0 && e.RowIndex < m_blstFiles.Count
				&& m_blstFiles[e.RowIndex].CurrentFile.NewNameLength > MAX_PATH)
			{  // Name is too long
				e.CellStyle.ForeColor = Color.Maroon;
			}  // Name is too long
		} // dgvFiles_CellFormatting

		private void dgvFiles_ColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
		{
			dgvFiles.AutoResizeColumn(e.ColumnIndex, DataGridViewAutoSizeColumnMode.DisplayedCells);
			// Marking the event handled replaces the grid's own divider double-click sizing with
			// sizing to displayed cells.
			e.Handled = true;
		}

		private void dgvFiles_MouseDown(object sender, MouseEventArgs e)
		{
			// -1 means no row: it is reset on every mouse down and set only when a right click
			// lands on a cell, not a header.
			_intLastRowHit = -1;
			if (e.Button == MouseButtons.Right)
			{  // Remember the row under the mouse
				DataGridView.HitTestInfo htiHit = dgvFiles.HitTest(e.X, e.Y);
				if (htiHit.Type == DataGridViewHitTestType.Cell)
				{
					_intLastRowHit = htiHit.RowIndex;
				}
			}  // Remember the row under the mouse
		} // dgvFiles_MouseDown

		private void dgvFiles_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Column 0 is the mark column; clicks on headers (row -1) and other columns are
			// ignored.
			if (e.RowIndex >= 0 && e.RowIndex < dgvFiles.Rows.Count && e.ColumnIndex == 0)
			{  // Mark column clicked
				if (m_fmmMode == FileMarkMode.Manual)
				{  // Toggle the mark
					// Toggling Marked on the row's view object changes the mark; the method
					// returns so no popup appears.
					m_blstFiles[e.RowIndex].Marked = !m_blstFiles[e.RowIndex].Marked;
					return;
				}  // Toggle the mark

				// Outside Manual mode a three-second popup beside the clicked cell explains why
				// the mark cannot be changed.
				m_puMessages.LifeSpan = TimeSpan.FromSeconds(3);
				m_puMessages.SetPosition(dgvFiles.RectangleToScreen(dgvFiles.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false)), ContentAlignment.MiddleRight, 4);
				m_puMessages.Show(this, "The Mark Mode needs to be set to Manual to be changed directly", "The File Mark cannot Be set", MessageBoxIcon.Asterisk);
			}  // Mark column clicked
		} // dgvFiles_CellClick

		private void dgvFiles_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// A double-click on the header row passes -1, the same value the toolbar rename button
			// sends.
			File_ManualEdit(e.RowIndex);
		}

		private void dgvFiles_SelectionChanged(object sender, EventArgs e)
		{
			// In Selected mode every selection change re-marks the files and refreshes the status
			// counts; the general GUI update runs in every mode.
			if (m_fmmMode == FileMarkMode.Selected)
			{  // Marks follow the selection
				Mark_Selection(true, true, false);
				GUI_UpdateStatus();
			}  // Marks follow the selection

			GUI_Update();
		} // dgvFiles_SelectionChanged

		private void dgvFiles_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// A cell value that cannot be committed is reported as a rename error. Setting
			// ThrowException to false stops the grid from rethrowing the exception after this
			// handler returns.
			MessageBox.Show(this, "The file could not be renamed for the following reason:\n\n" + e.Exception.Message, "Rename Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			e.ThrowException = false;
		}

		private void dgvFiles_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Header changes report row -1, which InvalidateRow would reject. The whole row is
			// redrawn so the other columns reflect the new value.
			if (e.RowIndex != -1)
			{
				dgvFiles.InvalidateRow(e.RowIndex);
			}
		}

		private void dgvFiles_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < m_blstFiles.Count)
			{  // Valid row
				if (e.ColumnIndex == 0)
				{  // Mark column
					// In Manual mode the mark column gets no tooltip; in the other modes the
					// tooltip explains why it cannot be clicked.
					if (m_fmmMode != FileMarkMode.Manual)
					{
						e.ToolTipText = "The mark mode is not set to Manual";
						return;
					}
				}  // Mark column
				else
				{  // Other columns
					FileListView flvFile = m_blstFiles[e.RowIndex];
					// States not listed in the switch leave the tooltip empty, so only a long-name
					// warning, if any, is shown.
					switch (flvFile.NewNameState)
					{
						case RenameFile.Status.SameName:
							e.ToolTipText = "File name will not be changed";
							break;
						case RenameFile.Status.Changed:
							e.ToolTipText = "File name will be changed from '" + flvFile.CurrentName + "' to '" + flvFile.NewName + "'";
							break;
						case RenameFile.Status.Changed_Conflict:
							e.ToolTipText = "The new name '" + flvFile.NewName + "' is in conflict with another file";
							break;
						case RenameFile.Status.Renamed:
							e.ToolTipText = "The file was renamed to '" + flvFile.NewName + "'";
							break;
						case RenameFile.Status.Renamed_Error:
							e.ToolTipText = "There was an error renaming the file to '" + flvFile.NewName + "'";
							// The error detail is added on its own line only when the file kept
							// the exception from its failed rename.
							if (flvFile.LastError != null)
							{  // Add the error detail
								e.ToolTipText += "\n";
								e.ToolTipText += flvFile.LastError.Message;
							}  // Add the error detail
							break;
					}

					// The long-name warning goes on a new line after any status text, so a row can
					// show both.
					if (m_blstFiles[e.RowIndex].CurrentFile.NewNameLength > MAX_PATH)
					{  // Name is too long
						e.ToolTipText += "\n";
						e.ToolTipText = e.ToolTipText + "WARNING: The file name is over the OS limit of " + MAX_PATH + " characters";
					}  // Name is too long
				}  // Other columns
			}  // Valid row
		} // dgvFiles_CellToolTipTextNeeded

		private void FileView_FileMarkedChanged(object sender, FileListViewCollection.FileMarkedChangedEventArgs e)
		{
			// Any change to a file's mark recalculates the mark counts and dependent controls.
			GUI_UpdateMarkChanged();
		}

		#endregion File Grid

		#region File Set Events

		private void CurrentFiles_RuleSetAttatched(object sender, RuleSetChangedEventArgs e)
		{
			// BeginUpdate stops the list from redrawing while it is cleared and refilled.
			lvRules.BeginUpdate();
			// The checked and selection handlers are detached while filling, because setting
			// Checked on new items would otherwise run lvRules_ItemChecked for every rule.
			lvRules.ItemChecked -= new ItemCheckedEventHandler(lvRules_ItemChecked);
			lvRules.SelectedIndexChanged -= new EventHandler(lvRules_SelectedIndexChanged);
			lvRules.Items.Clear();

			ListViewItem lviRule;
			Rule_Base rCurrent;
			for (int intIndex = 0; intIndex < m_fsCurrentFiles.RuleSet.Rules.Count; intIndex++)
			{  // Add each rule
				rCurrent = m_fsCurrentFiles.RuleSet.Rules[intIndex];
				lviRule = new ListViewItem();
				lviRule.Text = rCurrent.Name;
				lviRule.SubItems.Add(rCurrent.TypeName);
				// The applies-to column shows the AppliesTo value's name, passed through
				// AddSpaces.
				lviRule.SubItems.Add(rCurrent.AppliesTo.ToString().AddSpaces());
				lviRule.SubItems.Add(rCurrent.MakeDescription());
				lviRule.Checked = rCurrent.Enabled;
				// Tag keeps the rule object so a list item can be mapped back to its rule.
				lviRule.Tag = rCurrent;
				lvRules.Items.Add(lviRule);
			}  // Add each rule

			lvRules.ItemChecked += new ItemCheckedEventHandler(lvRules_ItemChecked);
			lvRules.SelectedIndexChanged += new EventHandler(lvRules_SelectedIndexChanged);
			lvRules.EndUpdate();

			// The first rule is selected after the handlers are reattached, so its selection runs
			// lvRules_SelectedIndexChanged like a user click would.
			if (lvRules.Items.Count > 0)
			{  // Select the first rule
				lvRules.Items[0].Selected = true;
				// Update forces the rules area to repaint now rather than on the next idle paint.
				scRules.Update();
			}  // Select the first rule

			GUI_Update();
			GUI_UpdateTitle();
		} // CurrentFiles_RuleSetAttatched

		private void CurrentFiles_RuleSetDetatched(object sender, RuleSetChangedEventArgs e)
		{
			lvRules.Items.Clear();
			GUI_Update();
			GUI_UpdateTitle();
		}

		private void PhysicalFiles_RefreshBegin(object sender, EventArgs e)
		{
			// Invoke is synchronous, so the engine waits until the form has handled the event.
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(PhysicalFiles_RefreshBegin), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			loadingCircle.Active = true;
			loadingCircle.Visible = true;
			// The grid is unbound so it does not read m_blstFiles while the file collection is
			// being refilled; the filter box is disabled until the refresh ends.
			dgvFiles.DataSource = null;
			cbFileFilter.Enabled = false;
			GUI_UpdateStatus();
		} // PhysicalFiles_RefreshBegin

		private void RenameFiles_BeforeRefresh(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(RenameFiles_BeforeRefresh), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			this.Cursor = Cursors.WaitCursor;
			dgvFiles.DataSource = null;
			// Mark-changed events are held until RenameFiles_AfterRefresh, so refilling the list
			// does not recount marks once per file.
			m_blstFiles.HoldMarkChangedEvents = true;
			GUI_Update();
		} // RenameFiles_BeforeRefresh

		private void RenameFiles_AfterRefresh(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(RenameFiles_AfterRefresh), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			// In Changed mode the marks are recomputed for the refreshed names before the grid is
			// bound again.
			if (m_fmmMode == FileMarkMode.Changed)
			{
				Mark_Changed(true);
			}

			loadingCircle.Active = false;
			loadingCircle.Visible = false;
			// The grid is rebound only if it is still unbound; the physical refresh end may
			// already have rebound it.
			if (dgvFiles.DataSource == null)
			{
				dgvFiles.DataSource = m_blstFiles;
			}

			dgvFiles.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
			// Mark events are released only after the marks are set, then the status shows the new
			// counts.
			m_blstFiles.HoldMarkChangedEvents = false;
			GUI_UpdateStatus();
			GUI_Update();
			this.Cursor = Cursors.Default;
		} // RenameFiles_AfterRefresh

		private void PhysicalFiles_RefreshEnd(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(PhysicalFiles_RefreshEnd), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			loadingCircle.Active = false;
			loadingCircle.Visible = false;
			if (dgvFiles.DataSource == null)
			{
				dgvFiles.DataSource = m_blstFiles;
			}

			cbFileFilter.Enabled = true;
			dgvFiles.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);

			// When directories are listed, a depth above 1 that finds nothing resets to 1. For
			// example, a depth of 3 with no matching directories becomes 1.
			if (m_fsCurrentFiles.PhysicalFiles.Count == 0
				&& m_fsCurrentFiles.PhysicalFiles.SystemFilter == PhysicalFileCollection.FileSystemFilter.Directories
				&& nudSubDirDeapth.Value > 1)
			{  // Nothing found, reset the depth
				nudSubDirDeapth.Value = 1;
			}  // Nothing found, reset the depth

			// Rules are applied to the new list first, then tag loading starts;
			// PhysicalFiles_TagUpdateEnd applies the rules again once it ends.
			m_fsCurrentFiles.RenameFiles.ApplyRules();
			m_fsCurrentFiles.LoadTagsStart();
		} // PhysicalFiles_RefreshEnd

		private void PhysicalFiles_TagUpdateBegin(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(PhysicalFiles_TagUpdateBegin), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			GUI_Update();
		} // PhysicalFiles_TagUpdateBegin

		private void PhysicalFiles_TagUpdateEnd(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(PhysicalFiles_TagUpdateEnd), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			GUI_Update();
			// Applying the rules again after the tags load recomputes the new names with the tag
			// values now available.
			m_fsCurrentFiles.RenameFiles.ApplyRules();
		} // PhysicalFiles_TagUpdateEnd

		private void RenameFiles_BeforeRulesApplied(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(RenameFiles_BeforeRulesApplied), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			this.Cursor = Cursors.WaitCursor;
		} // RenameFiles_BeforeRulesApplied

		private void RenameFiles_AfterRulesApplied(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{  // Marshal to the GUI thread
				this.Invoke(new EventHandler(RenameFiles_AfterRulesApplied), new object[] { sender, e });
				return;
			}  // Marshal to the GUI thread

			// In Changed mode the marks follow the result of each rule pass.
			if (m_fmmMode == FileMarkMode.Changed)
			{
				Mark_Changed(true);
			}

			// Only the three new-name columns are invalidated, because applying rules leaves the
			// current-name columns unchanged.
			dgvFiles.InvalidateColumn(dgvcNewFileIcon.Index);
			dgvFiles.InvalidateColumn(dgchNewFileName.Index);
			dgvFiles.InvalidateColumn(dgvhNewStateImage.Index);
			// The new-name column fits its content, but is capped at 400 pixels.
			AutoSizeColumn(dgchNewFileName, 400);
			this.Cursor = Cursors.Default;
			GUI_UpdateStatus();
		} // RenameFiles_AfterRulesApplied

		/// <summary>
		/// Sizes the column to its displayed content, but no wider than <paramref name="intMaxWidth"/>.
		/// </summary>
		/// <param name="dgvcResize">Column to resize</param>
		/// <param name="intMaxWidth">Largest allowed width</param>
		private void AutoSizeColumn(DataGridViewColumn dgvcResize, int intMaxWidth)
		{
			// The grid sizes the column to its content first: under Mono GetPreferredWidth gives only
			// the minimum width.
			dgvcResize.DataGridView.AutoResizeColumn(dgvcResize.Index, DataGridViewAutoSizeColumnMode.DisplayedCells);
			// The width read back is the content width the grid just set. For example, content
			// needing 650 pixels gives min(650, 400) = 400, while 220 stays 220.
			int intPreferredWidth = dgvcResize.Width;
			dgvcResize.Width = Math.Min(intPreferredWidth, intMaxWidth);
		} // AutoSizeColumn

		private void FileSet_BeforeRename(object sender, EventArgs e)
		{
			// Mark events are held for the whole rename and released in FileSet_AfterRename.
			m_blstFiles.HoldMarkChangedEvents = true;
		}

		private void FileSet_RenamedFileEvent(object sender, RenameJobCollection.RenameFileEventArgs e)
		{
			RenameFile rfSource = e.Item.Source;
			FileListView flvFile = rfSource.Tag as FileListView;
			// Files whose Tag holds no FileListView have no grid row to update.
			if (flvFile != null)
			{  // Redraw the renamed row
				// A renamed file (a marked one: only those are renamed) no longer counts as to rename.
				if (rfSource.NewNameState == RenameFile.Status.Renamed) m_blstFiles._DecMarkedChangeCount();
				dgvFiles.InvalidateRow(m_blstFiles.IndexOf(flvFile));
			}  // Redraw the renamed row
		} // FileSet_RenamedFileEvent

		private void FileSet_AfterRename(object sender, EventArgs e)
		{
			m_blstFiles.HoldMarkChangedEvents = false;
		}

		#endregion File Set Events

		#region Filter Options

		private void cbFileFilter_TextUpdate(object sender, EventArgs e)
		{
			// The filter follows each keystroke; setting it on the engine's rename list starts its
			// filtering.
			m_fsCurrentFiles.RenameFiles.FileFilter = cbFileFilter.Text;
		}

		private void cbFileFilter_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// SelectedItem is used because the combo box's Text can still hold the previous value
			// when this event fires.
			m_fsCurrentFiles.RenameFiles.FileFilter = (String)cbFileFilter.SelectedItem;
		}

		private void cbFileFilter_Leave(object sender, EventArgs e)
		{
			// The filter text is stored in m_mlFilters only when the box loses focus, not on every
			// keystroke.
			m_mlFilters.StoreCurrent();
		}

		private void cbAppyTo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Any text other than "Files" is treated as directories, which changes only the
			// captions and tooltips before the list is refreshed.
			if (cbAppyTo.Text == "Files")
			{  // Applying to files
				cbIncludeSubDirs.Text = "Include sub-directories";
				toolTip.SetToolTip(cbIncludeSubDirs, "Include sub-directories in the file list\n0,1,2,3,4,5,6,7,8 or 9");
				toolTip.SetToolTip(nudSubDirDeapth, "Number of levels of sub-directories to include\n0,1,2,3,4,5,6,7,8 or 9");
			}  // Applying to files
			else
			{  // Applying to directories
				cbIncludeSubDirs.Text = "Use sub-directories";
				toolTip.SetToolTip(cbIncludeSubDirs, "Use sub-directories in the file list\n0,1,2,3,4,5,6,7,8 or 9");
				toolTip.SetToolTip(nudSubDirDeapth, "Deapth of the sub-directories to include\n0,1,2,3,4,5,6,7,8 or 9");
			}  // Applying to directories

			GUI_RefreshFiles();
		} // cbAppyTo_SelectedIndexChanged

		private void cbIncludeSubDirs_CheckedChanged(object sender, EventArgs e)
		{
			// Checking or unchecking the box refreshes the list and updates the dependent
			// controls.
			GUI_RefreshFiles();
			GUI_Update();
		}

		private void nudSubDirDeapth_ValueChanged(object sender, EventArgs e)
		{
			// While sub-directories are not included, a depth change alone does not refresh the
			// list.
			if (cbIncludeSubDirs.Checked)
			{
				GUI_RefreshFiles();
			}
		}

		#endregion Filter Options
	} // Form_Main
} // GalroRo.BatchFileRename.WinGUI
