/*
 * Callback signature that receives a command instance to initialize.
 */
using GalroRo.Interior.Forms.CommandStructure.Interfaces;

namespace GalroRo.Interior.Forms.CommandStructure
{
    public delegate void InitializeCommandDelegate(ICommand cmdInit);
}
