/*
 * Adds parameterless Undo and Redo operations to the command contract.
 */
namespace GalroRo.Interior.Forms.CommandStructure.Interfaces
{
    public interface ICommandUndo : ICommand
    {
        void Undo();
        void Redo();
    }
}
