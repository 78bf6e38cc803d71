using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection;

using GalroRo.Interior.Logging;
using GalroRo.Interior.Logging.LogSinks;
using GalroRo.Interior.Logging.TraceListeners;
using GalroRo.Interior.Settings;
using GalroRo.Interior.Threading;

using GalroRo.ApplicationCore.Common.ErrorHandling;
using GalroRo.ApplicationCore.Common.Local;
using GalroRo.ApplicationCore.Common.Maintenance;
using GalroRo.ApplicationCore.Common.Product;
using GalroRo.ApplicationCore.Common.Tasks;

#pragma warning disable 1591

namespace GalroRo.ApplicationCore.Common
	{
	/// <summary>
	/// This is the base for the single process-wide execution context, reachable through Current.
	/// Derived classes supply the data paths by overriding InitialisePaths.
	/// </summary>
	public abstract class ExecutionContextCommon
		{
		/// <summary>
		/// The construction order matters: paths must be set and created before the log file opens
		/// in UserDataPath, and Current is assigned before LogApplicationParameters runs.
		/// </summary>
		protected ExecutionContextCommon( bool bDoMaintenance )
			{
			// Only one instance is allowed per process. A second construction throws, even after
			// the first has closed, because nothing shown here resets s_ecCurrent.
			if( s_ecCurrent != null )
				throw new ApplicationException( "Only one CoreCommon (or drivative) can exist at one time." );

			// Get the executable information and save it locally
			Assembly	asmExec	= Assembly.GetEntryAssembly();

			// GetEntryAssembly returns null when the entry point is unmanaged, and the constructor
			// would then fail here.
			_strExePath = asmExec.Location;
			_strExeName = Path.GetFileNameWithoutExtension( _strExePath );
			_strExeDirectory = Path.GetDirectoryName( _strExePath );

			// Paths are not known until InitialisePaths is overridden
			InitialisePaths();

			// Make sure they exist
			CheckPaths();

			// Create a file logger
			_lfAppLog = new LogFile( UserDataPath );

			// Register a file logging sink
			Logging.Sinks.Add( new LogFileSink(MessageType.All, AdditionalInfo.TypeAll, _lfAppLog) );

			// Register a debugger sink
			_tllfListener = ListenerLogging.AddListener();

			// Add core error handlers to listen
			this.ErrorHandlers.Add( new ErrorHandlers.LogWriteCriticalError() );

			// Add maintenance tasks to execute
			if( bDoMaintenance )
				{
				// Tasks are queued here. Their execution and timing belong to the Dispatcher.
				this.Maintenance.QueueTask( new TaskCleanupLogs() );
				// This must be the same folder that MakeErrorReportLocation writes into, so that
				// old reports get cleaned up.
				this.Maintenance.QueueTask( new TaskCleanupErrors(UserDataPath + Path.DirectorySeparatorChar + "Error Report") );
				}

			// Store the local reference
			s_ecCurrent = this;

			// Log important startup information
			LogApplicationParameters();
			}

		/// <summary>
		/// Gets the path to the executable.
		/// </summary>
		public string ExePath
			{ get { return _strExePath; } }

		/// <summary>
		/// Gets the name of the executable.
		/// </summary>
		public string ExeName
			{ get { return _strExeName; } }

		/// <summary>
		/// Gets the directory that houses the executable.
		/// </summary>
		public string ExeDirectory
			{ get { return _strExeDirectory; } }

		/// <summary>
		/// Gets the application directory where configuration files (.settings, .test)
		/// are read on the machine running the code.
		/// </summary>
		/// <seealso cref="UserDataPath"/>
		public string AppDataPath
			{
			// Null until InitialisePaths has run during construction.
			get { return _strAppDataPath; }
			// Trailing separators are stripped so that callers can safely append a separator and a
			// file name. For example, "C:\Data\" is stored as "C:\Data".
			protected set { _strAppDataPath = value.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
			}

		/// <summary>
		/// Gets the applications settings.
		/// </summary>
		/// <value>
		/// The applications settings.
		/// </value>
		public SettingStore AppSettings
			{
			// Settings are created lazily on first access. Both stores are created together, so
			// touching either one initialises both.
			get { if( _ssApplication == null ) { CreateSettings(); } return _ssApplication; }
			}

		/// <summary>
		/// Gets the users data directory where volatile files (.user, .publish, etc) are
		/// read/written on the machine running the code.
		/// </summary>
		/// <seealso cref="AppDataPath"/>
		public string UserDataPath
			{
			get { return _strUserDataPath; }
			// Equality with AppDataPath is tested case-insensitively after trimming, and that test
			// decides whether a separate user store exists.
			protected set { _strUserDataPath = value.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
			}

		/// <summary>
		/// Gets the user settings.
		/// </summary>
		/// <value>
		/// The user settings.
		/// </value>
		public SettingStore UserSettings
			{
			// When the two data paths match, this returns the same object as AppSettings.
			get { if( _ssUser == null ) { CreateSettings(); } return _ssUser; }
			}

		/// <summary>
		/// Gets the collection of error handlers that are registered for applications of this type.
		/// </summary>
		protected ErrorHandlerCollection ErrorHandlers
			{
			// Handlers are created lazily. ProcessErrorHandlers skips processing when this was
			// never touched.
			get { if( _ehcErrorHandlers == null ) { _ehcErrorHandlers = new ErrorHandlerCollection(); } return _ehcErrorHandlers; }
			}

		/// <summary>
		/// Gets the maintenance dispatcher.
		/// </summary>
		protected Dispatcher Maintenance
			{
			// Lazily created, with this context passed as the owner so that tasks can reach
			// CleanUpOldLogFiles.
			get { if( _dispCheck == null ) { _dispCheck = new Dispatcher( this ); } return _dispCheck; }
			}

		/// <summary>
		/// Gets the command line.
		/// </summary>
		/// <value>
		/// A collection representing the passed command line.
		/// </value>
		public CmdLineParsed CommandLine
			{
			// The command line is parsed once on first access. CmdLineParsed skips index 0, which
			// is the executable path.
			get { if (_clpCmdLine == null) { _clpCmdLine = new CmdLineParsed(Environment.GetCommandLineArgs()); } return _clpCmdLine; }
			}

		/// <summary>
		/// Gets the application log file.
		/// </summary>
		protected LogFile Log
			{ get { return _lfAppLog; } }

		/// <summary>
		/// Gets the company name.
		/// </summary>
		/// <value>
		/// The company name.
		/// </value>
		/// <remarks>
		/// This value is pulled out of the VersionInfo and uses the Executable main
		/// file (and is static).
		/// </remarks>
		public string CompanyName
			{
			// Reading any one of the version properties fills all three values from the
			// executable's version resource.
			get { if( _strVerCompanyName == null ) { UpdateVersionData(); } return _strVerCompanyName; }
			}

		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		/// <value>
		/// The name of the product.
		/// </value>
		/// <remarks>
		/// This value is pulled out of the VersionInfo and uses the Executable main
		/// file (and is static).
		/// </remarks>
		public string ProductName
			{
			// Falls back to the executable's file name when the version resource has no product
			// name.
			get { if( _strVerProductName == null ) { UpdateVersionData(); } return _strVerProductName; }
			}

		/// <summary>
		/// Gets the name of the product with spaces removed.
		/// </summary>
		/// <value>
		/// The name of the product without any spaces.
		/// </value>
		/// <remarks>
		/// The product name without spaces is often needed to construct the URL to the product.
		/// </remarks>
		public string ProductNameURL
			{
			// Whitespace is removed so that, for example, "My App" becomes "MyApp". This value is
			// also the decryption key for the online location.
			get { return Regex.Replace(ProductName, @"\s", string.Empty); }
			}

		/// <summary>
		/// Gets the product version.
		/// </summary>
		/// <value>
		/// The product version.
		/// </value>
		/// <remarks>
		/// This value is pulled out of the VersionInfo and uses the Executable main
		/// file (and is static).
		/// </remarks>
		public string ProductVersion
			{
			get { if( _strVerProductVersion == null ) { UpdateVersionData(); } return _strVerProductVersion; }
			}

		/// <summary>
		/// This is the context created most recently, or null before any construction has
		/// completed.
		/// </summary>
		public static ExecutionContextCommon Current
			{
			get { return s_ecCurrent; }
			}

		/// <summary>
		/// Determines whether the process is a 64-bit or not.
		/// </summary>
		/// <returns>True if the process is a 64-bit process, otherwise false</returns>
		private static bool Is64BitProcess()
			{
			// Pointer size is 8 bytes only in a 64-bit process.
			return 8 == IntPtr.Size;
			}

		/// <summary>
		/// Gets the online location information.
		/// </summary>
		/// <returns>
		/// A online location object for the application if all data is present or a empty online location object if the setting was not determined.
		/// </returns>
		public OnlineLocation GetOnlineLocation()
			{
			// Create a new online location object
			return new OnlineLocation(ProductNameURL, AppSettings);
			}

		/// <summary>
		/// Makes the error report location.
		/// </summary>
		/// <param name="strName">
		/// The file name for the error report file.
		/// </param>
		/// <returns>
		/// The full path to the error report file.
		/// </returns>
		/// <remarks>
		/// Files are stored with a time stamp in the format yyyy-MM-dd HH-mm-ss-fff. This is to make possible the
		/// removal of old error reports.
		/// </remarks>
		public string MakeErrorReportLocation( string strName )
			{
			// Make the path to the exception reports
			string	strOutPath	= string.Empty;

			// The folder name must stay in step with the TaskCleanupErrors path given in the
			// constructor.
			strOutPath = UserDataPath + Path.DirectorySeparatorChar + @"Error Report";

			// Make sure it exists
			Directory.CreateDirectory( strOutPath );

			// Return the path to the file
			return strOutPath + Path.DirectorySeparatorChar + DateTime.Now.ToString( "yyyy-MM-dd HH-mm-ss-fff-" ) + strName;
			}

		/// <summary>Method that is called on logging off or shutting down the application that saves settings to their corresponding settings store.</summary>
		public void SaveSettings()
			{
			// Save the application settings
			if (_ssApplication != null)
				{
				// Each store is saved in its own try block, so a failure in the application store
				// still lets the user store save.
				try
					{
					// Nothing is saved if settings were never accessed, because _ssApplication is
					// still null.
					_ssApplication.Save();
					}
				catch (Exception expError)
					{
					// Log the error
					Logging.WriteError("Saving application settings", "Execution Context", expError);
					}
				}

			// Save the user settings
			if( _bHaveUserData )
				{
				// Save the user settings
				if( _ssUser != null)
					{
					// Only reached when the user store is a separate object, which avoids saving
					// the shared store twice.
					try
						{
						// Saves to User.settings under UserDataPath.
						_ssUser.Save();
						}
					catch (Exception expError)
						{
						// Log the error
						Logging.WriteError("Saving user settings", "Execution Context", expError);
						}
					}
				}
			}

		/// <summary>
		/// Call to cleanup old log files is the date stamp is older than 60 days.
		/// </summary>
		/// <returns>
		/// Returns the number of log files removed.
		/// </returns>
		protected internal int CleanUpOldLogFiles()
			{
			// Remove any log files that are more than 60 days old
			return _lfAppLog.RemoveOldLogFiles( 60 );
			}

		/// <summary>
		/// Initialises the application and user data paths prior to them being accessable.
		/// </summary>
		protected virtual void InitialisePaths()
			{ AppDataPath = UserDataPath = ExeDirectory; }

		/// <summary>
		/// Called when the application is closing to free any resources.
		/// </summary>
		protected virtual void ApplicationClosing()
			{
			// Cleanup any maintenance tasks
			if (_dispCheck != null)
				{
				// The dispatcher is stopped first, so no maintenance task is still logging after
				// the sinks are cleared below.
				_dispCheck.Dispose();
				// Nulling the field lets a later Maintenance access create a fresh dispatcher
				// instead of reusing a disposed one.
				_dispCheck = null;
				}

			// Save the application settings
			SaveSettings();

			// Remove the monitor listeners
			ListenerLogging.RemoveListener( _tllfListener );
			// Sinks are cleared before the file is closed, so no message is routed to a closed log
			// file.
			Logging.Sinks.Clear( true );

			// Close logging
			if( _lfAppLog != null )
				{
				_lfAppLog.Close();
				// Null marks the log as closed, so a repeated call skips Close.
				_lfAppLog = null;
				}
			}

		/// <summary>
		/// Logs the application parameters. This logging occurs immediatly after construction of
		/// the object.
		/// </summary>
		protected void LogApplicationParameters()
			{
			// Make the message
			MessageBuilder	mbdLog	= new MessageBuilder( "Information" );

			// Get location to download
			OnlineLocation	olPath		= GetOnlineLocation();

			// Make the message
			mbdLog.WriteLine( "Product:\t'" + ProductName + "'" );
			// Reading the version also loads the version data if it has not been loaded yet.
			mbdLog.WriteLine( "Version:\t'" + ProductVersion + "'" );
			mbdLog.WriteLine( "Company:\t'" + CompanyName + "'" );
			// This is empty when the online location lacks an absolute domain.
			mbdLog.WriteLine( "Product URL:\t'" + olPath.ProductURL + "'" );
			mbdLog.WriteLine( "Download URL:\t'" + olPath.DownloadURL + "'" );
			// Logs the raw command line, including any option values passed on it.
			mbdLog.WriteLine( "Command Line:\t" + Environment.CommandLine );
			mbdLog.WriteLine( "User data path:\t'" + UserDataPath + "'" );
			mbdLog.WriteLine( "Application data path:\t'" + AppDataPath + "'" );
			mbdLog.WriteLine( "Executable path:\t'" + ExePath + "'" );

			// Log it
			Logging.Write( mbdLog );
			}

		/// <summary>
		/// A utility function to create a new object based on an interface. This method
		/// searches the assembly for the types and then instatiates the first that is
		/// found.
		/// </summary>
		/// <typeparam name="T">
		/// Interface type to create object for.
		/// </typeparam>
		/// <returns>
		/// The created object, or null if the type was not create.
		/// </returns>
		/// <remarks>
		/// This method uses GetEntryAssembly which returns the initial executabled module and
		/// no other assemblies.
		/// </remarks>
		protected static T CreateDerivedObject<T>()
			{
			// Default to null
			T				tOut		= default(T);

			// Loop through all the types that are defined in the executable
			Assembly		asmMain		= Assembly.GetEntryAssembly();
			// GetTypes is called on every pass of the loop. Classes deriving from T match here, as
			// do concrete classes implementing an interface T.
			for( int iType = 0; iType < asmMain.GetTypes().Length; iType++ )
				{
				// Check if the type is derived from the base
				if( asmMain.GetTypes()[iType].IsSubclassOf(typeof(T)) ||
					( typeof(T).IsInterface && asmMain.GetTypes()[iType].IsClass && !asmMain.GetTypes()[iType].IsAbstract && typeof(T).IsAssignableFrom(asmMain.GetTypes()[iType]) ) )
					{
					// Create an instance of the object and return it
					System.Reflection.ConstructorInfo ciConstructor = asmMain.GetTypes()[iType].GetConstructor( new Type[0] );
					// Throws NullReferenceException if the first matching type has no
					// parameterless constructor. The search stops at the first match in reflection
					// order.
					tOut = (T)ciConstructor.Invoke( null );
					break;
					}
				}

			// Returns default(T), which is null for reference types, when no type matched.
			return tOut;
			}


		/// <summary>Processes the derived and registered error handlers for the specified exception</summary>
		/// <param name="expError">The exception that occurred</param>
		protected void ProcessErrorHandlers(Exception expError)
			{
			// Check the core and periphery lists exist and process them
			if (this._ehcErrorHandlers != null)
				{
				// Failures thrown by individual handlers are swallowed inside Process.
				this._ehcErrorHandlers.Process(expError);
				}
			}

		/// <summary>
		/// Checks the paths.
		/// </summary>
		private void CheckPaths()
			{
			// Check and make sure they exist
			Directory.CreateDirectory( AppDataPath );
			// CreateDirectory does nothing when the folder already exists. Both calls throw if a
			// path is null, which means InitialisePaths must set both paths.
			Directory.CreateDirectory( UserDataPath );
			}

		/// <summary>
		/// Creates the <see cref="AppSettings"/> and <see cref="UserSettings"/> objects and loads them
		/// with the cached values.
		/// </summary>
		private void CreateSettings()
			{
			// Create the application settings based on the application executable path
			_ssApplication = new SettingStore( _strAppDataPath + Path.DirectorySeparatorChar + _strExeName + ".settings" );

			// Check the user data path is not the same as the application data path
			_bHaveUserData = !(string.Compare(AppDataPath, UserDataPath, true) == 0);

			// Read the application settings
			_ssApplication.Import(_strAppDataPath, _strExeName + "*.set", true, true);
			// The two imports pass different third arguments; the meaning of those flags belongs
			// to SettingStore. The .set files are imported before the .imp files.
			_ssApplication.Import(_strAppDataPath, _strExeName + "*.imp", false, true);

			// Get the user settings (only if user path is different)
			if( _bHaveUserData )
				{
				// The user store is fixed to User.settings regardless of the executable's name.
				_ssUser = new SettingStore( _strUserDataPath + Path.DirectorySeparatorChar + "User.settings" );
				}
			else
				{
				// Sharing a single object makes writes through UserSettings land in the
				// application file.
				_ssUser = _ssApplication;
				}
			}

		/// <summary>
		/// Updates the version data.
		/// </summary>
		private void UpdateVersionData()
			{
			// Get the product information
			FileVersionInfo fvnAppLevel = FileVersionInfo.GetVersionInfo( _strExePath );

			// Update the company name
			if (fvnAppLevel.CompanyName.Length > 0)
				{
				// FileVersionInfo gives an empty string when the resource field is absent, so the
				// Length test is enough.
				_strVerCompanyName = fvnAppLevel.CompanyName;
				}
			else
				{
				// A fixed placeholder is used when the version resource has no company name.
				_strVerCompanyName = "Unknown";
				}

			// Update the product name
			if (fvnAppLevel.ProductName.Length > 0)
				{
				// The product name drives ProductNameURL and, through it, the online location key.
				_strVerProductName = fvnAppLevel.ProductName;
				}
			else
				{
				// Falls back to the executable's file name without extension.
				_strVerProductName = Path.GetFileNameWithoutExtension( _strExePath );
				}

			// Update the product version
			if( fvnAppLevel.ProductVersion.Length > 0 )
				{
				// This is the version string as stored in the resource, not normalised to four
				// parts.
				_strVerProductVersion = fvnAppLevel.ProductVersion;
				}
			else
				{
				// Placeholder used when no product version is set in the resource.
				_strVerProductVersion = "0.0.0.0";
				}
			}

			#region Variables

			/// <summary>The current execution context.</summary>
		private static ExecutionContextCommon	s_ecCurrent	= null;
		/// <summary>The path to the executable.</summary>
		private string							_strExeName;
		/// <summary>The current path to the executable.</summary>
		private string							_strExePath;
		/// <summary>The path to the executed code.</summary>
		private string							_strExeDirectory;
		/// <summary>The current company name.</summary>
		private string							_strVerCompanyName			= null;
		/// <summary>The current product name.</summary>
		private string							_strVerProductName			= null;
		/// <summary>The current product version.</summary>
		private string							_strVerProductVersion		= null;
		/// <summary>The current path data is stored in.</summary>
		private string							_strAppDataPath;
		/// <summary>The current path user data is stored in.</summary>
		private string							_strUserDataPath;
		/// <summary>The application settings.</summary>
		private SettingStore					_ssApplication;
		/// <summary>The user settings.</summary>
		private SettingStore					_ssUser;
		/// <summary>The core error handlers object.</summary>
		private ErrorHandlerCollection			_ehcErrorHandlers;
		/// <summary>The log file.</summary>
		private LogFile							_lfAppLog;
		/// <summary>The TraceListenerLogging object.</summary>
		private readonly ListenerLogging		_tllfListener;
		/// <summary>The command line object.</summary>
		private CmdLineParsed					_clpCmdLine;
		/// <summary>Flag indicating whether user data has a different path or not.</summary>
		private bool							_bHaveUserData				= false;
		/// <summary>The Maintenance dispatcher.</summary>
		private Dispatcher						_dispCheck					= null;
			#endregion Variables
		}
	}

#pragma warning restore 1591
