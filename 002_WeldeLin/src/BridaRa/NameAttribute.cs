using System;

namespace BridaRa
{
    /// <summary>
    /// This class defines an attribute that is applied to a class
    /// to give it a type name that can also include spaces. 
    /// These type names serve as labels in the toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class NameAttribute : Attribute
    {
        private readonly string _Name;
        public NameAttribute(string name)
        {
            _Name = name;
        }

        public string Name
        { get { return _Name; } }

        // This is how we will get the value of the attribute from within BaseModule. 
        // Here, t is the System.Type of the module, equivalent to the typeof() operator.
        public static NameAttribute GetNameAttribute(Type t)
        {
            NameAttribute ret;
            try
            {
                // The lookup includes base classes, so a subclass without its own NameAttribute
                // uses its ancestor's.
                if (!(t.IsDefined(typeof(NameAttribute), true)))
                {
                    throw new Exception("Module needs a NameAttribute.");
                }
                else
                {
                    Object[] attrs = t.GetCustomAttributes(typeof(NameAttribute), true);
                    // AllowMultiple is false, so the first entry is the only one.
                    ret = (NameAttribute)attrs[0];
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the missing-attribute case above, surfaces as this
                // message with the cause as inner exception.
                throw new Exception("Module needs a NameAttribute.", ex);
            }
            return ret;
        }
    }
}
