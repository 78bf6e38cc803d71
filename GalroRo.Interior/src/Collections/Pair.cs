/*
 * Keeps two values together, read back through First and Second.
 */
namespace GalroRo.Interior.Collections
{
	/// <summary>
	/// Two values kept together.
	/// </summary>
	public class Pair<A, B>
	{
		/// <summary>
		/// Both fields are readonly, so a pair never changes after its constructor.
		/// </summary>
		private readonly A m_aFirst;
		private readonly B m_bSecond;

		public Pair(A aFirst, B bSecond)
		{
			m_aFirst = aFirst;
			m_bSecond = bSecond;
		}

		public A First
		{
			get { return m_aFirst; }
		}

		public B Second
		{
			get { return m_bSecond; }
		}
	}
}
