/*
 * A perspective camera: its view comes from whoever moves it (ChaseCamera), its projection is
 * rebuilt at once whenever FarClip changes, so a View * Projection taken right after reflects it.
 * The aspect ratio is the game's 1280x720 back buffer.
 */
using Microsoft.Xna.Framework;

public class Camera
{
    protected Vector3 position = Vector3.Zero;
    protected Vector3 up = Vector3.Up;
    protected Matrix viewMatrix = Matrix.Identity;
    protected Matrix projectionMatrix;

    float fieldOfView = MathHelper.PiOver4;
    float aspectRatio = 1280f / 720f;
    float nearClip = 1.0f;
    float farClip = 100000.0f;

    public Camera()
    {
        ActualizarProyeccion();
    }

    private void ActualizarProyeccion()
    {
        projectionMatrix = Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearClip, farClip);
    }

    public Vector3 Position
    {
        get { return position; }
        set { position = value; }
    }

    public Vector3 Up
    {
        get { return up; }
        set { up = value; }
    }

    public float FarClip
    {
        get { return farClip; }
        set
        {
            farClip = value;
            ActualizarProyeccion();
        }
    }

    public Matrix ViewMatrix
    {
        get { return viewMatrix; }
    }

    public Matrix ProjectionMatrix
    {
        get { return projectionMatrix; }
    }
}
