using System;
using System.Diagnostics;
using System.Collections.Generic;
using GalroRo.Interior.Logging.TraceListeners;

namespace GalroRo.ApplicationCore.Console.TraceListeners
{
    //*****************************************************************************
    /// <summary>
    /// A Trace listener that prints the output to the console.
    /// </summary>
    public class ListenerConsole : System.Diagnostics.TraceListener
    {

        //*****************************************************************************
        /// <summary>
        /// Constructs a ListenerConsole object
        /// </summary>
        public ListenerConsole()
        {

            // Setting NeedIndent makes the base class call WriteIndent before the first write,
            // which passes the indent level to the formatter.
            NeedIndent = true;

        }


        //*****************************************************************************
        /// <summary>
        /// Indicates that this listener is not thread safe.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                // Reporting no thread safety makes Trace lock around calls to this listener, so the
                // formatter is never used by two threads at once.
                return false;
            }
        }


        //*****************************************************************************
        /// <summary>
        /// Writes a message to the formatter
        /// </summary>
        /// <param name="message"></param>
        public override void Write(string message)
        {

            // Write only adds to the formatter; nothing is printed until a WriteLine call flushes
            // the buffer.
            _tfsFormater.Write(message);

        }


        //*****************************************************************************
        /// <summary>
        /// Writes a message with a category to the formatter
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        public override void Write(string message, string category)
        {

            _tfsFormater.Write(message, category);

        }


        //*****************************************************************************
        /// <summary>
        /// Writes a line to the formatter and flushes the buffer to the console
        /// </summary>
        /// <param name="message"></param>
        public override void WriteLine(string message)
        {

            // Buffered text is printed only here, so a trace ending in Write without WriteLine
            // never reaches the console.
            _tfsFormater.WriteLine(message);

            _tfsFormater.OutputBuffer(System.Console.Out);
            // OutputBuffer is followed by a line break here, so each WriteLine ends on its own
            // console line.
            System.Console.WriteLine();

        }


        //*****************************************************************************
        /// <summary>
        /// Passes the current indent level to the formatter
        /// </summary>
        protected override void WriteIndent()
        {

            // Only the level is passed here; the formatter applies the indentation when it writes
            // out its buffer.
            _tfsFormater.IndentLevel = IndentLevel;
            
        }

        //*****************************************************************************
        /// <summary>
        /// Creates a ListenerConsole and adds it to the trace listener list.  
        /// </summary>
        public static ListenerConsole AddListener()
        {

            ListenerConsole tlcNew = new ListenerConsole();

            // Each call adds another listener, so calling it twice prints every trace message
            // twice.
            Trace.Listeners.Add(tlcNew);

            return tlcNew;


        }


        //*****************************************************************************
        /// <summary>
        /// Removes the listener from the trace listener collection.
        /// </summary>
        /// <param name="tllfRemove"></param>
        public static void RemoveListener(ListenerConsole tllfRemove)
        {

            // Remove expects the instance returned by AddListener; passing another instance leaves
            // the registered listener in place.
            Trace.Listeners.Remove(tllfRemove);

        }


        #region Local Variables

            private OutputFormater      _tfsFormater = new OutputFormater();

        #endregion

    }
}
