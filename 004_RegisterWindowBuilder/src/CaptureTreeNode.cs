/*
 * Represents one captured register access as a node in an Aga tree. The constructor fills the
 * mode, parameter name, address, data and byte text; the time, cell and value text, the read-back
 * and safe-load flags and the capture type are set afterwards through properties. The string
 * setters call NotifyModel only when the new value differs, so assigning an equal value triggers
 * nothing. The boolean flags and Type change without any notification. Clone copies a node
 * together with all of its descendants, and IsWrite and IsSpecial are computed from the flags and
 * the type on each read rather than stored.
 */
namespace RegisterWindowBuilder
{
    using Aga.Controls.Tree;

    internal class CaptureTreeNode : Node
    {
        // Methods
        public CaptureTreeNode(string mode, string paramName, string paramAddress, string data, string bytes) : base("")
        {
            _modeText = mode;
            _paramName = paramName;
            _paramAddress = paramAddress;
            _data = data;
            _bytes = bytes;
        }

        /// <summary>
        /// Makes a deep copy by cloning each child through recursion, so every child must itself be
        /// a CaptureTreeNode, or the cast gives null and the nested Clone call throws.
        /// </summary>
        public object Clone()
        {
            // The constructor fields and the row type flags are copied. Time, cell and value start
            // out at their defaults in the copy.
            CaptureTreeNode node = new CaptureTreeNode(_modeText, _paramName, _paramAddress, _data, _bytes);
            node._type = _type;
            node._bIsReadBack = _bIsReadBack;
            node._bIsSafeLoad = _bIsSafeLoad;
            for (int i = 0; i < Nodes.Count; i++)
            {
                CaptureTreeNode node2 = (Nodes[i] as CaptureTreeNode).Clone() as CaptureTreeNode;
                node.Nodes.Add(node2);
            }
            return node;
        }

        // Properties
        public virtual bool IsSafeLoad
        {
            get
            {
                return _bIsSafeLoad;
            }
            // Unlike the string properties, changing this flag does not call NotifyModel.
            set
            {
                _bIsSafeLoad = value;
            }
        }

        /// <summary>
        /// Backed by _bIsReadBack; like IsSafeLoad, setting it raises no model notification.
        /// </summary>
        public virtual bool IsRead
        {
            get
            {
                return _bIsReadBack;
            }
            set
            {
                _bIsReadBack = value;
            }
        }

        public string ModeText
        {
            get
            {
                return _modeText;
            }
            set
            {
                // The comparison is by string value, so assigning an equal string skips
                // NotifyModel; the same pattern holds for every string property below.
                if (_modeText != value)
                {
                    _modeText = value;
                    NotifyModel();
                }
            }
        }

        /// <summary>
        /// Null until assigned, because neither the constructor nor Clone sets it.
        /// </summary>
        public virtual string TimeText
        {
            get
            {
                return _time;
            }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    NotifyModel();
                }
            }
        }

        /// <summary>
        /// Like TimeText, this starts out null and is not carried over by Clone.
        /// </summary>
        public virtual string CellText
        {
            get
            {
                return _cellName;
            }
            set
            {
                if (_cellName != value)
                {
                    _cellName = value;
                    NotifyModel();
                }
            }
        }

        public virtual string ParamName
        {
            get
            {
                return _paramName;
            }
            set
            {
                if (_paramName != value)
                {
                    _paramName = value;
                    NotifyModel();
                }
            }
        }

        public virtual string ParamAddress
        {
            get
            {
                return _paramAddress;
            }
            set
            {
                if (_paramAddress != value)
                {
                    _paramAddress = value;
                    NotifyModel();
                }
            }
        }

        public virtual string DataText
        {
            get
            {
                return _data;
            }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    NotifyModel();
                }
            }
        }

        /// <summary>
        /// Also null until set, and left unset in a clone.
        /// </summary>
        public virtual string ValueText
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    NotifyModel();
                }
            }
        }

        public virtual string ByteText
        {
            get
            {
                return _bytes;
            }
            set
            {
                if (_bytes != value)
                {
                    _bytes = value;
                    NotifyModel();
                }
            }
        }

        /// <summary>
        /// True only for nodes that are none of safe-load, read-back, Write or SingleWrite; for
        /// example, a node with both flags false and type Write gives false because IsWrite is
        /// true.
        /// </summary>
        public virtual bool IsSpecial
        {
            get
            {
                return !IsSafeLoad && !IsRead && !IsWrite && _type != CaptureText.CaptureType.SingleWrite;
            }
        }

        /// <summary>
        /// Setting the type raises no notification; IsWrite and IsSpecial read it again on each
        /// access.
        /// </summary>
        public CaptureText.CaptureType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Only CaptureType.Write counts here; a SingleWrite node gives false, but IsSpecial still
        /// excludes it by its own check.
        /// </summary>
        public virtual bool IsWrite
        {
            get
            {
                return _type == CaptureText.CaptureType.Write;
            }
        }

        // Fields
        private bool _bIsSafeLoad;
        private bool _bIsReadBack;
        
        private string _modeText;
        private string _time;
        private string _cellName;
        private string _paramName;
        private string _paramAddress;
        private string _data;
        private string _value;
        private string _bytes;
        /// <summary>
        /// Holds the enum's zero value until Type is set or Clone copies it.
        /// </summary>
        private CaptureText.CaptureType _type;
    }
}
