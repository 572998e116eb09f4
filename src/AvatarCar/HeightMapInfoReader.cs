/*
 * Reads a heightmap from compiled content: cell size, width and height, then width*height floats.
 * Each x column is read in full before the next one starts.
 */
using Microsoft.Xna.Framework.Content;

namespace AvatarCar
{
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            float cellSize = input.ReadSingle();
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            // existingInstance is ignored, so every call builds a new HeightMapInfo; a width or
            // height of zero gives an empty grid.
            float[,] heightData = new float[width, height];
            for (int x = 0; x < width; ++x)
                for (int y = 0; y < height; ++y)
                    heightData[x, y] = input.ReadSingle();
            return new HeightMapInfo(heightData, cellSize);
        }
    }
}
