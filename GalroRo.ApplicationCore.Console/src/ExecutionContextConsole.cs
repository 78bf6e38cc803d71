using System;

using GalroRo.ApplicationCore.Common;

using GalroRo.ApplicationCore.Console.TraceListeners;

namespace GalroRo.ApplicationCore.Console
{
    //*****************************************************************************
    /// <summary>
    /// Execution context for console applications
    /// </summary>
    public class ExecutionContextConsole : ExecutionContextCommon
    {

        //*****************************************************************************
        /// <summary>
        /// Constructs a console execution context
        /// </summary>
        protected ExecutionContextConsole() : base(false)
        {

            // The listener is registered at construction so that trace output from Execute and
            // from any error handlers reaches the console; ApplicationClosing undoes it.
            _tlcOutConsole = ListenerConsole.AddListener();

        }


        //*****************************************************************************
        /// <summary>
        /// Runs the application; derived contexts override this
        /// </summary>
        protected virtual void Execute(){}


        //*****************************************************************************
        /// <summary>
        /// Called when the ApplicationClosing fires
        /// </summary>
        protected override void ApplicationClosing()
        {

            // Removing the listener before the base closing logic means trace output written
            // during base shutdown is no longer printed to the console by this context.
            ListenerConsole.RemoveListener(_tlcOutConsole);

            base.ApplicationClosing();

        }


        //*****************************************************************************
        /// <summary>
        /// Returns the current execution context for this application domain
        /// </summary>
        public new static ExecutionContextConsole Current
        {
            get
            {
                // The cast throws InvalidCastException if the registered context does not derive
                // from ExecutionContextConsole.
                return (ExecutionContextConsole)ApplicationCore.Common.ExecutionContextCommon.Current;
            }
        }




        //*****************************************************************************
        /// <summary>
        /// Creates the derived console context, executes it and closes it
        /// </summary>
        public static void Embedded_Main(string[] args)
        {

            ExecutionContextConsole econsMain = null;
            
            try
            {

                // create the app context and go
                econsMain = CreateDerivedObject<ExecutionContextConsole>();
                // The context variable is assigned before Execute so that a failure inside Execute
                // still reaches the error handlers and shutdown below.
                econsMain.Execute();

            }

            catch (Exception e)
            {

                // If creating the derived object throws, there is no context to handle the error,
                // so the exception is passed on to the caller.
                if(econsMain != null)
                    econsMain.ProcessErrorHandlers(e);
                else
                    throw;

            }

            finally
            {

                if(econsMain != null)
                    econsMain.ApplicationClosing();

            }

        }



        #region Local Variables

            private ListenerConsole         _tlcOutConsole  = null;

        #endregion



    }
}
