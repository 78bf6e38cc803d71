/*
 * Builds a standalone folder from which the batch rename can be run on the command line. It copies
 * the engine binaries from ExeDirectory, saves the FileSet's rule set, and writes a .bat file that
 * starts the command-line executable with the root directory, the rule file and the chosen
 * switches. Set Name, ExeDirectory and DestDirectory before calling ExportToCommandLine. Each file
 * is recorded once written, so if any step throws, the files written so far are deleted and the
 * exception is rethrown.
 */
using System;
using System.Collections.Generic;

using System.IO;

using GalroRo.Interior.Logging;

namespace GalroRo.BatchFileRename.Engine
{
	/// <summary>Exports the current FileSet ready to run as a command line process.</summary>
	public class CommandLineExport
	{
		private FileSet m_fsSource = null;
		private string m_strName = null;
		private string m_strTargetDirectory = null;
		private string m_strExeDirectory = null;
		/// <summary>
		/// The output folder for the current export, worked out by ExportToCommandLine from the
		/// target directory and Name; every written path is built on it.
		/// </summary>
		private string m_strDestDirectory;
		private bool m_bCreateDestDir;
		private bool m_bRollback;
		/// <summary>
		/// The paths written by the current export; RollbackFiles deletes exactly these.
		/// </summary>
		private readonly List<string> m_lstFilesWritten = new List<string>();

		/// <summary>New instance</summary>
		public CommandLineExport(FileSet fsSource)
		{
			this.m_fsSource = fsSource;
		}

		/// <summary>The Name of the command line process.</summary>
		public string Name
		{
			get
			{
				return this.m_strName;
			}
			set
			{
				this.m_strName = value;
			}
		}
		
		/// <summary>Source directory of the executable</summary>
		public string ExeDirectory
		{
			get
			{
				return this.m_strExeDirectory;
			}
			set
			{
				this.m_strExeDirectory = value;
			}
		}

		/// <summary>The directory to export the command line to.</summary>
		public string DestDirectory
		{
			get
			{
				// Returns the target directory as set; the files may actually go into a Name
				// subdirectory of it when CreateSubDir is true.
				return this.m_strTargetDirectory;
			}
			set
			{
				this.m_strTargetDirectory = value;
			}
		}

		/// <summary>Should the files go into a sub directory?</summary>
		public bool CreateSubDir
		{
			get
			{
				return this.m_bCreateDestDir;
			}
			set
			{
				this.m_bCreateDestDir = value;
			}
		}
		
		/// <summary>Execute the command line as a rollback.</summary>
		public bool Rollback
		{
			get
			{
				return this.m_bRollback;
			}
			set
			{
				this.m_bRollback = value;
			}
		}

		/// <summary>Saves the files necessary to run the batch rename as a command line.</summary>
		public void ExportToCommandLine()
		{
			// Cleared first so a failure deletes only this export's files, not those kept from an
			// earlier successful export.
			this.m_lstFilesWritten.Clear();

			try
			{
				// For example, target "C:\out" and Name "job" with CreateSubDir give "C:\out\job";
				// without it the files go straight into "C:\out".
				if(m_bCreateDestDir) { this.m_strDestDirectory = this.m_strTargetDirectory + Path.DirectorySeparatorChar + this.m_strName; }
				else { this.m_strDestDirectory = this.m_strTargetDirectory; }

				Directory.CreateDirectory(this.m_strDestDirectory);

				this.CopyBinary("BatchFileRename.CommandLine.exe");
				this.CopyBinary("BatchFileRename.Engine.dll");
				this.CopyBinary("GalroRo.ApplicationCore.Common.dll");
				this.CopyBinary("GalroRo.ApplicationCore.Console.dll");
				this.CopyBinary("GalroRo.Interior.dll");
				this.CopyBinary("GalroRo.Interior.IO.dll");
				this.CopyBinary("GalroRo.Interior.Text.dll");
				this.CopyBinary("ExifLib.dll");
				this.CopyBinary("UltraID3Lib.dll");
				// The tag libraries' stand-ins hand on to these; the .so stands in for kernel32
				// under Mono, where the .dll.config maps it.
				this.CopyBinary("MetadataExtractor.dll");
				this.CopyBinary("XmpCore.dll");
				this.CopyBinary("TagLibSharp.dll");
				this.CopyBinary("GalroRo.Interior.IO.dll.config");
				this.CopyBinary("libwin32stub.so");

				// The batch file is given only the rule file's name, not its full path.
				string strRuleSetFile = m_strDestDirectory + Path.DirectorySeparatorChar + this.m_strName + ".ruleset";
				SaveRules(strRuleSetFile);
				string strBatchFile = m_strDestDirectory + Path.DirectorySeparatorChar + this.m_strName + ".bat";
				this.MakeBatchFile(strBatchFile, Path.GetFileName(strRuleSetFile));
			}
			catch (Exception e)
			{
				Logging.WriteError("Exporting command line", e);
				this.RollbackFiles();
				throw;
			}
		}

		private void CopyBinary(string strFileName)
		{
			string strSrcFile = this.m_strExeDirectory + Path.DirectorySeparatorChar + strFileName;
			string strDstFile = this.m_strDestDirectory + Path.DirectorySeparatorChar + strFileName;
			// An existing file at the destination is overwritten, and the path is recorded only
			// after the copy succeeds.
			File.Copy(strSrcFile, strDstFile, true);
			this.m_lstFilesWritten.Add(strDstFile);
		}

		private void SaveRules(string strFileName)
		{
			this.m_fsSource.RuleSet.SaveAs(strFileName);
			this.m_lstFilesWritten.Add(strFileName);
		}

		private void MakeBatchFile(string strScriptPath, string strRulesPath)
		{
			using(StreamWriter swbatch = new StreamWriter(strScriptPath, false))
			{
				// The written line has the form: BatchFileRename.CommandLine "root" "rules"
				// [/FILES or /DIRECTORIES] [/DEAPTH:n] [/FILTER:"..."] [/ROLLBACK].
				swbatch.Write("BatchFileRename.CommandLine ");

				swbatch.Write("\"");
				swbatch.Write(EscapeBatchArgument(this.m_fsSource.PhysicalFiles.RootDirectory));
				swbatch.Write("\" \"");
				swbatch.Write(EscapeBatchArgument(strRulesPath));
				swbatch.Write("\"");

				switch(this.m_fsSource.PhysicalFiles.SystemFilter)
				{
					case PhysicalFileCollection.FileSystemFilter.Files		: swbatch.Write(" /FILES"); break;
					case PhysicalFileCollection.FileSystemFilter.Directories: swbatch.Write(" /DIRECTORIES"); break;
				}
				
				// The depth switch is written only when the depth is 0 or more.
				if(this.m_fsSource.PhysicalFiles.SubDirectoryDeapth > -1) { swbatch.Write(" /DEAPTH:"); swbatch.Write(this.m_fsSource.PhysicalFiles.SubDirectoryDeapth); }
				if(this.m_fsSource.RenameFiles.FileFilter.Length > 0) { swbatch.Write(" /FILTER:\""); swbatch.Write(EscapeBatchArgument(this.m_fsSource.RenameFiles.FileFilter)); swbatch.Write("\""); }
				if(m_bRollback) { swbatch.Write(" /ROLLBACK"); }

				this.m_lstFilesWritten.Add(strScriptPath);
			}
		}

		/// <summary>Makes a value safe to place inside a quoted batch file argument.</summary>
		private static string EscapeBatchArgument(object objValue)
		{
			string strValue = Convert.ToString(objValue);
			if(strValue == null) return null;
			// Quotes are dropped because they would end the quoted argument, and % is doubled so
			// the command interpreter does not expand it as a variable; for example 50%"x" becomes
			// 50%%x.
			return strValue.Replace("\"", string.Empty).Replace("%", "%%");
		}

		private void RollbackFiles()
		{
			foreach(string filePath in this.m_lstFilesWritten)
			{
				// Delete errors are swallowed so the remaining files are still tried and the
				// original export exception is the one that propagates.
				try { File.Delete(filePath); }
				catch { }
			}
		}
	}
}
