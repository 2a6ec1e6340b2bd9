// Stand-in for UnityEngine.Grid and UnityEngine.Tilemaps: a grid of square cells and a tilemap that
// keeps which tile is painted in which cell; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Grid : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            var local = transform.InverseTransformPoint(worldPosition);
            return new Vector3Int((int)System.Math.Floor(local.x / cellSize.x), (int)System.Math.Floor(local.y / cellSize.y), 0);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tilemap : Behaviour
    {
        internal readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }
    }
}
