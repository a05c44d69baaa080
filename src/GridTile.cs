/*
 * Describes an object's footprint and placement on a grid: its size in cells, the ground type it
 * requires, its origin Element and a status. Setting the status sends OnGridTileStatusChanged with
 * the old status to the components on the object, which is how HappinessBuilding's virtual handler
 * is reached. UpdateTransform moves the object to its origin cell and raises
 * DidUpdateTransformEvent.
 */
using System;
using UnityEngine;

namespace IXBEROEngine
{
    public class GridTile : MonoBehaviour
    {
        public int gridSizeU = 1;
        public int gridSizeV = 1;
        public int requiredGridType;
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer bottomRenderer;

        public event Action<GridTile> DidUpdateTransformEvent;

        private CIGEnums.Status _currentStatus;

        public GridElement Element { get; set; }

        public CIGEnums.Status CurrentStatus
        {
            get
            {
                return _currentStatus;
            }
            set
            {
                CIGEnums.Status oldStatus = _currentStatus;
                _currentStatus = value;
                gameObject.SendMessage("OnGridTileStatusChanged", oldStatus);
            }
        }

        // Tiles further back are drawn first.
        public void UpdateTransform()
        {
            // Element must already be set, as PlaceTile does before calling this.
            transform.localPosition = new Vector3(Element.U, Element.V, 0f);
            // Example: the tile at (2, 2) gets order -4 and the one at (4, 2) gets order -6, so
            // the first draws over the second.
            spriteRenderer.sortingOrder = -(Element.U + Element.V);
            if (DidUpdateTransformEvent != null)
            {
                DidUpdateTransformEvent(this);
            }
        }
    }
}
