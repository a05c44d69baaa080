/*
 * Records plings as text instead of drawing them. Each Show call appends "type value at position"
 * to shownPlings, and the overloads with several values join them with spaces first. The list only
 * grows, since nothing here clears it.
 */
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;

namespace IXBEROEngine
{
    public class IconManager : Singleton<IconManager>
    {
        public List<string> shownPlings = new List<string>();

        public void Show(CIGEnums.PlingType type, string value, Vector3 position)
        {
            shownPlings.Add(string.Format("{0} {1} at {2}", type, value, position));
        }

        public void Show(CIGEnums.PlingType type, string value1, string value2, Vector3 position)
        {
            Show(type, value1 + " " + value2, position);
        }

        public void Show(CIGEnums.PlingType type, string value1, string value2, string value3, Vector3 position)
        {
            Show(type, value1 + " " + value2 + " " + value3, position);
        }
    }
}
