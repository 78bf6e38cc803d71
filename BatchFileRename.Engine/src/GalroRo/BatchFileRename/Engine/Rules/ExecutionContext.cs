/*
 * A cursor over a RenameFileCollection handed to rules: MoveTo sets the index and CurrentFile
 * reads the collection there. The index starts at -1, so CurrentFile must not be read before
 * MoveTo.
 */
using System;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	public class ExecutionContext
	{
		private int							m_intCurrentIndex			= -1;
		private RenameFileCollection		m_rfcFileList				= null;

		internal ExecutionContext(RenameFileCollection rfcFileList)
		{
			m_rfcFileList				= rfcFileList;
		}

		public int Index
		{
			get
			{
				return m_intCurrentIndex;
			}
		}
		public RenameFile CurrentFile
		{
			get
			{
				return m_rfcFileList[m_intCurrentIndex];
			}
		}
		public RenameFileCollection FileList
		{
			get
			{
				return  m_rfcFileList;
			}
		}
		internal void MoveTo(int intIndex)
		{
			m_intCurrentIndex = intIndex;
		}
	}
}
