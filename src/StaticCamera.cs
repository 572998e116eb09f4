/*
 * A fixed-lens perspective camera whose eye and target are set from outside. The projection is
 * fixed at construction from the screen size, but the view matrix is rebuilt only when Update
 * runs. Callers must therefore call Update after changing Position or LookAt, before they read
 * ViewMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class StaticCamera
{
    private Vector3 _position;
    private Vector3 _lookAt;

    private Matrix _viewMatrix;
    private Matrix _projectionMatrix;

    private float _aspectRatio;

    public StaticCamera(int w,int h)
    {
        // The width is cast to float before dividing, so the ratio is not truncated: 1024×768
        // gives about 1.333. h must be nonzero.
        _aspectRatio = (float)w / h;

        // Initialize the projection matrix
        _projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(40.0f),
                                                                _aspectRatio,
                                                                0.01f, 
                                                                10000.0f);
    }

    public Vector3 Position
    {
        get { return _position; }
        set { _position = value; }
    }

    public Vector3 LookAt
    {
        get { return _lookAt; }
        set { _lookAt = value; }
    }

    public Matrix ViewMatrix
    {
        get { return _viewMatrix; }
    }

    public Matrix ProjectionMatrix
    {
        get { return _projectionMatrix; }
    }

    public void Update()
    {
        // Uses world Up as the up vector, so a LookAt straight above or below Position gives a
        // degenerate view.
        _viewMatrix = Matrix.CreateLookAt(_position, _lookAt, Vector3.Up);
    }
}
