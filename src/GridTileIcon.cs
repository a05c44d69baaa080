/*
 * Shows one icon above an object out of several keyed requests. SetIcon adds or replaces an entry
 * by key, and RemoveIcon drops one. After either call, UpdateShownIcon destroys the current icon
 * and instantiates a fresh child from the prefab with the highest priority, or leaves none when no
 * entry remains. Instance reuses the object's existing component or adds one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IXBEROEngine
{
    public class GridTileIcon : MonoBehaviour
    {
        public GameObject shownIcon;

        private readonly Dictionary<string, (GameObject prefab, int priority)> _icons = new Dictionary<string, (GameObject, int)>();

        public static GridTileIcon Instance(Component component)
        {
            GridTileIcon tileIcon = component.GetComponent<GridTileIcon>();
            if (tileIcon == null)
            {
                tileIcon = component.gameObject.AddComponent<GridTileIcon>();
            }
            return tileIcon;
        }

        public void SetIcon(string key, CIGEnums.BuildingIcon icon, GameObject prefab, int priority)
        {
            _icons[key] = (prefab, priority);
            UpdateShownIcon();
        }

        public void RemoveIcon(string key)
        {
            _icons.Remove(key);
            UpdateShownIcon();
        }

        // Only the icon of the highest priority is shown.
        private void UpdateShownIcon()
        {
            // The icon is rebuilt even when the winning entry has not changed.
            Destroy(shownIcon);
            shownIcon = null;
            if (_icons.Count > 0)
            {
                // OrderByDescending is stable, so among equal priorities the entry enumerated
                // first wins.
                shownIcon = (GameObject)Instantiate(_icons.Values.OrderByDescending(entry => entry.priority).First().prefab);
                shownIcon.transform.parent = transform;
            }
        }
    }
}
