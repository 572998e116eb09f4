/*
 * A camera that follows the car. The offsets are given in the chase frame: X along
 * Cross(Up, ChaseDirection), Y along Up, Z against ChaseDirection. The game chases with
 * ChaseDirection -X and Up +Y while the car runs towards +X, so its offsets put the camera on the
 * +Z side (the car runs to the right of the screen), behind the car for a negative Z and looking
 * ahead of it for a positive Z. Each UpdateChasing carries the camera along with the chased point
 * and then moves it part of the way towards its desired place; Reset puts it there at once.
 */
using System;
using Microsoft.Xna.Framework;

public class ChaseCamera : Camera
{
    Vector3 chasePosition = Vector3.Zero;
    Vector3 chaseDirection = Vector3.Forward;
    Vector3 desiredPositionOffset = new Vector3(0, 2.0f, -20.0f);
    Vector3 lookAtOffset = new Vector3(0, 1.5f, 20.0f);

    Vector3 chasePositionAnterior = Vector3.Zero;
    Vector3 desiredPosition = Vector3.Zero;
    Vector3 lookAt = Vector3.Zero;

    // Fraccion del camino hasta el sitio deseado que recorre por segundo
    float rigidez = 10.0f;

    public ChaseCamera()
    {
    }

    public Vector3 ChasePosition
    {
        get { return chasePosition; }
        set { chasePosition = value; }
    }

    public Vector3 ChaseDirection
    {
        get { return chaseDirection; }
        set { chaseDirection = value; }
    }

    public Vector3 DesiredPositionOffset
    {
        get { return desiredPositionOffset; }
        set { desiredPositionOffset = value; }
    }

    public Vector3 LookAtOffset
    {
        get { return lookAtOffset; }
        set { lookAtOffset = value; }
    }

    private void CalcularDeseados()
    {
        Vector3 adelante = Vector3.Normalize(chaseDirection);
        Vector3 derecha = Vector3.Normalize(Vector3.Cross(up, adelante));
        Vector3 arriba = Vector3.Cross(adelante, derecha);

        desiredPosition = chasePosition + desiredPositionOffset.X * derecha + desiredPositionOffset.Y * arriba - desiredPositionOffset.Z * adelante;
        lookAt = chasePosition + lookAtOffset.X * derecha + lookAtOffset.Y * arriba - lookAtOffset.Z * adelante;
    }

    private void ActualizarVista()
    {
        viewMatrix = Matrix.CreateLookAt(position, lookAt, up);
    }

    /// <summary>
    /// Pone la camara en su sitio deseado sin transicion
    /// </summary>
    public void Reset()
    {
        CalcularDeseados();
        position = desiredPosition;
        chasePositionAnterior = chasePosition;
        ActualizarVista();
    }

    public void UpdateChasing(GameTime gameTime, cCoche cocheActual)
    {
        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

        CalcularDeseados();

        // se mueve con el coche y se acerca a su sitio
        position += chasePosition - chasePositionAnterior;
        chasePositionAnterior = chasePosition;
        position += (desiredPosition - position) * Math.Min(1.0f, rigidez * dt);

        ActualizarVista();
    }
}
