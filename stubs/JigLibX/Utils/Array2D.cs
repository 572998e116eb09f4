// Stand-in for JigLibX (JigLibX.Utils.Array2D), handing its physics to Jitter2.
namespace JigLibX.Utils
{
    /// <summary>A two-dimensional grid of floats (heights of a Heightmap).</summary>
    public class Array2D
    {
        internal readonly float[,] values;

        public Array2D(int nx, int nz)
        {
            values = new float[nx, nz];
        }

        public void SetAt(int i, int j, float val)
        {
            values[i, j] = val;
        }

        internal int Nx { get { return values.GetLength(0); } }
        internal int Nz { get { return values.GetLength(1); } }
    }
}
