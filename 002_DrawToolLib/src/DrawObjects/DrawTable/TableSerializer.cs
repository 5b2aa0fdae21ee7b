/*
 * Exposes a single public static delegate field of type Action<Action>, which callers assign and
 * invoke.
 */
using System;

using Tools;
using DrawToolLib.Hepler;

namespace DrawToolLib.DrawObjects.DrawTable
{
    public class TableSerializer
    {
        public static Action<Action> AddCommandToHistoryEvent;
    }
}
