/*
 * One grid cell at fixed (U, V) coordinates in its Grid, holding the tile that covers it, or null.
 */
namespace IXBEROEngine
{
    public class GridElement
    {
        public GridElement(Grid grid, int u, int v)
        {
            Grid = grid;
            U = u;
            V = v;
        }

        public Grid Grid { get; private set; }

        public int U { get; private set; }

        public int V { get; private set; }

        public GridTile Tile { get; set; }
    }
}
