/*
 * Stores a name with its value, taking the supplied default instead whenever the given value is
 * null or an empty string.
 */
using System;

namespace DrareBex.DrabeVexData
{
    public class DrabeVexNameValue
    {
        public const int INFO = 0;

        public String Name = null;
        public String Value = null;

        public DrabeVexNameValue(String name, String value, String default_value)
        {
            Name = name;
            if (value != null && value != "")
                Value = value;
            else
                Value = default_value;

        }
    }
}
