/*
 * The draw modes an Entity can be drawn with (the last argument of its constructor).
 */
public enum cTipoRender
{
    stereo,
    normal,
    normalNoLighting,
    normalAlpha,
    normalAlphaInverse,
    lightmap,
    shadows
}
