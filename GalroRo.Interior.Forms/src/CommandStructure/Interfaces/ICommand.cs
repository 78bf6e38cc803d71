/*
 * Command contract: run on a target with untyped parameters; returns bool.
 */
using System;

namespace GalroRo.Interior.Forms.CommandStructure.Interfaces
{
    public interface ICommand
    {
        bool Execute(Target target, Object[] aobjParams);
    }
}
