/*
 * Formats currencies as amount and name pairs joined by commas, for example Cash 2000 as "2,000
 * Cash", and skips zero amounts.
 */
using System.Linq;
using IXBERO.Core;
using IXBEROEngine;

public static class CIGUtilities
{
    public static string LocalizedString(Currencies currencies)
    {
        return string.Join(", ", currencies.Names.Where(currencies.Contains).Select(name => Formatter.Instance.GameCurrency(currencies.GetValue(name)) + " " + name));
    }
}
