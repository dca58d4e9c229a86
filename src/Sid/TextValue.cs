using System.Globalization;

namespace Obtanix.Sid
{
    /// <summary>
    /// A value as text, the way the SID document and settings files hold it.
    /// </summary>
    public class TextValue
    {
        private readonly string text;

        public TextValue(string text)
        {
            this.text = text;
        }

        public int AsInt()
        {
            return int.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public double AsDouble()
        {
            return double.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
