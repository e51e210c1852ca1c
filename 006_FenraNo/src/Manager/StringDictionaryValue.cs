/*
 * Carries an assembly, a dictionary and a value as three settable strings, without logic.
 */
using System.Collections.Generic;

namespace FenraNo.Manager
{
    public class StringDictionaryValue
    {
        public string Assembly { get; set; }
        public string Dictionary { get; set; }
        public string Value { get; set; }
    }
}
