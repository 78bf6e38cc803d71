using System.Windows.Forms;

namespace GalroRo.BatchFileRename.WinGUI
{
	/// <summary>
	/// A tool strip drawn without its border line, so it blends into the panel it sits in
	/// </summary>
	public class BlankToolStrip : ToolStrip
	{
		public BlankToolStrip()
		{
			this.Renderer = new BlankRenderer();
		}

		private class BlankRenderer : ToolStripSystemRenderer
		{
			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
			}
		}
	}
}
