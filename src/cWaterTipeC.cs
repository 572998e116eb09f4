/*
 * Builds a flat vertex grid once and draws it with a water shader tuned by the fields below. The
 * constructor fixes the grid at 256 by 256, resets tuning through SetDefault, then calls
 * LoadContent, which loads the cube map and effect, fills the vertex and index buffers and makes
 * the vertex declaration. Each frame Draw pushes the matrices and every tuning value into the
 * effect, sets the buffers and the declaration on the device and renders every pass, while Update only feeds it the time. Buffers and the grid's
 * world offset are computed only in LoadContent, so later changes to Width, Height or Position do
 * not reach the drawn grid.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class cWaterTipeC
{
    #region Private

    /// <summary>
    /// Supplies the content manager and graphics device used for both loading and drawing.
    /// </summary>
    private Game game;

    /// <summary>
    /// Filled once in LoadContent; Draw binds both on every call.
    /// </summary>
    private VertexBuffer vb;
    private IndexBuffer ib;
    private VertexDeclaration vertexDeclaration;

    /// <summary>
    /// World translation used by Draw; LoadContent overwrites the constructor's value with
    /// basePosition shifted back by half the grid, so the grid is centred on it in X and Z.
    /// </summary>
    private Vector3 myPosition;
    private Vector3 myScale;
    private Quaternion myRotation;

    Effect effect;
    /// <summary>
    /// Tightly packed layout with no padding, all elements read from stream 0: position, normal,
    /// texture coordinate, tangent and binormal.
    /// </summary>
    public struct VertexMultitextured
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Vector3 Tangent;
        public Vector3 BiNormal;

        /// <summary>
        /// 12 + 12 + 8 + 12 + 12 = 56 bytes per vertex; this stride sizes the vertex buffer and
        /// binds the stream, so it must equal the last element's offset plus its size.
        /// </summary>
        public static int SizeInBytes = 4*3+4*3 + 4*2 + 4*3+4*3 ;

        /// <summary>
        /// Each offset is the running sum of the earlier fields' sizes: 0, 12, 24, 32 and 44;
        /// reordering the struct fields means changing these to match.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
    {
      new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
      new VertexElement(0, 4*3, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
      new VertexElement(0, 4*3+4*3, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
      new VertexElement(0, 4*3 + 4*3 + 4*2, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0),
      new VertexElement(0, 4*3 + 4*3 + 4*2+4*3, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0)
    };


    } 

    /// <summary>
    /// Row-major: vertex (x, y) is stored at x + y * myWidth.
    /// </summary>
    private VertexMultitextured[] myVertices;
    Vector3 basePosition;
    /// <summary>
    /// The constructor replaces these 128 defaults with 256 before any buffer is built.
    /// </summary>
    int myHeight = 128;
    int myWidth = 128;

    /// <summary>
    /// Sent to the shader on every Draw; SetDefault writes these same starting values again.
    /// </summary>
    float bumpHeight = 0.5f;
    Vector2 textureScale = new Vector2(4, 4);
    Vector2 bumpSpeed = new Vector2(0, 0.05f);
    float fresnelBias = 0.025f;
    float fresnelPower = 1.0f;
    float hdrMultiplier = 1.0f;
    Color deepWaterColor = Color.Black;
    Color shallowWaterColor = Color.SkyBlue;
    Color reflectionColor = Color.White;
    float reflectionAmount = 0.5f;
    float waterAmount = 0.0f;
    float waveAmplitude = 0.5f;
    float waveFrequency = 0.1f;
    #endregion

    #region Public Properties
    /// <summary>
    /// The setter updates only basePosition, not the myPosition that Draw translates by.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return basePosition;
        }

        set
        {
            basePosition = value;
        }
    }
    public float BumpHeight
    {
        get
        {
            return bumpHeight;
        }
        set
        {
            bumpHeight = value;
        }
    }
    public Vector2 TextureScale
    {
        get
        {
            return textureScale;
        }
        set
        {
            textureScale = value;
        }
    }
    public Vector2 BumpSpeed
    {
        get
        {
            return bumpSpeed;
        }
        set
        {
            bumpSpeed = value;
        }
    }
    public float FresnelBias
    {
        get
        {
            return fresnelBias;
        }
        set
        {
            fresnelBias = value;
        }
    }
    public float FresnelPower
    {
        get
        {
            return fresnelPower;
        }
        set
        {
            fresnelPower = value;
        }
    }
    public float HDRMultiplier
    {
        get
        {
            return hdrMultiplier;
        }
        set
        {
            hdrMultiplier = value;
        }
    }
    public Color DeepWaterColor
    {
        get
        {
            return deepWaterColor;
        }
        set
        {
            deepWaterColor = value;
        }
    }
    public Color ShallowWaterColor
    {
        get
        {
            return shallowWaterColor;
        }
        set
        {
            shallowWaterColor = value;
        }
    }
    public Color ReflectionColor
    {
        get
        {
            return reflectionColor;
        }
        set
        {
            reflectionColor = value;
        }
    }
    public float ReflectionAmount
    {
        get
        {
            return reflectionAmount;
        }
        set
        {
            reflectionAmount = value;
        }
    }
    public float WaterAmount
    {
        get
        {
            return waterAmount;
        }
        set
        {
            waterAmount = value;
        }
    }
    public float WaveAmplitude
    {
        get
        {
            return waveAmplitude;
        }
        set
        {
            waveAmplitude = value;
        }
    }
    public float WaveFrequency
    {
        get
        {
            return waveFrequency;
        }
        set
        {
            waveFrequency = value;
        }
    }

    /// <summary>
    /// Draw derives its vertex and primitive counts from these fields, so they must keep the values
    /// the buffers were built with.
    /// </summary>
    public int Height
    {
        get
        {
            return myHeight;
        }
        set
        {
            myHeight = value;
        }
    }
    public int Width
    {
        get
        {
            return myWidth;
        }
        set
        {
            myWidth = value;
        }
    }

    #endregion

    TextureCube skyTexture;
    /// <summary>
    /// Size and base position must be set before LoadContent, which sizes the grid and centres it
    /// from them.
    /// </summary>
    public cWaterTipeC(Game game, Vector3 position, Vector3 scale)
    {
        this.game = game;

        basePosition = position;
        myWidth = 256;
        myHeight = 256;

        myPosition = position;
        myScale = scale;
        // (0, 0, 0, 1) is the identity quaternion, so the water starts unrotated.
        myRotation = new Quaternion(0, 0, 0, 1);

        SetDefault();

        LoadContent();
    }

    public void SetDefault()
    {
        bumpHeight = 0.5f;
        textureScale = new Vector2(4, 4);
        bumpSpeed = new Vector2(0, 0.05f);
        fresnelBias = 0.025f;
        fresnelPower = 1.0f;
        hdrMultiplier = 1.0f;
        deepWaterColor = Color.Black;
        shallowWaterColor = Color.SkyBlue;
        reflectionColor = Color.White;
        reflectionAmount = 0.5f;
        waterAmount = 0.0f;
        waveAmplitude = 0.5f;
        waveFrequency = 0.1f;
    }


    protected void LoadContent()
    {
        skyTexture = this.game.Content.Load<TextureCube>("cubemap");
        effect = this.game.Content.Load<Effect>("Water/Water");

        // Integer halving of the grid size; with 256 by 256 and base (10, 0, 20) this gives (-118,
        // 0, -108).
        myPosition = new Vector3((basePosition.X) - (myWidth / 2), basePosition.Y, (basePosition.Z) - (myHeight / 2));

        myVertices = new VertexMultitextured[myWidth * myHeight];

        //Create Vertices
        for (int x = 0; x < myWidth; x++)
        {
            for (int y = 0; y < myHeight; y++)
            {
                // The x index becomes Z and y becomes X, so the grid lies at height 0 spanning
                // 0..myHeight-1 in X and 0..myWidth-1 in Z.
                myVertices[x + y * myWidth].Position = new Vector3(
                    y, 0.0f, x);
                myVertices[x + y * myWidth].Normal = new Vector3(
                    0, -1, 0);
                // Coordinates grow by 1/30 per vertex, so the texture repeats about every 30
                // cells.
                myVertices[x + y * myWidth].TextureCoordinate.X =
                    x / 30.0f;
                myVertices[x + y * myWidth].TextureCoordinate.Y =
                    y / 30.0f;
                
            }
        }

        for (int x = 0; x < myWidth; x++)
        {
            for (int y = 0; y < myHeight; y++)
            {
                //normals: (tangent, bitangent, normal)
                //tangents: (x, 0, first_derivative(h(x), z))
                //bitangents: (0, z, first_derivative(h(z), x))
                #region complex tangent and bioTangent calc

                if ((x != 0) && (x < myWidth - 1))
                {
                    // Central difference of the two neighbours; on this flat layout it gives (0,
                    // 0, -2) inside and (0, 0, -1) on the first and last columns, whose one-sided
                    // differences keep the index within the row.
                    myVertices[x + y * myWidth].Tangent =
                        myVertices[x - 1 + y * myWidth].Position -
                        myVertices[x + 1 + y * myWidth].Position;
                }
                else if (x == 0)
                {
                    myVertices[x + y * myWidth].Tangent =
                        myVertices[x + y * myWidth].Position -
                        myVertices[x + 1 + y * myWidth].Position;
                }
                else
                {
                    myVertices[x + y * myWidth].Tangent =
                        myVertices[x - 1 + y * myWidth].Position -
                        myVertices[x + y * myWidth].Position;
                }

                if ((y != 0) && (y < myHeight - 1))
                {
                    // Same along y, giving (-2, 0, 0) inside and (-1, 0, 0) on the first and last
                    // rows.
                    myVertices[x + y * myWidth].BiNormal =
                        myVertices[x + (y - 1) * myWidth].Position -
                        myVertices[x + (y + 1) * myWidth].Position;
                }
                else if (y == 0)
                {
                    myVertices[x + y * myWidth].BiNormal =
                        myVertices[x + y * myWidth].Position -
                        myVertices[x + (y + 1) * myWidth].Position;
                }
                else
                {
                    myVertices[x + y * myWidth].BiNormal =
                        myVertices[x + (y - 1) * myWidth].Position -
                        myVertices[x + y * myWidth].Position;
                }

                #endregion
            }
        }

        vb = new VertexBuffer(this.game.GraphicsDevice,
            VertexMultitextured.SizeInBytes * myWidth * myHeight, BufferUsage.WriteOnly);
        vb.SetData(myVertices);

        // Two triangles, six indices, per cell: 255 * 255 * 6 = 390150 for the 256 grid. Indices
        // are 16-bit, so Width * Height must stay at or below 65536.
        short[] indices = new short[(myWidth - 1) * (myHeight - 1) * 6];
        for (short x = 0; x < myWidth - 1; x++)
        {
            for (short y = 0; y < myHeight - 1; y++)
            {
                // Cell (x, y) fills the six slots from (x + y * (myWidth - 1)) * 6; for cell (0,
                // 0) with width 256 the triangles are 257, 1, 0 and 257, 0, 256.
                indices[(x + (y * (myWidth - 1))) * 6] = (short)((x + 1) +
                    ((y + 1) * myWidth));
                indices[(x + (y * (myWidth - 1))) * 6 + 1] = (short)((x + 1) +
                    (y * myWidth));
                indices[(x + (y * (myWidth - 1))) * 6 + 2] = (short)(x +
                    (y * myWidth));

                indices[(x + (y * (myWidth - 1))) * 6 + 3] = (short)((x + 1) +
                    ((y + 1) * myWidth));
                indices[(x + (y * (myWidth - 1))) * 6 + 4] = (short)(x +
                    (y * myWidth));
                indices[(x + (y * (myWidth - 1))) * 6 + 5] = (short)(x +
                    ((y + 1) * myWidth));
            }
        }

        ib = new IndexBuffer(this.game.GraphicsDevice, typeof(short),
            (myWidth - 1) * (myHeight - 1) * 6, BufferUsage.WriteOnly);
        ib.SetData(indices);
        // Made only here; Draw sets it on the device with the buffers, as other draws change it.
        vertexDeclaration = new VertexDeclaration(
            this.game.GraphicsDevice, VertexMultitextured.VertexElements);

    }

    #region Draw and Update

    /// <summary>
    /// Medoto de dibujo del Water.
    /// </summary>
    /// <param name="camera">La camara Actual.</param>
    public void Draw(Camera camera)
    {
        //set world, view, and projection matricies:
        Matrix world = Matrix.CreateScale(myScale) *
                Matrix.CreateFromQuaternion(myRotation) *
                Matrix.CreateTranslation(myPosition);

        // The inverse view matrix carries the camera's world position in its translation, giving
        // the shader the eye point for its reflection terms.
        Matrix wvp = world * camera.ViewMatrix * camera.ProjectionMatrix;
        Matrix wv = world * camera.ViewMatrix;
        Matrix iv = Matrix.Invert(camera.ViewMatrix);

        //set Effect Paramaters:
        effect.Parameters["tEnvMap"].SetValue(
            skyTexture);
        // ContentManager caches loaded assets, so after the first frame this call returns the same
        // texture.
        effect.Parameters["tNormalMap"].SetValue(
            this.game.Content.Load<Texture2D>("Water/waves2"));

        effect.Parameters["matWorldViewProj"].SetValue(wvp);
        effect.Parameters["matWorld"].SetValue(world);
        effect.Parameters["matWorldView"].SetValue(wv);
        effect.Parameters["matViewI"].SetValue(iv);

        effect.Parameters["fBumpHeight"].SetValue(bumpHeight);
        effect.Parameters["vTextureScale"].SetValue(textureScale);
        effect.Parameters["vBumpSpeed"].SetValue(bumpSpeed);
        effect.Parameters["fFresnelBias"].SetValue(fresnelBias);
        effect.Parameters["fFresnelPower"].SetValue(fresnelPower);
        effect.Parameters["fHDRMultiplier"].SetValue(hdrMultiplier);
        effect.Parameters["vDeepColor"].SetValue(deepWaterColor.ToVector4());
        effect.Parameters["vShallowColor"].SetValue(
            shallowWaterColor.ToVector4());
        effect.Parameters["vReflectionColor"].SetValue(
            reflectionColor.ToVector4());
        effect.Parameters["fReflectionAmount"].SetValue(reflectionAmount);
        effect.Parameters["fWaterAmount"].SetValue(waterAmount);
        effect.Parameters["fWaveAmp"].SetValue(waveAmplitude);
        effect.Parameters["fWaveFreq"].SetValue(waveFrequency);

        //set vertex and index buffer streams:
        this.game.GraphicsDevice.Vertices[0].SetSource(
            vb, 0, VertexMultitextured.SizeInBytes);

        this.game.GraphicsDevice.Indices = ib;
        this.game.GraphicsDevice.VertexDeclaration = vertexDeclaration;

        //Draw terrain via primitives
        effect.Begin(SaveStateMode.SaveState);// Preserve the render state between passes - we need alpha for the interstitial waves
        // Each pass of the current technique draws the whole grid once.
        for (int pass = 0; pass < effect.CurrentTechnique.Passes.Count; pass++)
        {
            effect.CurrentTechnique.Passes[pass].Begin();
            // Counts come from the grid size: 256 * 256 = 65536 vertices and 255 * 255 * 2 =
            // 130050 triangles.
            this.game.GraphicsDevice.DrawIndexedPrimitives(
                PrimitiveType.TriangleList,
                0, 0, myWidth * myHeight, 0,
                (myWidth - 1) * (myHeight - 1) * 2);

            effect.CurrentTechnique.Passes[pass].End();
        }
        effect.End();
    }

    /// <summary>
    /// Only fTime is set, and Draw never touches it, so the last value persists; the input is
    /// divided by 1000, so 2500 becomes 2.5.
    /// </summary>
    public void Update(float framespeed)
    {
        // Update the time
        effect.Parameters["fTime"].SetValue(framespeed / 1000.0f);

    }

    #endregion
}
