// Stand-in for the XNA Framework 3.1, written for this game: vertex and index buffers that keep
// the data set into them and give it back, vertex declarations and the vertex types.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    // Copies struct arrays to and from bytes, with an optional stride between elements.
    internal static class BufferData
    {
        internal static void Write<T>(byte[] buffer, int offsetInBytes, T[] data, int startIndex, int elementCount, int stride) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (stride == 0) stride = size;
            for (int i = 0; i < elementCount; i++)
            {
                T value = data[startIndex + i];
                MemoryMarshal.Write(new Span<byte>(buffer, offsetInBytes + i * stride, size), in value);
            }
        }

        internal static void Read<T>(byte[] buffer, int offsetInBytes, T[] data, int startIndex, int elementCount, int stride) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (stride == 0) stride = size;
            for (int i = 0; i < elementCount; i++)
                data[startIndex + i] = MemoryMarshal.Read<T>(new ReadOnlySpan<byte>(buffer, offsetInBytes + i * stride, size));
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        internal byte[] bytes;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice)
        {
            bytes = new byte[sizeInBytes];
            BufferUsage = usage;
        }

        public BufferUsage BufferUsage { get; private set; }

        public void SetData<T>(T[] data) where T : struct { SetData(0, data, 0, data.Length, 0); }
        /// <summary>
        /// Writes into the kept byte array. A vertexStride of 0 packs elements back to back, so
        /// three 12-byte Vector3 values fill bytes 0 to 35.
        /// </summary>
        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride) where T : struct
        {
            BufferData.Write(bytes, offsetInBytes, data, startIndex, elementCount, vertexStride);
        }

        /// <summary>
        /// Reads back whatever bytes were set, even from a buffer made with BufferUsage.WriteOnly,
        /// where XNA throws NotSupportedException.
        /// </summary>
        public void GetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride) where T : struct
        {
            BufferData.Read(bytes, offsetInBytes, data, startIndex, elementCount, vertexStride);
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        internal byte[] bytes;

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
            : base(graphicsDevice)
        {
            bytes = new byte[sizeInBytes];
            BufferUsage = usage;
            IndexElementSize = elementSize;
        }
        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage)
            : this(graphicsDevice, Marshal.SizeOf(indexType) * elementCount, usage,
                   Marshal.SizeOf(indexType) == 4 ? IndexElementSize.ThirtyTwoBits : IndexElementSize.SixteenBits) { }

        public BufferUsage BufferUsage { get; private set; }
        public IndexElementSize IndexElementSize { get; private set; }

        public void SetData<T>(T[] data) where T : struct { SetData(0, data, 0, data.Length); }
        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount) where T : struct
        {
            BufferData.Write(bytes, offsetInBytes, data, startIndex, elementCount, 0);
        }

        public void GetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount) where T : struct
        {
            BufferData.Read(bytes, offsetInBytes, data, startIndex, elementCount, 0);
        }
    }

    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// The elements are dropped in this stub, while XNA's declaration keeps them and hands them
        /// back from GetVertexElements.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : base(graphicsDevice) { }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position; Normal = normal; TextureCoordinate = textureCoordinate;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
        public static int SizeInBytes { get { return 32; } }
    }
}
