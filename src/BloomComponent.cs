/*
 * Guarda el estado del bloom de la escena: los ajustes elegidos (Settings) y si esta activo
 * (enabled). Las teclas K y L cambian uno y otro (AvatarCar.3.cs).
 */

public class BloomComponent
{
    //Referencia al Game Manager o DataBase
    private cBase dBase;

    private BloomSettings settings = BloomSettings.PresetSettings[0];

    /// <summary>
    /// Indica si el bloom esta activado
    /// </summary>
    public bool enabled = true;

    public BloomComponent(cBase dBase)
    {
        this.dBase = dBase;
    }

    /// <summary>
    /// Ajustes del bloom
    /// </summary>
    public BloomSettings Settings
    {
        get { return settings; }
        set { settings = value; }
    }
}
