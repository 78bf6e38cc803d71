/*
 * Rewrites every file in a rule-set directory in place by applying a fixed list of literal text
 * substitutions. Execute lists the directory, logs each file and passes it to RepairFile.
 * RepairFile reads the file through GetUpdatedFileContent and writes the result back. A failure on
 * one file is logged there and the loop goes on. A failure to list the directory is logged and
 * ends the run.
 */
using System;
using System.IO;
using System.Collections.Generic;

using GalroRo.Interior.Logging;
using GalroRo.Interior.Collections;

namespace BatchFileRename.Engine.VersionMaintenance
{
	public class UpdateRuleSetFormatV1
	{
		/// <summary>
		/// Each pair is an old and a new text. They are applied in list order, so each replacement
		/// sees the output of the ones before it.
		/// </summary>
		List<Pair<string, string> > _lstEntries = new List<Pair<string, string> >();

		public UpdateRuleSetFormatV1()
		{
			_lstEntries.Add( new Pair<string,string>("xsi:type=\"Rule_Replace\"", "xsi:type=\"Rule_TextReplace\"") );
			_lstEntries.Add( new Pair<string,string>("Colapse", "Collapse") );
			_lstEntries.Add( new Pair<string,string>("Puctuation", "Punctuation") );
			_lstEntries.Add( new Pair<string,string>(">File_Create<", ">File_Created<") );
		}

		public void Execute(string strRuleSetPath)
		{
			DirectoryInfo diRuleSetDir = new DirectoryInfo( strRuleSetPath );
			FileInfo[] afiRuleSets = null;
			try
			{
				afiRuleSets = diRuleSetDir.GetFiles();
				for(int i=0; i<afiRuleSets.Length; i++)
				{
					Logging.WriteActivity("Repairing rule sets", "Repairing: '" + afiRuleSets[i].Name + "'");
					RepairFile( afiRuleSets[i] );
				}
			}
			catch (Exception excError)
			{
				Logging.WriteError("Repairing rule sets", "Get files", excError);
			}
		}
		public string GetUpdatedFileContent(string strFileName)
		{
			string strSource = string.Empty;
			strSource = File.ReadAllText(strFileName);
			foreach(Pair<string, string> pEntry in _lstEntries)
			{
				// Each replacement is case-sensitive and changes every occurrence. No replacement
				// text contains its own search text, so running the update again on an already
				// updated file leaves it unchanged.
				strSource = strSource.Replace(pEntry.First, pEntry.Second);
			}
			return strSource;
		}
		private void RepairFile(FileInfo fiRuleSet)
		{
			try
			{
				string strSource = GetUpdatedFileContent(fiRuleSet.FullName);
				File.WriteAllText(fiRuleSet.FullName, strSource);
			}
			catch (Exception excError)
			{
				Logging.WriteError("Repairing rule sets", "Repairing file", excError);
			}
		}
	}
}
