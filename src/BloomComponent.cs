/*
 * Keeps the state of the scene's bloom: the chosen settings (Settings) and whether it is on
 * (enabled). The K and L keys change one and the other (AvatarCarSceneryAndMainLoop.cs).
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
