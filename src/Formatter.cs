using System.Globalization;
using IXBERO.Core;

namespace IXBEROEngine
{
    public class Formatter : Singleton<Formatter>
    {
        public string GameCurrency(decimal value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
