/*
 * Maps integer (u, v) cells to GridElement objects, creating each one on first request, and
 * records which tile covers each cell. PlaceTile clears every cell the tile already covers and
 * then stamps its new footprint. It then points the tile at its origin element, reparents it under
 * the grid and refreshes its transform. GetNeighbourTiles reads the ring of cells around that
 * footprint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IXBEROEngine
{
    public class Grid : MonoBehaviour
    {
        private readonly Dictionary<(int, int), GridElement> _elements = new Dictionary<(int, int), GridElement>();

        public GridElement GetElement(int u, int v)
        {
            GridElement element;
            if (!_elements.TryGetValue((u, v), out element))
            {
                // Any lookup, including the reads in GetNeighbourTiles, stores an empty element,
                // so the dictionary grows with every cell queried.
                element = new GridElement(this, u, v);
                _elements[(u, v)] = element;
            }
            return element;
        }

        // Placing or moving a tile covers its gridSizeU x gridSizeV cells from (u, v).
        public void PlaceTile(GridTile tile, int u, int v)
        {
            foreach (GridElement element in _elements.Values)
            {
                if (element.Tile == tile)
                {
                    element.Tile = null;
                }
            }
            // Example: a 2 x 2 tile at (2, 2) covers (2,2), (2,3), (3,2) and (3,3), overwriting
            // whatever tile held them.
            for (int i = 0; i < tile.gridSizeU; i++)
            {
                for (int j = 0; j < tile.gridSizeV; j++)
                {
                    GetElement(u + i, v + j).Tile = tile;
                }
            }
            tile.Element = GetElement(u, v);
            tile.transform.parent = transform;
            tile.UpdateTransform();
        }

        // The distinct tiles on the cells that border the tile's footprint.
        public List<GridTile> GetNeighbourTiles(GridTile tile)
        {
            List<GridTile> neighbours = new List<GridTile>();
            // Example: for that tile, u and v both run from 1 to 4, which also visits its own
            // cells; the neighbour != tile test drops those.
            for (int u = tile.Element.U - 1; u <= tile.Element.U + tile.gridSizeU; u++)
            {
                for (int v = tile.Element.V - 1; v <= tile.Element.V + tile.gridSizeV; v++)
                {
                    GridTile neighbour = GetElement(u, v).Tile;
                    if (neighbour != null && neighbour != tile && !neighbours.Contains(neighbour))
                    {
                        neighbours.Add(neighbour);
                    }
                }
            }
            return neighbours;
        }
    }
}
