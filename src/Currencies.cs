/*
 * Maps currency names to decimal amounts. The + and - operators return a new instance over the
 * union of both sides' names, adding or subtracting each amount, and Round likewise returns a
 * rounded copy. A missing name reads as 0, so Contains and ContainsPositive test the amount rather
 * than the key. Zero builds a fresh empty instance on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXBERO.Core
{
    [Serializable]
    public class Currencies
    {
        private readonly Dictionary<string, decimal> _values = new Dictionary<string, decimal>();

        public Currencies()
        {
        }

        public Currencies(string name, decimal value)
        {
            _values[name] = value;
        }

        public static Currencies Zero
        {
            get
            {
                return new Currencies();
            }
        }

        public IEnumerable<string> Names
        {
            get
            {
                return _values.Keys;
            }
        }

        public decimal GetValue(string name)
        {
            decimal value;
            _values.TryGetValue(name, out value);
            return value;
        }

        public bool Contains(string name)
        {
            return GetValue(name) != 0m;
        }

        public bool ContainsPositive(string name)
        {
            return GetValue(name) > 0m;
        }

        public Currencies Round()
        {
            Currencies rounded = new Currencies();
            foreach (string name in Names)
            {
                // AwayFromZero rounds 2.5 to 3 and -2.5 to -3.
                rounded._values[name] = Math.Round(GetValue(name), MidpointRounding.AwayFromZero);
            }
            return rounded;
        }

        public static Currencies operator +(Currencies a, Currencies b)
        {
            return Combine(a, b, 1m);
        }

        public static Currencies operator -(Currencies a, Currencies b)
        {
            return Combine(a, b, -1m);
        }

        private static Currencies Combine(Currencies a, Currencies b, decimal sign)
        {
            Currencies result = new Currencies();
            // Example: Cash 2000 minus Cash 400 gives Cash 1600; a name found only in b gets sign
            // times its amount, so an empty set minus Gold 5 gives Gold -5.
            foreach (string name in a.Names.Union(b.Names))
            {
                result._values[name] = a.GetValue(name) + sign * b.GetValue(name);
            }
            return result;
        }
    }
}
