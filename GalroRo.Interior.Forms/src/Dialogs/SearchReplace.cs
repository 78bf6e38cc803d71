/*
 * Holds find and replace options for a modeless dialog and builds the search Regex from them. Show
 * creates the form and pushes the stored options into it. After that, options are pulled back
 * lazily: whenever the form's ChangeVersion differs from the version last recorded, and always
 * when the form is closing. The Fire methods raise SearchAction so the host can do the searching.
 * The host then calls GetSearchRegex, which syncs with the form first and rebuilds the cached
 * expression if it was cleared. Setters for options that shape the pattern clear that cache;
 * replacement options leave it alone.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.ComponentModel;

using GalroRo.Interior.Forms.Collections;
using GalroRo.Interior.Text.Common;

namespace GalroRo.Interior.Forms.Dialogs
{
	public class SearchReplace
	{
	#region Embedded Types

		public class SearchActionEventArgs:EventArgs
		{
			private Action actEvent;
			internal SearchActionEventArgs(Action actEvent)
			{
				this.actEvent = actEvent;
			}

			public Action SearchAction
			{
				get {return actEvent;}
			}

			public enum Action
			{
				FindNext,
				Replace,
				ReplaceAll
			}
		}

		public delegate void SearchActionDelegate(object sender, SearchActionEventArgs saeaArguments);

		/// <summary>
		/// Wraps the ArgumentException thrown by an invalid pattern, keeping it as the inner
		/// exception.
		/// </summary>
		public class FindExpressionException:ApplicationException 
		{
			public FindExpressionException(string strMessage, System.ArgumentException expRegex):base(strMessage, expRegex)
			{}
		}
		
	#endregion

	#region Public Types

		public enum Scope
		{
			Document,
			Selection
		}

		public enum Meathod 
		{
			Normal,
			WildCard,
			RegEx
		}

		public enum Direction 
		{
			Up,
			Down
		}

	#endregion


	#region Public Events

		public event SearchActionDelegate SearchAction
		{
			add {eventSearchAction += value;}
			remove {eventSearchAction -= value;}
		}
		private event SearchActionDelegate eventSearchAction;

		protected virtual void OnSearchAction(SearchActionEventArgs saeaArguments)
		{
			if (eventSearchAction != null)
			{
				// The form is read only when a handler exists, so handlers see the dialog's
				// current options; with no subscribers the Fire methods do nothing at all.
				Form_ReadUpdate();
				eventSearchAction(this, saeaArguments);
			}
		}

		
		public event EventHandler DialogOpened
		{
			add {eventDialogOpened += value;}
			remove {eventDialogOpened -= value;}
		}
		private event EventHandler eventDialogOpened;

		protected virtual void OnDialogOpened(EventArgs e)
		{
			if(eventDialogOpened != null)
				eventDialogOpened(this,e);
		}

		
		public event EventHandler DialogClosed
		{
			add {eventDialogClosed += value;}
			remove {eventDialogClosed -= value;}
		}
		private event EventHandler eventDialogClosed;

		protected virtual void OnDialogClosed(EventArgs e)
		{
			if(eventDialogClosed != null)
				eventDialogClosed(this,e);
		}

	#endregion


	#region Member Variables

		private SearchReplace_Form srfCurrent = null;
		/// <summary>
		/// -1 marks "no snapshot taken"; Hide resets to it, and Form_HasChanged only compares while
		/// a form exists.
		/// </summary>
		private int	nFormVersion = -1;
		/// <summary>
		/// Cached pattern. Form_Read and the pattern option setters clear it, and the next
		/// GetSearchRegex call rebuilds it from the current options.
		/// </summary>
		private Regex reSearchExp = null;

		private string strFindWhat = string.Empty;
		private string strFindWhatMRU = string.Empty;
		private bool bReplaceEnabled = false;
		private string strReplaceWith = string.Empty;
		private string strReplaceWithMRU = string.Empty;

		private Scope scopeSearch = Scope.Document;
		private string strSearchIn = string.Empty;
		private bool bWholeWordOnly = false;
		private bool bMatchCase = false;
		private Meathod meathodSearch = Meathod.Normal;
		private Direction directionSearch = Direction.Down;

	#endregion

	#region Constructors and Cleanup

		public SearchReplace()
		{}

	#endregion


	#region Form Methods

		public bool IsDialogVisible()
		{
			if (srfCurrent != null)
				return srfCurrent.Visible;
			else
				return false;
		}

		public void Show(Form frmParent)
		{
			if (srfCurrent == null)
			{
				// A second Show reuses the open form and only activates it; DialogOpened is raised
				// before the options are written and the form is shown.
				srfCurrent = new SearchReplace_Form(this);
				srfCurrent.Owner = frmParent;

				OnDialogOpened(EventArgs.Empty);

				Form_Write();

				srfCurrent.Closing += new CancelEventHandler(srfCurrent_Closing);
				srfCurrent.Closed += new EventHandler(srfCurrent_Closed);

				srfCurrent.Show();
			}

			srfCurrent.Activate();			
		}

		public void Activate()
		{
			if (srfCurrent != null)
				srfCurrent.Activate();
		}

		public void Hide()
		{
			// Closing the form runs the Closing handler, which reads the options back, and the
			// Closed handler, which clears srfCurrent and raises DialogClosed.
			if (srfCurrent != null)
				srfCurrent.Close();

			srfCurrent = null;
			nFormVersion = -1;
		}

	#endregion


	#region Action Methods

		public void FireFindNext()
		{
			OnSearchAction(new SearchActionEventArgs(SearchActionEventArgs.Action.FindNext));
		}

		public void FireReplace()
		{
			OnSearchAction(new SearchActionEventArgs(SearchActionEventArgs.Action.Replace));
		}

		public void FireReplaceAll()
		{
			OnSearchAction(new SearchActionEventArgs(SearchActionEventArgs.Action.ReplaceAll));
		}
			
	#endregion


	#region Public Properties

		public string FindWhat
		{
			get {return strFindWhat;}
			set {strFindWhat = value; reSearchExp = null;}
		}

		public string FindWhatMRU
		{
			get {return strFindWhatMRU;}
			set 
			{
				strFindWhatMRU = value;
				// Setting the list also makes its top entry the current find text; setting
				// FindWhat alone leaves the list untouched.
				strFindWhat = MRUList.GetTop(strFindWhatMRU);
				reSearchExp = null;
			}
		}


		public bool ReplaceEnabled
		{
			get {return bReplaceEnabled;}
			set {bReplaceEnabled = value;}
		}

		public string ReplaceWith
		{
			get {return strReplaceWith;}
			set {strReplaceWith = value;}
		}

		public string ReplaceWithMRU
		{
			get {return strReplaceWithMRU;}
			set
			{
				strReplaceWithMRU = value;
				strReplaceWith = MRUList.GetTop(strReplaceWithMRU);
			}
		}

		public string ReplaceWithExp 
		{
			get 
			{
				switch (meathodSearch) 
				{
					case Meathod.Normal:
					case Meathod.WildCard:
						return strReplaceWith;

					case Meathod.RegEx:
						// Each backslash in Format.LineBreakExpression is doubled so it matches
						// literally; matches become Environment.NewLine, and Regex.Unescape then
						// turns escape sequences into their characters.
						Regex rLineBreak = new Regex(Format.LineBreakExpression.Replace("\\", "\\\\"));
						return Regex.Unescape(rLineBreak.Replace(strReplaceWith, Environment.NewLine));
				}

				// Reached only for a value outside the three named methods.
				return strReplaceWith;
			}
		}


		public Scope SearchScope
		{
			get {return scopeSearch;}
			set {scopeSearch = value;}
		}

		public string SearchIn
		{
			get {return strSearchIn;}
			set {strSearchIn = value;}
		}

		public bool WholeWordOnly
		{
			get {return bWholeWordOnly;}
			set {bWholeWordOnly = value; reSearchExp = null;}
		}

		public bool MatchCase
		{
			get {return bMatchCase;}
			set {bMatchCase = value; reSearchExp = null;}
		}

		public Meathod SearchMeathod
		{
			get {return meathodSearch;}
			set {meathodSearch = value; reSearchExp = null;}
		}

		public Direction SearchDirection
		{
			get {return directionSearch;}
			// Direction is part of the cached pattern because Up adds RegexOptions.RightToLeft.
			set {directionSearch = value; reSearchExp = null;}
		}


		public Regex GetSearchRegex()
		{
			// Syncing first matters: reading the form clears the cache, so edits made in the
			// dialog produce a new expression. Example: Normal mode, FindWhat "a.b", WholeWordOnly
			// true and MatchCase false gives the pattern "\ba\.b\b" with Multiline, Compiled and
			// IgnoreCase.
			Form_ReadUpdate();

			if (reSearchExp == null)
			{
				//	set the expresion and regex values
				string strExpression = string.Empty;
				RegexOptions reFlags = RegexOptions.Multiline | RegexOptions.Compiled;

				switch(meathodSearch)
				{
					case Meathod.Normal:
						if (bWholeWordOnly)
							strExpression = "\\b" + Regex.Escape(strFindWhat) + "\\b";
						else
							strExpression = Regex.Escape(strFindWhat);
						break;

					case SearchReplace.Meathod.WildCard:
						// WildCard mode ignores WholeWordOnly.
						strExpression = GalroRo.Interior.Text.StringExtensions.WildCardToRegexString(strFindWhat);
						break;

					case SearchReplace.Meathod.RegEx:
						// RegEx mode uses the find text as the pattern itself, after swapping the
						// line-break expression for Environment.NewLine.
						strExpression = new Regex(Format.LineBreakExpression.Replace("\\","\\\\")).Replace(strFindWhat, Environment.NewLine);
						break;
				}

				if (bMatchCase == false)
					reFlags |= RegexOptions.IgnoreCase;


				if (directionSearch == Direction.Up)
					reFlags |= RegexOptions.RightToLeft;


				try 
				{
					// If construction throws, reSearchExp stays null, so the next call tries to
					// build the pattern again.
					reSearchExp = new Regex(strExpression, reFlags);
				}
				catch (ArgumentException expException)
				{
					throw new FindExpressionException("There is an error in the find expression.",expException);
				}
			}

			return reSearchExp;
		}


	#endregion


	#region Event Handlers

		private void srfCurrent_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = false;	//	don't cancel the form close request
			Form_Read();
		}

		private void srfCurrent_Closed(object sender, EventArgs e)
		{
			// srfCurrent is still set here even during Hide, since Hide clears it only after Close
			// returns; focus goes back to the owner.
			if (srfCurrent != null)
				srfCurrent.Owner.Activate();

			srfCurrent = null;

			OnDialogClosed(EventArgs.Empty);
		}

	#endregion


	#region Form Synchronization

		private bool Form_HasChanged() 
		{
			if (srfCurrent != null) 
			{
				if (nFormVersion != srfCurrent.ChangeVersion)
					return true;
			}

			return false;
		}

		private void Form_Write()
		{
			if (srfCurrent != null) 
			{
				// The version is recorded so that the next Form_ReadUpdate reads the form only if
				// the user has edited it since.
				nFormVersion = srfCurrent.ChangeVersion;

				srfCurrent.FindWhatMRU		= strFindWhatMRU;
				srfCurrent.FindWhat			= strFindWhat;
				srfCurrent.ReplaceWithMRU	= strReplaceWithMRU;
				srfCurrent.ReplaceWith		= strReplaceWith;
				srfCurrent.SearchScope		= scopeSearch;
				srfCurrent.WholeWordOnly	= bWholeWordOnly;
				srfCurrent.MatchCase		= bMatchCase;
				srfCurrent.SearchMeathod	= meathodSearch;
				srfCurrent.SearchDirection	= directionSearch;
			}
		}

		private void Form_ReadUpdate() 
		{
			if (Form_HasChanged() == true)
				Form_Read();
		}

		private void Form_Read() 
		{
			if (srfCurrent != null) 
			{
				strFindWhat		= srfCurrent.FindWhat;
				strFindWhatMRU	= srfCurrent.FindWhatMRU;
				strReplaceWith  = srfCurrent.ReplaceWith;
				strReplaceWithMRU = srfCurrent.ReplaceWithMRU;
				scopeSearch		= srfCurrent.SearchScope;
				bWholeWordOnly	= srfCurrent.WholeWordOnly;
				bMatchCase		= srfCurrent.MatchCase;
				meathodSearch	= srfCurrent.SearchMeathod;
				directionSearch = srfCurrent.SearchDirection;

				nFormVersion	= srfCurrent.ChangeVersion;

				// Cleared on every read, even when the pattern options are unchanged.
				reSearchExp		= null;
			}
		}

	#endregion

	}
}
