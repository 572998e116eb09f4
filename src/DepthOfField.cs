/*
 * Applies a depth-of-field blur to a finished frame. GetDepthMap first draws every visible entity
 * with the depth shader into its own render target. Once the scene is in the back buffer,
 * PostProcessing copies it into a texture and blurs that copy horizontally, then vertically,
 * through two more render targets. It then draws the sharp frame, the blurred frame and the depth
 * map through the combine shader back to the screen. Initialize must run before either method, and
 * GetDepthMap must run earlier in the same frame than PostProcessing, which reads its result.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

// Depth el efecto q lo compone...
/* DepthRenderTarget RT..
 * GaussianHBlurRenderTarget RT..
 * GaussianVBlurRenderTarget RT..
 * RenderTarget.ResolveTexture2D... resolvemos el vbuffer y lo metemos en la textura llamada resolveTarget...
 */
public class DepthOfField
{
    private ResolveTexture2D resolveTarget;
    private RenderTarget2D depthRT;
    private RenderTarget2D GaussianHRT;
    private RenderTarget2D GaussianVRT;
    private SpriteBatch spriteBatch;
    private GraphicsDevice device;
    private VertexDeclaration vertexDeclaration;

    private Effect depth;
    private Effect gaussianBlur;
    private Effect combine;

    /// <summary>
    /// Focus distance passed to the depth shader as MaxDepth, kept within minDepth..maxDepth (200
    /// to 600, as set in the constructor).
    /// </summary>
    private float depthActual;
    private float minDepth;
    private float maxDepth;

    public DepthOfField()
    {
        depthActual = 200;
        minDepth = 200;
        maxDepth = 600;
    }
    public float DepthActual
    {
        get { return depthActual; }
        set 
        {
            depthActual = value;
            // Clamped on every write, so from 580 a call to IncrementarDepth(50) stops at 600.
            if (depthActual < minDepth) depthActual = minDepth;
            if (depthActual > maxDepth) depthActual = maxDepth;
        }
    }
    public void IncrementarDepth(float f)       { DepthActual += f; }
    public void DecrementarDepth(float f)       { DepthActual -= f; }

    // initializacion del depth of view shader efect....
    public void Initialize(GraphicsDevice device, ContentManager content)
    {
        this.device = device;
        PresentationParameters pp = device.PresentationParameters;
        // All three targets copy the back buffer's size, format and multisampling with one mip
        // level, so the full-screen passes line up pixel for pixel.
        depthRT = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
        GaussianHRT = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
        GaussianVRT = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
        // Same size and format as the back buffer so that ResolveBackBuffer can copy the whole
        // frame into it.
        resolveTarget = new ResolveTexture2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);
        spriteBatch = new SpriteBatch(device);
        vertexDeclaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
        depth = content.Load<Effect>("Effects/Depth");
        gaussianBlur = content.Load<Effect>("Effects/GaussianBlur");
        combine = content.Load<Effect>("Effects/DofCombine");
    }

    // generamos los datos de la profundidad en el render target depth...

    public void GetDepthMap(List<Entity> scene, Camera camera)
    {
        device.SetRenderTarget(0, depthRT);
        // White clears to the far value, so pixels that no entity covers read as fully distant.
        device.Clear(Color.White);
        depth.Parameters["View"].SetValue(camera.ViewMatrix);
        depth.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
        depth.Parameters["MaxDepth"].SetValue(depthActual);
        // This declaration assumes every mesh uses position, normal and texture coordinate
        // vertices.
        device.VertexDeclaration = vertexDeclaration;
        foreach (Entity entity in scene)
        {
            // Entities that are fully faded out are left out of the depth map.
            if (entity.Fading > 0)
            {
                // Builds each entity's world matrix from its scale, then its Y, X and Z rotations
                // and then its position, in that order.
                depth.Parameters["World"].SetValue(Matrix.CreateScale(entity.Scale) *
                                                   Matrix.CreateRotationY(entity.Rotation.Y) *
                                                   Matrix.CreateRotationX(entity.Rotation.X) *
                                                   Matrix.CreateRotationZ(entity.Rotation.Z) *
                                                   Matrix.CreateTranslation(entity.Position));
                depth.Begin();
                foreach (EffectPass pass in depth.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    foreach (ModelMesh mesh in entity.Model.Meshes)
                    {
                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                        {
                            // Each mesh part is bound and drawn directly rather than through the
                            // model's own effects, so the depth effect shades it.
                            device.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                            device.Indices = mesh.IndexBuffer;
                            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);
                        }
                    }
                    pass.End();
                }
                depth.End();
            }
        }
        device.VertexDeclaration = null;
        // Clears only the depth buffer, so the color argument is not used; the render target stays
        // set to depthRT.
        device.Clear(ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);
    }
    public void PostProcessing(GraphicsDevice device)
    {
        // Copies whatever has been drawn to the back buffer so far, so the scene must already be
        // drawn when this runs.
        device.ResolveBackBuffer(resolveTarget);

        device.SetRenderTarget(0, GaussianHRT);
        // A step of one pixel across the width, so the horizontal pass samples only to the left
        // and right of each pixel.
        SetBlurEffectParameters(1.0f / device.Viewport.Width, 0);
        DrawQuad(resolveTarget, gaussianBlur);

        device.SetRenderTarget(0, GaussianVRT);
        SetBlurEffectParameters(0, 1.0f / device.Viewport.Height);
        // Switching the render target above unset GaussianHRT, which makes its texture readable as
        // the input of the vertical pass.
        DrawQuad(GaussianHRT.GetTexture(), gaussianBlur);

        device.SetRenderTarget(0, null);
        // Slots 0, 1 and 2 hand the combine shader, in that order, the sharp frame, the fully
        // blurred frame and the depth map.
        device.Textures[0] = resolveTarget;
        device.Textures[1] = GaussianVRT.GetTexture();
        device.Textures[2] = depthRT.GetTexture();
        DrawQuad(resolveTarget, combine);
    }

    /// <summary>
    /// dibuja un quad el cual composee los render targets resueltos...
    /// </summary>
    private void DrawQuad(Texture2D texture, Effect effect)
    {
        effect.Begin();
        // SpriteBlendMode.None overwrites the target instead of blending, Immediate draws the
        // sprite inside the pass so the effect shades it, and SaveState restores the device state
        // when the batch ends.
        spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
        {
            pass.Begin();
            // Drawn at the origin at its own size, which covers the whole target because every
            // texture here matches the back buffer.
            spriteBatch.Draw(texture, Vector2.Zero, Color.White);
            pass.End();
        }
        spriteBatch.End();
        effect.End();
    }
    /// <summary>
    /// helper function ..
    /// </summary>
    private void SetBlurEffectParameters(float dx, float dy)
    {
        EffectParameter weightsParameter, offsetsParameter;
        weightsParameter = gaussianBlur.Parameters["SampleWeights"];
        offsetsParameter = gaussianBlur.Parameters["SampleOffsets"];
        // The number of taps comes from the size of the shader's SampleWeights array.
        int count = weightsParameter.Elements.Count;
        float[] sampleWeights = new float[count];
        Vector2[] sampleOffsets = new Vector2[count];
        sampleWeights[0] = ComputeGaussian(0);
        sampleOffsets[0] = new Vector2(0);
        float totalWeights = sampleWeights[0];
        // Fills taps in mirrored pairs: pair i gets weight G(i+1) at +(2i+1.5) and -(2i+1.5)
        // pixels. For example, 15 taps give 7 pairs that reach 13.5 pixels on either side.
        for (int i = 0; i < count / 2; i++)
        {
            float weight = ComputeGaussian(i + 1);
            sampleWeights[i * 2 + 1] = weight;
            sampleWeights[i * 2 + 2] = weight;
            totalWeights += weight * 2;
            float sampleOffset = i * 2 + 1.5f;
            Vector2 delta = new Vector2(dx, dy) * sampleOffset;
            sampleOffsets[i * 2 + 1] = delta;
            sampleOffsets[i * 2 + 2] = -delta;
        }
        // Dividing by the total makes the weights sum to 1, so the blur keeps the overall
        // brightness.
        for (int i = 0; i < sampleWeights.Length; i++)
        {
            sampleWeights[i] /= totalWeights;
        }
        weightsParameter.SetValue(sampleWeights);
        offsetsParameter.SetValue(sampleOffsets);
    }
    /// <summary>
    /// helper function
    /// </summary>
    private float ComputeGaussian(float n)
    {
        // Gaussian with theta 4: n = 0 gives about 0.1995, and n = 1 gives about 0.969 of that.
        // The leading constant cancels in the normalisation, so only the ratios between taps
        // matter.
        float theta = 4f;
        return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) * Math.Exp(-(n * n) / (2 * theta * theta)));
    }
}
