using System;
using System.Text;
using GalroRo.Interior.IO.FileTags;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
    /// <summary>
    /// Inserts a tag value of the current file into its name. Only files whose category equals
    /// Category are changed, and padding goes around the value where it does not meet the start or
    /// end of the name.
    /// </summary>
    public class Rule_FileTagAdd : Rule_Base 
    {
        #region Member Declarations

        private TagID _tidTag = null;
        private FileDisposition _tcCategory = FileDisposition.Unknown;
        /// <summary>
        /// Used when the tag is missing or converts to an empty string. Setting this empty too
        /// makes the rule leave the name unchanged for such files.
        /// </summary>
        private string _strEmptyText = "$$$";
        private string _strTextPadding = " - ";
        private AddTextAction _ataAdd = null;

        private StringBuilder _sbBuffer = new StringBuilder(); 
        #endregion

        #region Constructors
        public Rule_FileTagAdd()
        {
            //Set Default Properties
            this.AppliesTo = FileNamePart.File_Name; 
        }
        #endregion
        
        public override string TypeName
        {
            get 
            {
                // Unknown gives a generic title. Any other category shows its enum name, for
                // example "Add Audio Tag".
                if (_tcCategory == FileDisposition.Unknown)
                {
                    return "Add File Tag"; 
                }
                else
                {
                    return "Add " + _tcCategory.ToString() + " Tag"; 
                }
            }
        }

        
        #region External Control Accessors

        /// <summary>
        /// Gets/Sets the category of taged files to affect
        /// </summary>
        public FileDisposition Category
        {
            get { return _tcCategory; }
            set
            {
                if (!object.Equals(_tcCategory, value))
                {
                    _tcCategory = value;
                    FireRuleChanged(); 
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Tag that should be used when adding to the file name
        /// </summary>
        public TagID Tag
        {
            get { return _tidTag; }
            set
            {
                if (!object.Equals(_tidTag, value))
                {
                    _tidTag = value;
                    // A new tag can change the set of tags to load, so used tags are updated
                    // before listeners react to the change.
                    TagUpdateUsed();
                    FireRuleChanged();
                }
            }
        } 

        /// <summary>
        /// Gets/Sets the text to use in the case that the tag is not defined
        /// </summary>
        public string EmptyText
        {
            get { return _strEmptyText; }
            set
            {
                if (!object.Equals(_strEmptyText, value))
                {
                    _strEmptyText = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the text to pand the front and end of tags with if the tag is not
        /// going to be prepended or appended bye the default string. To disable this function
        /// set to String.Empty
        /// </summary>
        public string TextPadding
        {
            get { return _strTextPadding; }
            set
            {
                if (!object.Equals(_strTextPadding, value))
                {
                    _strTextPadding = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the place to put the text string
        /// </summary>
        public AddTextAction Position
        {
            get 
            {
                EnsureTextAction();
                return _ataAdd; 
            }
            set 
            {
                // Unlike the other setters, this fires no RuleChanged. Ownership is reassigned to
                // this rule.
                _ataAdd = value;
                _ataAdd.Owner = this;
            }
        }

        #endregion

        #region Rule Operation
        
        protected override void CompileDescription(StringBuilder sbTarget)
        {
            //Get Teh Action
            EnsureTextAction();
            _ataAdd.CompileDescriptionPrefix(sbTarget);

            //Apply
            sbTarget.Append(_tcCategory);
            sbTarget.Append(" tag "); 

            //Get The Tag
            if (_tidTag != null)
            {
                sbTarget.Append("'");
                // This depends on the rule being attached through its owner to a file set whose
                // available tags contain this tag.
                sbTarget.Append(this.Owner.Rules.FileSet.TagsAvailable[_tidTag].Description);
                sbTarget.Append("'");
            }
            else
            {
                sbTarget.Append("unknown"); 
            }

            _ataAdd.CompileDescriptionSufix(sbTarget);
        }

        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            if (_tidTag == null) return strSource; 
            // Files whose tags have not been loaded yet are left unchanged.
            if (fiFile.CurrentFile.Physical.TagValues == null) return strSource;
        

            //Make Sure we have the right Classification
            if (fiFile.CurrentFile.Physical.FileCategory == _tcCategory)
            {
                object objTagVal;
                string strTagVal = String.Empty;

                //Make sure we are Up to Date
                EnsureTextAction(); 

                //Get the Tag Value for the current file
                objTagVal = fiFile.CurrentFile.Physical.TagValues[_tidTag].Value;

                //Convert it to a string if it is not null
                if (objTagVal != null)
                {
                    strTagVal = objTagVal.ToString().AddSpaces(); 
                }

                //Substitute Empty Value for it if it is nothing
                if (String.IsNullOrEmpty(strTagVal))
                {
                    // The value is first passed through AddSpaces, and only a null or empty result
                    // is replaced. For example, a missing tag with the default setting becomes
                    // "$$$".
                    strTagVal = _strEmptyText; 
                }

                //No Point in doing anything if there is no tag output
                if (!String.IsNullOrEmpty(strTagVal))
                {
                    //Clear the Buffer
                    _sbBuffer.Length = 0;
                    _sbBuffer.Append(strTagVal);

                    //Prepend and Append Text but only if this is not the first or last tag
                    switch(_ataAdd.TextAction)
                    {
                        case AddTextAction.Action.AddFront:
                        case AddTextAction.Action.AddEnd:
                            // The current buffer length is passed so the action can judge whether
                            // the inserted text touches the edge. For example, "Song" added at the
                            // end of "Artist" becomes "Artist - Song" with no trailing padding.
                            if (!_ataAdd.IsAtStart(strSource, _sbBuffer.Length)) _sbBuffer.Insert(0, _strTextPadding);
                            if (!_ataAdd.IsAtEnd(strSource, _sbBuffer.Length)) _sbBuffer.Append(_strTextPadding);
                            break; 
                    }
                    
                    //Process the String
                    return _ataAdd.Process(strSource, _sbBuffer.ToString());
                }
            }
            
            //Nothing happened
            return strSource; 
        }

        #endregion

        #region Private Functions

        private void EnsureTextAction()
        {
            if (_ataAdd == null)
            {
                _ataAdd = new AddTextAction();
                _ataAdd.Owner = this; 
            }
        }

        #endregion
    }
}
