using System;

namespace GalroRo.Interior.Forms.CommandStructure.Interfaces
{
    /// <summary>
    /// Interface for controls that invoke commands.
    /// </summary>
    internal interface ISource
    {
        /// <summary>
        /// Untyped view of the source control. ISource&lt;T&gt; adds a typed view.
        /// </summary>
        object Control { get; }
        Type CommandType { get; }
        bool Enabled { get; set; }
        /// <summary>
        /// Parameters handed to the command. These may be null.
        /// </summary>
        object[] Params { get; set; }

        /// <summary>
        /// Method that binds this CommandSource to its materialized Command.
        /// </summary>
        void Bind();

        /// <summary>
        /// Method that drops commands once they are no longer required.
        /// </summary>
        void UnBind();

        /// <summary>
        /// Method toinitialize anything (Params) in the command and give the command
        /// any necessary references.
        /// </summary>
        /// <param name="cmdInit"></param>
        void InitializeCommand(ICommand cmdInit);
    }

    internal interface ISource<T> : ISource
    {
        /// <summary>
        /// Hides the object-typed Control, so callers holding ISource&lt;T&gt; get T without a
        /// cast.
        /// </summary>
        new T Control { get; }
    }
}
