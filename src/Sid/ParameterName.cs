using System.Security;

namespace Obtanix.Sid
{
    /// <summary>
    /// The name of a parameter, lookup table or array as the SID document writes it.
    /// </summary>
    public class ParameterName
    {
        private readonly string name;

        public ParameterName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The name with XML's special characters escaped, the form settings files use.
        /// </summary>
        public string EscapedName => SecurityElement.Escape(name);

        public override string ToString()
        {
            return name;
        }
    }
}
