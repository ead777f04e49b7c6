/*
 * Holds one field's name, alias, GPX type and length as plain settable properties. Create fills in
 * the first three in a single call.
 */
namespace SoldeVik.GPX
{
    public class FieldInfo
    {
        private string _name;
        private string _alias;
        private GpxFieldType _type;
        private int _length;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        public GpxFieldType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Length is not set here, so it stays at the int default of 0 until a caller assigns it.
        /// </summary>
        public static FieldInfo Create(string name, string alias, GpxFieldType fieldType)
        {
            return new FieldInfo()
            {
                Name = name,
                Alias = alias,
                Type = fieldType
            };
        }
    }
}
