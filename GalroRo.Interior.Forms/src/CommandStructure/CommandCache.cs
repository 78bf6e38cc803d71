/*
 * Holds, for each command type, the reflection data needed to build and gate commands. CacheEntry
 * checks at construction that the type implements an interface named ICommand and has a
 * parameterless constructor. It also looks for an optional static CanExecute(Target) that returns
 * bool. CreateCommand then builds a new instance on each call. CanExecute runs the static check,
 * or returns true when none was found.
 */
using GalroRo.Interior.Forms.CommandStructure.Interfaces;
using System;
using System.Reflection;

namespace GalroRo.Interior.Forms.CommandStructure
{
    partial class CommandCache
    {
        #region Private

        CommandBroker _cbParent = null;

        #endregion

        #region Contructor

        internal CommandCache(CommandBroker cbParent)
        {
            _cbParent = cbParent;
        }

        #endregion

        #region Entry Structure
        
        internal class CacheEntry
        {
            #region Private

            ConstructorInfo _ciCommand;

            MethodInfo _miCanExecute;

            #endregion

            #region Contructor

            internal CacheEntry(Type typCommand)
            {
                BindingFlags bfBindingFlags = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                // Check the type is of type 'ICommand', and then find the default constructor
                if (typCommand.GetInterface("ICommand") != null)
                {
                    // Including NonPublic in the instance flags lets a private or internal
                    // parameterless constructor qualify.
                    _ciCommand = typCommand.GetConstructor(
                                            bfBindingFlags,
                                            null,
                                            Type.EmptyTypes,
                                            null);
                    // Check the default constructor exist
                    if (_ciCommand == null)
                        throw new ApplicationException("The data object '" + typCommand.Name + "' requires a parameterless constructor.");
                }
                else
                    throw new ApplicationException("The type '" + typCommand.Name + "' must be of type ICommand.");

                // Lookup a static CanExecute method
                bfBindingFlags = (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                // FlattenHierarchy lets a public or protected static CanExecute declared on a base
                // class be found as well.
                _miCanExecute = typCommand.GetMethod("CanExecute", bfBindingFlags);

                // Check the method found is correct
                if (_miCanExecute != null)
                {
                    ParameterInfo[] apiParameters = _miCanExecute.GetParameters();
                    bool bValid = false;

                    if (apiParameters.Length == 1)
                    {
                        bValid = (_miCanExecute.ReturnType == typeof(bool)
                                    && apiParameters[0].ParameterType == typeof(Target));
                    }

                    // A method named CanExecute with any other signature makes the type fail
                    // validation rather than being ignored, so such a type cannot be cached.
                    if (!bValid)
                        throw new ApplicationException("The 'CanExecute' method must take a paramter of 'Target' and return 'bool'.");
                }


            }

            #endregion

            #region Methods

            public ICommand CreateCommand()
            {
                // The null argument array matches the parameterless constructor, so each call
                // yields a fresh command object.
                return (ICommand)_ciCommand.Invoke(null);
            }

            public bool CanExecute(Target cntTarget)
            {
                // The invoke target is null because the method is static; with no CanExecute
                // found, the command is always allowed.
                return (_miCanExecute != null ? (bool)_miCanExecute.Invoke(null, new object[] { cntTarget }) : true);
            }

            #endregion
        }
        #endregion
    }
}
