/*
 * The settings of a bloom effect: from what brightness light is gathered, how much it is blurred,
 * and with what intensity and saturation the bloom and the base scene are mixed. PresetSettings
 * holds a table of named settings; the K key steps through them (AvatarCarSceneryAndMainLoop.cs).
 */

public class BloomSettings
{
    // Nombre del ajuste, solo para mostrarlo
    public readonly string Name;

    // Brillo (0 a 1) a partir del cual un pixel contribuye al bloom
    public readonly float BloomThreshold;

    // Cuanto se difumina la imagen del bloom
    public readonly float BlurAmount;

    // Intensidad del bloom y de la escena base al combinarlas
    public readonly float BloomIntensity;
    public readonly float BaseIntensity;

    // Saturacion del bloom y de la escena base al combinarlas (0 es gris, 1 sin cambios)
    public readonly float BloomSaturation;
    public readonly float BaseSaturation;

    public BloomSettings(string name, float bloomThreshold, float blurAmount,
                         float bloomIntensity, float baseIntensity,
                         float bloomSaturation, float baseSaturation)
    {
        Name = name;
        BloomThreshold = bloomThreshold;
        BlurAmount = blurAmount;
        BloomIntensity = bloomIntensity;
        BaseIntensity = baseIntensity;
        BloomSaturation = bloomSaturation;
        BaseSaturation = baseSaturation;
    }

    /// <summary>
    /// Tabla de ajustes predefinidos
    /// </summary>
    public static BloomSettings[] PresetSettings =
    {
        //                Name           Thresh  Blur  Bloom  Base  BloomSat BaseSat
        new BloomSettings("Normal",      0.25f,  4,    1.25f, 1,    1,       1),
        new BloomSettings("Suave",       0,      3,    1,     1,    1,       1),
        new BloomSettings("Desaturado",  0.5f,   8,    2,     1,    0,       1),
        new BloomSettings("Saturado",    0.25f,  4,    2,     1,    2,       0),
        new BloomSettings("Borroso",     0,      2,    1,     0.1f, 1,       1),
        new BloomSettings("Sutil",       0.5f,   2,    1,     1,    1,       1),
    };
}
