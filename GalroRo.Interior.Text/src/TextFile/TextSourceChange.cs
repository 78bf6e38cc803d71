using System;

namespace GalroRo.Interior.Text.TextFile
{
	/// <summary>
	/// What changed in an ITextSource: the lines from FirstLine up to, not including, LastLine.
	/// </summary>
	public class TextSourceChange : EventArgs
	{
		public enum Action
		{
			Added,
			Reset
		}

		private Action _actChange;
		private int _nFirstLine;
		private int _nLastLine;

		public TextSourceChange( Action actChange, int nFirstLine, int nLastLine )
		{
			_actChange = actChange;
			_nFirstLine = nFirstLine;
			_nLastLine = nLastLine;
		}

		public Action Change { get { return _actChange; } }
		public int FirstLine { get { return _nFirstLine; } }
		public int LastLine { get { return _nLastLine; } }
	}
}
