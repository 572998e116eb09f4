/*
 * Collects debug line shapes during a frame and draws them all at once as one line strip. Each
 * DrawShape call appends its points to a shared vertex list. Before the points it adds two
 * transparent-black vertices that bridge from the end of the previous shape to the start of the
 * new one. Draw renders the list with a BasicEffect using the game's camera and then empties it,
 * so shapes have to be queued again every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace AvatarCar
{
    public class DebugDrawer : DrawableGameComponent
    {
        BasicEffect basicEffect;

        /// <summary>
        /// Every vertex queued for the current frame, in strip order.
        /// </summary>
        List<VertexPositionColor> vertexData;

        VertexDeclaration vertexDeclaration;

        public DebugDrawer(Game game): base(game)
        {
            vertexData = new List<VertexPositionColor>();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Initialize()
        {
            base.Initialize();
            basicEffect = new BasicEffect(GraphicsDevice, null);
            // Made once here; Draw sets it on the device, since other draws change the declaration.
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);
        }

        public override void Draw(GameTime gameTime)
        {

            // Nothing is drawn when the list is empty. While the drawer is disabled the queued
            // vertices are dropped, so they do not pile up frame after frame.
            if (vertexData.Count == 0 || !this.Enabled)
            {
                vertexData.Clear();
                return;
            }

            // The camera matrices come from the hosting game, which must be an AvatarCar.
            AvatarCar carGame = Game as AvatarCar;
            basicEffect.AmbientLightColor = Vector3.One;
            basicEffect.View = carGame.CameraView;
            basicEffect.Projection = carGame.CameraProjection;
            basicEffect.VertexColorEnabled = true;
            GraphicsDevice.VertexDeclaration = vertexDeclaration;

            basicEffect.Begin();

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                // A line strip of n vertices has n - 1 segments: two shapes of 3 and 4 points plus
                // the two bridge vertices give 9 vertices and 8 segments.
                GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineStrip, vertexData.ToArray(), 0, vertexData.Count - 1);

                pass.End();
            }

            basicEffect.End();

            // Emptied after drawing, so each frame starts with no shapes.
            vertexData.Clear();

            base.Draw(gameTime);
        }

        // vershe DrawShape neh ;)
        public void DrawShape(List<Vector3> shape, Color color)
        {
            // The bridge segment runs in transparent black from the last queued point to this
            // shape's first point; the shape must hold at least one point when others are already
            // queued.
            if (vertexData.Count > 0)
            {
                Vector3 lastPosition = vertexData[vertexData.Count - 1].Position;
                vertexData.Add(new VertexPositionColor(lastPosition, new Color(0, 0, 0, 0)));
                vertexData.Add(new VertexPositionColor(shape[0], new Color(0, 0, 0, 0)));
            }
            foreach (Vector3 v in shape)
            {
                vertexData.Add(new VertexPositionColor(v, color));
            }
        }

        public void DrawShape(List<Vector3> shape, Color color, bool closed)
        {
            DrawShape(shape, color);
            Vector3 first = shape[0];
            // Repeating the first point at the end closes the outline.
            if (closed)
                vertexData.Add(new VertexPositionColor(first, color));
        }

        public void DrawShape(List<VertexPositionColor> shape)
        {
            if (vertexData.Count > 0)
            {
                Vector3 lastPosition = vertexData[vertexData.Count - 1].Position;
                vertexData.Add(new VertexPositionColor(lastPosition, new Color(0, 0, 0, 0)));
                vertexData.Add(new VertexPositionColor(shape[0].Position, new Color(0, 0, 0, 0)));
            }
            foreach (VertexPositionColor p in shape)
            {
                vertexData.Add(p);
            }
        }

        public void DrawShape(VertexPositionColor[] shape)
        {
            if (vertexData.Count > 0)
            {
                Vector3 lastPosition = vertexData[vertexData.Count - 1].Position;
                vertexData.Add(new VertexPositionColor(lastPosition, new Color(0, 0, 0, 0)));
                vertexData.Add(new VertexPositionColor(shape[0].Position, new Color(0, 0, 0, 0)));
            }
            foreach (VertexPositionColor p in shape)
            {
                vertexData.Add(p);
            }
        }

        public void DrawShape(List<VertexPositionColor> shape, bool closed)
        {
            DrawShape(shape);
            // As in the list-of-points overload, the first vertex is appended again to close the
            // loop.
            VertexPositionColor firstPosition = shape[0];
            if (closed)
                vertexData.Add(firstPosition);
        }
        
    }
}
