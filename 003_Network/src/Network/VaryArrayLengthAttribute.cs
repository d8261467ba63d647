/*
 * Marks an array field whose length ReadClass takes from the named field of the same class.
 */
namespace Network
{
    public class VaryArrayLengthAttribute : System.Attribute
    {
        public string m_ArrayLengthField;
        public VaryArrayLengthAttribute(string arrayLengthField)
        {
            this.m_ArrayLengthField = arrayLengthField;
        }
    }
}
