using System;

namespace GalroRo.Interior.Text.Parser
{
	/// <summary>
	/// A row holds more columns than the parser allows, the data format is possibly wrong.
	/// </summary>
	public class MaxColumnsException : Exception
	{
		public MaxColumnsException( string strMessage ) : base(strMessage)
		{
		}
	}
}
