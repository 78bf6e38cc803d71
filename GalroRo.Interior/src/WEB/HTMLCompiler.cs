using System.IO;
using System.Web.UI;

namespace GalroRo.Interior.WEB
{
	/// <summary>
	/// Base of classes that build an HTML document with an HtmlTextWriter (Output); GetBody
	/// returns what was written.
	/// </summary>
	public abstract class HTMLCompiler
	{
		private readonly StringWriter m_swBody = new StringWriter();
		private readonly HtmlTextWriter m_htwOutput;

		protected HTMLCompiler()
		{
			m_htwOutput = new HtmlTextWriter(m_swBody);
		}

		/// <summary>The writer the document is built with.</summary>
		protected HtmlTextWriter Output
		{
			get { return m_htwOutput; }
		}

		/// <summary>The HTML written so far.</summary>
		public string GetBody()
		{
			m_htwOutput.Flush();
			return m_swBody.ToString();
		}
	}
}
