/*
 * Parses console arguments, loads a rule file, scans a directory for files or subdirectories,
 * applies the rules and renames the matching entries. Execute does all of the work in a fixed
 * order: it configures the file set, refreshes it, loads tags, applies the rules and only then
 * builds the rename job list. Handlers attached to that job list write each completed rename to
 * the trace output and are detached once the run ends. If any job fails and the rollback switch
 * was given, the renames already made are rolled back.
 */
namespace GalroRo.BatchFileRename.CommandLine
{

   using System;
   using BatchFileRename.Engine.Job;
   using GalroRo.ApplicationCore.Console;
   using GalroRo.Interior.Threading.Managment;
   using Trace = System.Diagnostics.Trace;


   public class ExecutionContext : ExecutionContextConsole
   {

      /// <summary>
      /// Reads the command line, applies the rules to the files or directories and renames them. Prints the
      /// command line options if /? is given or there are too few command line parameters.
      /// </summary>
      protected override void Execute()
      {
         string locationOfFiles = string.Empty;
         string locationOfRules = string.Empty;
         string fileFilter = string.Empty;
         // The value -1 is kept when the depth switch is absent and is passed unchanged to
         // SubDirectoryDeapth.
         int subDirectoryDeapth = -1;
         BatchFileRename.Engine.PhysicalFileCollection.FileSystemFilter systemFilter = BatchFileRename.Engine.PhysicalFileCollection.FileSystemFilter.Files;
         bool isRollback = false;
         BatchFileRename.Engine.FileSet fileSet = new BatchFileRename.Engine.FileSet(false, true);

         // With fewer than two positional entries, for example a directory but no rules file,
         // usage is printed and nothing is scanned or renamed. The /? switch does the same even
         // when both entries are present.
         if (CommandLine.Entries.Count < 2 || CommandLine.HasOption("?"))
         {
            PrintCommandArgs();
            return;
         }

         // Argument order matters here: the first positional entry is the root directory and the
         // second is the rules file path.
         locationOfFiles = CommandLine.Entries[0];
         locationOfRules = CommandLine.Entries[1];
         // The filter is read even when the switch is absent, and whatever comes back is assigned
         // to FileFilter as it is.
         fileFilter = CommandLine.GetOptionValue("filter");

         // Only /directories changes the mode. The /FILES form shown in the usage text is never
         // checked, since files is already the default.
         if (CommandLine.HasOption("directories"))
            systemFilter = BatchFileRename.Engine.PhysicalFileCollection.FileSystemFilter.Directories;

         // When the switch is present, its integer value replaces -1.
         if (CommandLine.HasOption("deapth"))
            subDirectoryDeapth = CommandLine.GetOptionValue<int>("deapth", 1);

         isRollback = CommandLine.HasOption("rollback");

         // All settings are assigned before RefreshDirect scans the disk, and the job list is
         // requested only after ApplyRules has produced the new names.
         fileSet.RuleSet = BatchFileRename.Engine.RuleSet.FromFile(locationOfRules);
         fileSet.PhysicalFiles.SystemFilter = systemFilter;
         fileSet.PhysicalFiles.SubDirectoryDeapth = subDirectoryDeapth;
         fileSet.RenameFiles.FileFilter = fileFilter;
         fileSet.PhysicalFiles.RootDirectory = locationOfFiles;
         fileSet.RefreshDirect();
         fileSet.LoadTagsDirect();
         fileSet.RenameFiles.ApplyRules();

         RenameJobCollection renameJobCollection = fileSet.GetRenameJobList();
         // The handlers are attached before RenameFiles runs so that every rename raises a traced
         // line.
         renameJobCollection.RenameBegin += new EventHandler(FileSet_BeforeRename);
         renameJobCollection.RenamedFile += new RenameJobCollection.RenameFileEventHandler(FileSet_RenamedFileEvent);
         renameJobCollection.RenameEnd += new EventHandler(FileSet_AfterRename);

         // The first count covers every scanned entry and the second covers those left after
         // filtering, for example "Found 10 files, filtered 4".
         Trace.WriteLine("Found " + fileSet.PhysicalFiles.Count + " files, filtered " + fileSet.RenameFiles.Count);
         Trace.WriteLine("Renaming " + renameJobCollection.Count + " files:");
         Trace.WriteLine(string.Empty);

         renameJobCollection.RenameFiles(new MonitorInline());

         // Rollback happens only when at least one job errored and /rollback was given. Otherwise
         // the renames that succeeded stay in place.
         if (renameJobCollection.ErroredCount > 0)
         {
            if (isRollback)
            {
               // RenamedCount is the number of jobs renamed before the rollback starts.
               Trace.WriteLine("Rolling back " + renameJobCollection.RenamedCount + " files:");
               Trace.WriteLine(string.Empty);
               renameJobCollection.RollbackFiles(new MonitorInline());
            }
         }

         // Removing with new delegate instances works because delegates compare equal by target
         // and method, so these lines detach the handlers added above.
         renameJobCollection.RenameBegin -= new EventHandler(FileSet_BeforeRename);
         renameJobCollection.RenamedFile -= new RenameJobCollection.RenameFileEventHandler(FileSet_RenamedFileEvent);
         renameJobCollection.RenameEnd -= new EventHandler(FileSet_AfterRename);

      }


      /// <summary>
      /// Raised before the rename process starts.
      /// </summary>
      /// <param name="sender">The RenameJobCollection renaming the files.</param>
      /// <param name="e">The event args.</param>
      private void FileSet_BeforeRename(object sender, EventArgs e)
      {
      }


      /// <summary>
      /// Raised as each file is renamed allowing you to track the progress of the renmae task.
      /// </summary>
      /// <param name="sender">The RenameJobCollection renaming the files.</param>
      /// <param name="e">The item that was renamed.</param>
      private void FileSet_RenamedFileEvent(object sender, RenameJobCollection.RenameFileEventArgs e)
      {
         // Each renamed item is written as one tab-indented line showing its old and new names.
         Trace.WriteLine("\tfrom '" + e.Item.NameFrom + "' to '" + e.Item.NameTo + "'.");
      }


      /// <summary>
      /// Raised after the rename process has ended.
      /// </summary>
      /// <param name="sender">The RenameJobCollection renaming the files.</param>
      /// <param name="e">The event args.</param>
      private void FileSet_AfterRename(object sender, EventArgs e)
      {
      }


      /// <summary>
      /// Prints the commnad line options and format.
      /// </summary>
      private void PrintCommandArgs()
      {
         Console.Write("'");
         Console.Write(ExeName.ToUpper());
         Console.WriteLine("' usage:");
         Console.WriteLine();
         Console.Write(ExeName.ToUpper());
         Console.Write(" directory rules");
         Console.WriteLine("\t[/FILTER:file mask]");
         // The tabs line these optional switches up under the first option on the line above.
         Console.WriteLine("\t\t\t\t\t\t[/DIRECTORIES|FILES]");
         Console.WriteLine("\t\t\t\t\t\t[/DEAPTH:sub dirs] [/ROLLBACK]");
         Console.WriteLine();
         Console.WriteLine("  directory\t\tThe location of the files or directories to rename.");
         Console.WriteLine("  rules\t\t\tThe location of the file containing the rules to apply");
         Console.WriteLine("  \t\t\tto the files or directories.");
         Console.WriteLine("  /FILTER:file mask\tAn optional list of file masks to filter the files or");
         Console.WriteLine("  \t\t\tdirectories seperated by a |.");
         Console.WriteLine("  /DIRECTORIES|FILES\tAn optional swich to indicate weather to rename files");
         Console.WriteLine("  \t\t\tor directories. The default is files.");
         Console.WriteLine("  /DEAPTH:sub dirs\tThe deapth of the sub-directories to scan.");
         Console.WriteLine("  /ROLLBACK\t\tAn optional swich to indicate weather to roll-back the");
         Console.WriteLine("  \t\t\trename if an error occurs. The default is do not");
         Console.WriteLine("  \t\t\trollback.");
      }






      static void Main(string[] args)
      {
         // The command-line arguments are handed to the inherited Embedded_Main, which leads to
         // the Execute override above.
         ExecutionContext.Embedded_Main(args);
      }
   }

}
