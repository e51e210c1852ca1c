/*
 * Holds two settable strings, an assembly and a dictionary, with no logic.
 */
using System.Collections.Generic;

namespace FenraNo.Manager
{
    class StringDictionary
    {
        public string Assembly { get; set; }
        public string Dictionary { get; set; }
    }
}
