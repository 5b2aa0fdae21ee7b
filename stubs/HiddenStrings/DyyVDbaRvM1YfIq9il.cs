// Stands in for the string-hiding helper that 004_NorviTra/src/Hepler/ConvertTOTSPL.cs calls
// (KX0HrYNeb(int) returns the hidden text of an id). The hidden strings are not available: this
// stand-in holds none and decodes nothing, so every call fails and ConvertTOTSPL.TXT ends in its
// own failure path (it returns false and the designer shows its "save failed" message).
using System;

namespace vJiGl01UUJfXfNWas3
{
    public static class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " is not available.");
        }
    }
}
