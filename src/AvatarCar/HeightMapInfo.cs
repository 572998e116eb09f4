/*
 * Heights of a terrain, as read by HeightMapInfoReader: heights[x, z], and the size of a cell.
 */
namespace AvatarCar
{
    public class HeightMapInfo
    {
        public float[,] heights;
        private float cellSize;

        public HeightMapInfo(float[,] heights, float cellSize)
        {
            this.heights = heights;
            this.cellSize = cellSize;
        }
    }
}
