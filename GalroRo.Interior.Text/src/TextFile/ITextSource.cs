/*
 * Disposable, read-only indexed string collection with a count and a Changed event carrying
 * TextSourceChange details.
 */
namespace GalroRo.Interior.Text.TextFile {
	using System;

	public delegate void TextSourceEvent(object sender, TextSourceChange tscInfo);

	// Define interface
	public interface ITextSource : IDisposable {
		event TextSourceEvent Changed;
		Int32 Count { get; }
		String this[Int32 nIndex] { get; }
	}
}
