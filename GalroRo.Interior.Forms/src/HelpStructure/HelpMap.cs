using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace GalroRo.Interior.Forms.HelpStructure
{
    /// <summary>
    /// Reprsents a mapping from a set of controls to a set of help identifiers.
    /// </summary>
    /// <typeparam name="T">The type of help identifier</typeparam>
    public class HelpMap<T>
    {
        private T _tDefaultHelpID = default(T);
        private System.Collections.Generic.Dictionary<Control, T> _dictControlMap = new System.Collections.Generic.Dictionary<Control,T>();
        private System.Collections.Generic.Dictionary<Type, T> _dictTypeMap = new System.Collections.Generic.Dictionary<Type, T>();


        public HelpMap(T tdefault)
        {
            _tDefaultHelpID = tdefault;
        }

        #region Control Map Functions
        /// <summary>
        /// Adds this control along with its help ID to this helpmap.
        /// </summary>
        /// <param name="cntrNew">Control to add to this control map</param>
        /// <param name="tID">help id to map to the control</param>
        public void AddControl(Control cntrNew, T tID)
        {
            // A control already in the map keeps its first ID. Adding it again does nothing and
            // does not subscribe Disposed a second time.
            if (!_dictControlMap.ContainsKey(cntrNew))
            {
                cntrNew.Disposed += new EventHandler(cntrNew_Disposed);
                _dictControlMap.Add(cntrNew, tID);
            }
        }

        public void RemoveControl(Control cntrRemove)
        {
            if (_dictControlMap.ContainsKey(cntrRemove))
            {
                // A new delegate over the same target and method is equal to the one added, so
                // this detaches the original handler.
                cntrRemove.Disposed -= new EventHandler(cntrNew_Disposed);
                _dictControlMap.Remove(cntrRemove);
            }
        }

        public void ClearControls()
        {
            // Handlers are detached before Clear so that controls dropped from the map no longer
            // call back into it.
            foreach (KeyValuePair<Control, T> kvp in _dictControlMap)
            {
                kvp.Key.Disposed -= new EventHandler(cntrNew_Disposed);
            } 
            _dictControlMap.Clear();
        }
        #endregion
        #region Type Map Function

        public void AddType(Type typeNew, T tID)
        {
            // Unlike AddControl, adding a type again replaces its ID.
            _dictTypeMap[typeNew] = tID;
        }

        public void RemoveType(Type typeRemove)
        {
            _dictTypeMap.Remove(typeRemove);
        }

        public void ClearTypes()
        {
            _dictTypeMap.Clear();
        }
        #endregion

        /// <summary>
        /// The search walks from the control up through its parents, and the first one with an
        /// entry wins. If none has an entry, the default from the constructor is returned.
        /// </summary>
        public T GetHelpID(Control cntrHelp)
        {
            T tResult = default(T);
            for (Control cntrTemp = cntrHelp; cntrTemp != null; cntrTemp = cntrTemp.Parent)
            {
                if (LookupHelpID(cntrTemp, out tResult))
                {
                    return tResult;
                }
            }
            return _tDefaultHelpID;
        }

        private bool LookupHelpID(Control cntrLookup, out T tResult)
        {
            // A control's own entry beats a type entry. Types must match exactly, so an entry for
            // a base class does not match a subclass.
            if (_dictControlMap.TryGetValue(cntrLookup, out tResult))
                return true;

            Type tpControl = cntrLookup.GetType();
            if (_dictTypeMap.TryGetValue(tpControl, out tResult))
                return true;

            return false;
        }

        //disposed function, protects memory leak by automatic clearing of control
        void cntrNew_Disposed(object sender, EventArgs e)
        {
            RemoveControl((Control)sender);
        }
    }
}
