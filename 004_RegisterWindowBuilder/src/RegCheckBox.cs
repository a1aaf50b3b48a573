/*
 * A Windows Forms CheckBox that also carries a list of names, two tag pointers, a default value
 * and a control index as plain get and set properties. It adds no behavior; the values are only
 * stored for callers.
 */
using System;
using System.Collections.Generic;

namespace RegisterWindowBuilder
{
    public class RegCheckBox : System.Windows.Forms.CheckBox
    {
        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        private List<String> _names;
        private int _tagpointer;
        private int _nexttagpointer;
        private int _defaultvalue;
        private int _controlindex;

        public RegCheckBox()
            : base()
        {
        }

        public List<String> Names
        {
            get { return _names; }
            set { _names = value; }
        }

        public int TagPointer
        {
            get { return _tagpointer; }
            set { _tagpointer = value; }
        }

        public int NextTagPointer
        {
            get { return _nexttagpointer; }
            set { _nexttagpointer = value; }
        }

        public int DefaultValue
        {
            get { return _defaultvalue; }
            set { _defaultvalue = value; }
        }

        public int ControlIndex
        {
            get { return _controlindex; }
            set { _controlindex = value; }
        }
    }
}
