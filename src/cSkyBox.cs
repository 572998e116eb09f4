/*
 * Sky box whose constructor, loader, update and draw all do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


// deprecated...
public class cSkyBox
{
    public cSkyBox(Game game) { }
    protected void LoadContent() { }
    public void Update(GameTime gameTime, Camera camera) { }
    public void Draw() { }
}
