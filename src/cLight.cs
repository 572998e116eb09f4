/*
 * Light data for a scene: every light has a color, black by default, and a world matrix that its
 * subclasses read and write. PointLight keeps its position in the matrix translation, and the spot
 * and directional lights read their direction from its forward vector. Setting a direction
 * rebuilds the matrix around the current translation, so the position is kept.
 */
using Microsoft.Xna.Framework;

public abstract class Light
{
    public Vector3 Color
    {
        get { return color; }
        set { color = value; }
    }

    protected Vector3 color = Vector3.Zero;
    protected Matrix worldMatrix = Matrix.Identity;

    public Light() { }

    public void GetWorldMatrix(out Matrix worldMatrix)
    {
        worldMatrix = this.worldMatrix;
    }

    /// <summary>
    /// Replaces the whole matrix, so this sets a derived light's position and direction at once.
    /// </summary>
    public void SetWorldMatrix(ref Matrix worldMatrix)
    {
        this.worldMatrix = worldMatrix;
    }
}

public class PointLight : Light
{
    public Vector3 Position
    {
        get { return worldMatrix.Translation; }
        set { worldMatrix.Translation = value; }
    }

    protected float range;
    public float Range
    {
        get { return range; }
        set { range = value; }
    }

    public PointLight() { }
}

public class SpotLight : PointLight
{
    protected float innerCone;
    protected float outerCone;

    public float InnerCone
    {
        get { return innerCone; }
        set { innerCone = value; }
    }

    public float OuterCone
    {
        get { return outerCone; }
        set { outerCone = value; }
    }

    public Vector3 Direction
    {
        get { return worldMatrix.Forward; }
        set
        {
            Vector3 position = worldMatrix.Translation;
            Vector3 forward = value;
            Vector3 upHint = Vector3.Up;
            // Vector3.Up is parallel to a forward of straight up or down, which leaves CreateWorld
            // no usable up axis, so Right crossed with forward is used instead. For example,
            // forward Down (0,-1,0) gives an up hint of (0,0,-1). The test is exact equality.
            if ((forward == Vector3.Up) || (forward == Vector3.Down))
            {
                Vector3 right = Vector3.Right;
                Vector3.Cross(ref right, ref forward, out upHint);
            }

            Matrix.CreateWorld(ref position, ref forward, ref upHint, out worldMatrix);
        }
    }
}

public class DirectionalLight : Light
{
    public Vector3 Direction
    {
        get { return worldMatrix.Forward; }
        set
        {
            Vector3 position = worldMatrix.Translation;
            Vector3 forward = value;
            Vector3 upHint = Vector3.Up;
            // This is the same up-hint substitution as SpotLight.Direction, for a light aimed
            // straight up or down.
            if ((forward == Vector3.Up) || (forward == Vector3.Down))
            {
                Vector3 right = Vector3.Right;
                Vector3.Cross(ref right, ref forward, out upHint);
            }

            Matrix.CreateWorld(ref position, ref forward, ref upHint, out worldMatrix);
        }
    }
}
