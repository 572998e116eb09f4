/*
 * Wraps one content-pipeline model as a placeable scene object, with optional collision physics
 * and several render paths. The constructor loads the model and adds the object to one of the
 * base's scene lists according to cTipoEscena. For the physics kinds it also builds a
 * triangle-mesh body that starts disabled and not drawn, which ActivarFisica and DesactivarFisica
 * later switch on and off. Each Draw or DrawStereo call first rebuilds the world matrix, either
 * from scale, rotation and position or, when AutoLocalWorld is off, from the physics body, then
 * draws with the path chosen by cTipoRender. Paths that change device states save them into shared
 * fields and write them back after drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using AvatarCar.PhysicObjects;

/// <summary>
/// A drawable object whose triangleMesh is null for f_noFisica; every member that touches
/// triangleMesh first switches on tipoFisica, and that is what keeps the null from being
/// dereferenced.
/// </summary>
public class Entity
{
    /// <summary>
    /// Shared context; this class reads its game (content, device, components), its sceneSimple and
    /// sceneFondo lists, and its globalAmbientDarkness vector.
    /// </summary>
    private cBase dBase;
    private Model model;

    /// <summary>
    /// World matrix used by every draw path. It is recomputed at the start of each draw while
    /// autoLocalWorld is true, so a value set through LocalWorld lasts only until the next draw
    /// unless AutoLocalWorld is false.
    /// </summary>
    private Matrix localWorld;
    /// <summary>
    /// When non-null, it is pushed into each BasicEffect in the normal paths. Setting it back to
    /// null does not turn texturing off, because those paths then leave TextureEnabled and Texture
    /// as the last call set them.
    /// </summary>
    private Texture2D textureModel;
 
    private string modelName;
    /// <summary>
    /// Collision body, built only for f_fisica and f_fisicaDeMallaExtra; it stays null for
    /// f_noFisica.
    /// </summary>
    private TriangleMeshObject triangleMesh;
 
 
    /// <summary>
    /// Absolute bone transforms, filled by LoadModel with one entry per bone of the loaded model.
    /// </summary>
    private Matrix[] bones; 


    
   /// <summary>
   /// Para arreglar la bodrada de poder dibujarlos con distintos efectos
   /// </summary>
    private cTipoRender tipoRender;

    public bool modoNormalForzado = false;



    


    /// <summary>
    /// SHADERS
    /// </summary>
    private Effect shadowEffect;


    /// <summary>
    /// Added only to the draw translation, so it shifts the drawn model without moving the physics
    /// body or changing what Position returns.
    /// </summary>
    public Vector3 positionOffset = Vector3.Zero;

    /// <summary>
    /// Last value given to the Position setter. The automatic world matrix is built from this field
    /// even for physics kinds, whose Position getter reports the body's pos instead.
    /// </summary>
    private Vector3 position = Vector3.Zero;
    /// <summary>
    /// Euler angles in radians, applied in Y, X, Z order when the world matrix is built.
    /// </summary>
    private Vector3 rotation = Vector3.Zero;
    private Vector3 scale = Vector3.One;

    public static Vector3 POSICIONATOMARPORCULO = new Vector3(99999.0f, 99999.0f, 99999.0f);

    private cTipoFisica tipoFisica;

    /// <summary>
    /// When false, the draw paths take localWorld from the physics body for physics kinds and leave
    /// it untouched for f_noFisica.
    /// </summary>
    private bool autoLocalWorld = true;


    /// <summary>
    /// Kept within 0..1 by the Fading setter. It is written to each effect's Alpha, and at 0 Draw
    /// returns before drawing anything.
    /// </summary>
    private float fading = 1.0f;
    

    /// <summary>
    /// Scratch copies of device render and sampler states. Draw and DrawStereo overwrite them on
    /// each call and read them back in that same call only, so nothing carries over between calls.
    /// </summary>
    private CullMode cullState;
    private bool AlphaBlendEnable;
    private BlendFunction AlphaBlendOperation;
    private Blend SourceBlend;
    private Blend DestinationBlend;
    private bool AlphaTestEnable;
    private CompareFunction AlphaFunction;
    private int ReferenceAlpha;
    private bool DepthBufferWriteEnable;

    private TextureAddressMode AddressU;
    private TextureAddressMode AddressV;

    /// <summary>
    /// The model is loaded before any physics setup. With f_fisicaDeMallaExtra, collision uses a
    /// separate asset, "Mesh/" + path + "_fisicaExtra", while drawing uses "Mesh/" + path.
    /// </summary>
    public Entity(cBase dBase, cTipoEscena tipoEscena, cTipoFisica tipoFisica, string path, cTipoRender tipoRender)
    {
        this.dBase = dBase;
        this.tipoFisica = tipoFisica;
        this.modelName = path;
        this.tipoRender = tipoRender;
    
        localWorld = Matrix.Identity;
        LoadModel(dBase.game.Content, path);



        // te_ninguna adds the object to neither scene list.
        switch (tipoEscena)
        {
            case cTipoEscena.te_simple:
                dBase.sceneSimple.Add(this);
                break;
            case cTipoEscena.te_fondo:
                dBase.sceneFondo.Add(this);
                break;
            case cTipoEscena.te_ninguna:
                break;

        }


      

        


        //////////////
        // FISICAS
        switch (this.tipoFisica)
        {
            case cTipoFisica.f_fisica:
                // The body is created at position, which is still Vector3.Zero here, so it starts
                // at the origin until Position is set. It is added as a game component but left
                // disabled and not drawn until ActivarFisica is called.
                this.triangleMesh = new TriangleMeshObject(dBase.game, dBase.game.Content.Load<Model>("Mesh/" + path), Matrix.Identity, position );
                this.triangleMesh.drawable = false;
                this.triangleMesh.Enabled = false;
                dBase.game.Components.Add(triangleMesh);
                break;
            case cTipoFisica.f_fisicaDeMallaExtra:
                this.triangleMesh = new TriangleMeshObject(dBase.game, dBase.game.Content.Load<Model>("Mesh/" + path + "_fisicaExtra"), Matrix.Identity, position);
                this.triangleMesh.drawable = false;
                this.triangleMesh.Enabled = false;
                dBase.game.Components.Add(triangleMesh);
                break;
            case cTipoFisica.f_noFisica:
                break;

        }
        /////////////////




        // SHADERS
        shadowEffect = dBase.game.Content.Load<Effect>("DrawModel");


    }


    /// <summary>
    /// Write-only. It names the physics skin for the physics kinds and does nothing for f_noFisica.
    /// </summary>
    public string SkinName
    {
        set
        {
            switch (this.tipoFisica)
            {

                case cTipoFisica.f_noFisica:
                    break;
                case cTipoFisica.f_fisica:
                case cTipoFisica.f_fisicaDeMallaExtra:
                    triangleMesh.PhysicsSkin.name = value;
                    break;
            }
        }
    }



    public delegate void RenderHandler();

    /// <summary>
    /// Wakes the physics body and then enables the component. It does nothing for f_noFisica.
    /// </summary>
    public void ActivarFisica()
    {
        switch (this.tipoFisica)
        {

            case cTipoFisica.f_noFisica:
                break;
            case cTipoFisica.f_fisica:
            case cTipoFisica.f_fisicaDeMallaExtra:
                triangleMesh.PhysicsBody.SetActive();
                triangleMesh.Enable();
                break;
        }
    }


    /// <summary>
    /// Puts the body to sleep and then disables the component, mirroring ActivarFisica.
    /// </summary>
    public void DesactivarFisica()
    {
        switch (this.tipoFisica)
        {

            case cTipoFisica.f_noFisica:
                break;
            case cTipoFisica.f_fisica:
            case cTipoFisica.f_fisicaDeMallaExtra:
                triangleMesh.PhysicsBody.SetInactive();
                triangleMesh.Disable();
                break;
        }
    }

 



    /// <summary>
    /// Can be called again to swap the model, and it refreshes bones each time. Assigning through
    /// the Model property does not refresh bones.
    /// </summary>
    public void LoadModel(ContentManager content, string path)
    {
        this.model = content.Load<Model>("Mesh/" + path);

        // Sized from the new model's bone count, because CopyAbsoluteBoneTransformsTo needs an
        // array at least that long.
        bones = new Matrix[model.Bones.Count];
        this.model.CopyAbsoluteBoneTransformsTo(bones);

    }



    public void Draw(Camera Camera, Matrix View, Matrix Projection, Vector3 lightDir, Matrix lightViewProjection, Texture2D shadowMap, string technique, bool enableTexture, Effect customEffect, bool forceNormal) 
    {

        // Written as a negated comparison so that zero and NaN both skip drawing. The Fading
        // setter lets NaN through, since NaN is neither below 0 nor above 1.
        if (!(this.fading > 0))
            return;


        if (this.autoLocalWorld)
        {
            // Scale, rotation and translation are composed in XNA's row-vector order, so the
            // leftmost factor acts first. With no rotation, scale 2, position (10,0,0) and offset
            // (0,1,0), a vertex at (1,0,0) becomes (2,0,0) and then (12,1,0).
            localWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position + positionOffset);
        }
        else
        {
            switch (this.tipoFisica)
            {
                case cTipoFisica.f_noFisica:
                    break;
                case cTipoFisica.f_fisica:
                case cTipoFisica.f_fisicaDeMallaExtra:
                    localWorld = triangleMesh.localWorld;
                    break;

            }
        }


        // forceNormal overrides the stored render kind for this call only, sending any kind
        // through the lit BasicEffect path.
        cTipoRender tipoRenderConsiderado = this.tipoRender;
        if (forceNormal)
            tipoRenderConsiderado = cTipoRender.normal;




       

            switch (tipoRenderConsiderado)
            {
                // Draw renders nothing for this kind; stereo output goes through DrawStereo.
                case cTipoRender.stereo:
                    break;

                case cTipoRender.normal:
                    {

                        foreach (ModelMesh mesh in model.Meshes)
                        {

                            // The foreach casts each effect to BasicEffect, so a model whose
                            // meshes carry a different effect type throws InvalidCastException in
                            // this path.
                            foreach (BasicEffect effect in mesh.Effects)
                            {

                                if (textureModel != null)
                                {
                                    effect.TextureEnabled = true;
                                    effect.Texture = textureModel;
                                }


                                effect.EnableDefaultLighting();
                                // Each channel gets the negated X component of the darkness
                                // vector. A darkness of 0.2 gives ambient (-0.2,-0.2,-0.2), which
                                // darkens the default lighting.
                                effect.AmbientLightColor = new Vector3(-dBase.globalAmbientDarkness.X,
                                    -dBase.globalAmbientDarkness.X,
                                   -dBase.globalAmbientDarkness.X);
                                effect.World = localWorld;
                                effect.View = View;
                                effect.Projection = Projection;
                                effect.Alpha = this.fading;

                               




                            }

                            mesh.Draw();

                        }


                        break;

                     }
                case cTipoRender.normalNoLighting:
                     {

                         foreach (ModelMesh mesh in model.Meshes)
                         {

                             foreach (BasicEffect effect in mesh.Effects)
                             {

                                 if (textureModel != null)
                                 {
                                     effect.TextureEnabled = true;
                                     effect.Texture = textureModel;
                                 }


                                 // Same as the normal path but unlit, so vertex colour and texture
                                 // show at full strength regardless of light direction.
                                 effect.LightingEnabled = false;
                                 effect.World = localWorld;
                                 effect.View = View;
                                 effect.Projection = Projection;

                                 effect.Alpha = this.fading;

                             }

                             mesh.Draw();

                         }



                         break;
                     }

                case cTipoRender.normalAlpha:
                     {


                         // Each device state this path changes is saved first, so the writes after
                         // the draw can put it back.
                         this.cullState = dBase.game.GraphicsDevice.RenderState.CullMode;
                         this.AlphaBlendEnable = dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable;
                         this.AlphaBlendOperation = dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation;
                         this.SourceBlend = dBase.game.GraphicsDevice.RenderState.SourceBlend;
                         this.DestinationBlend = dBase.game.GraphicsDevice.RenderState.DestinationBlend;
                         this.AlphaTestEnable = dBase.game.GraphicsDevice.RenderState.AlphaTestEnable;
                         this.AlphaFunction = dBase.game.GraphicsDevice.RenderState.AlphaFunction;
                         this.ReferenceAlpha = dBase.game.GraphicsDevice.RenderState.ReferenceAlpha;
                         this.DepthBufferWriteEnable = dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable;

                         





                         ////////////////////////////////////////////////////

                         dBase.game.GraphicsDevice.RenderState.CullMode = CullMode.None;
                         // Together with the cull mode set just above, this enables standard alpha
                         // blending: result = src*srcAlpha + dst*(1-srcAlpha). A source alpha of
                         // 0.25 gives 25% source and 75% destination. The alpha test discards
                         // pixels whose alpha is 0, depth writes stop later transparent surfaces
                         // from hiding each other, and back faces are drawn.
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
                         dBase.game.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                         dBase.game.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                         dBase.game.GraphicsDevice.RenderState.AlphaTestEnable = true;
                         dBase.game.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
                         dBase.game.GraphicsDevice.RenderState.ReferenceAlpha = 0;
                         dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;




                         ////////////////////////////////////////////////



                         foreach (ModelMesh mesh in model.Meshes)
                         {

                             foreach (BasicEffect effect in mesh.Effects)
                             {

                                 if (textureModel != null)
                                 {
                                     effect.TextureEnabled = true;
                                     effect.Texture = textureModel;
                                 }

                                 effect.LightingEnabled = false;
                                 effect.World = localWorld;
                                 effect.View = View;
                                 effect.Projection = Projection;
                                 effect.Alpha = this.fading;


                              
                              


                             }

                             mesh.Draw();

                         }

                           ///////////////////////////////////////////////
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable = this.AlphaBlendEnable;
                         // These lines and the one above restore the states saved at the start of
                         // the case, so later draws see the device as it was before.
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation = this.AlphaBlendOperation;
                         dBase.game.GraphicsDevice.RenderState.SourceBlend = this.SourceBlend;
                         dBase.game.GraphicsDevice.RenderState.DestinationBlend = this.DestinationBlend;
                         dBase.game.GraphicsDevice.RenderState.AlphaTestEnable = this.AlphaTestEnable;
                         dBase.game.GraphicsDevice.RenderState.AlphaFunction = this.AlphaFunction;
                         dBase.game.GraphicsDevice.RenderState.ReferenceAlpha = this.ReferenceAlpha;
                         dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable = this.DepthBufferWriteEnable;
                         dBase.game.GraphicsDevice.RenderState.CullMode = this.cullState;
                         //////////////////////////////////////////////




                         break;
                     }
                case cTipoRender.normalAlphaInverse:
                     {




                         // Sampler 0's address modes are saved here as well, although this path
                         // does not change them, and they are written back at the end.
                         this.cullState = dBase.game.GraphicsDevice.RenderState.CullMode;
                         this.AlphaBlendEnable = dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable;
                         this.AlphaBlendOperation = dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation;
                         this.SourceBlend = dBase.game.GraphicsDevice.RenderState.SourceBlend;
                         this.DestinationBlend = dBase.game.GraphicsDevice.RenderState.DestinationBlend;
                         this.AlphaTestEnable = dBase.game.GraphicsDevice.RenderState.AlphaTestEnable;
                         this.AlphaFunction = dBase.game.GraphicsDevice.RenderState.AlphaFunction;
                         this.ReferenceAlpha = dBase.game.GraphicsDevice.RenderState.ReferenceAlpha;
                         this.DepthBufferWriteEnable = dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable;

                         this.AddressU = dBase.game.GraphicsDevice.SamplerStates[0].AddressU;
                         this.AddressV = dBase.game.GraphicsDevice.SamplerStates[0].AddressV;






                         ////////////////////////////////////////////////////

                         dBase.game.GraphicsDevice.RenderState.CullMode = CullMode.None;
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
                         // Source factor One makes this premultiplied-alpha blending: result = src
                         // + dst*(1-srcAlpha). A source colour of 0.5 with alpha 0.5 over a
                         // destination of 1.0 gives 0.5 + 0.5 = 1.0.
                         dBase.game.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                         dBase.game.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                         dBase.game.GraphicsDevice.RenderState.AlphaTestEnable = true;
                         dBase.game.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
                         dBase.game.GraphicsDevice.RenderState.ReferenceAlpha = 0;
                         dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;




                         ////////////////////////////////////////////////



                         foreach (ModelMesh mesh in model.Meshes)
                         {

                             foreach (BasicEffect effect in mesh.Effects)
                             {

                                 if (textureModel != null)
                                 {
                                     effect.TextureEnabled = true;
                                     effect.Texture = textureModel;
                                 }

                                 effect.LightingEnabled = false;
                                 effect.World = localWorld;
                                 effect.View = View;
                                 effect.Projection = Projection;
                                 effect.Alpha = this.fading;




                               

                             }

                             mesh.Draw();

                         }

                          ///////////////////////////////////////////////
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendEnable = this.AlphaBlendEnable;
                         // Together with the line above, these write back the render and sampler
                         // states saved at the start of this case.
                         dBase.game.GraphicsDevice.RenderState.AlphaBlendOperation = this.AlphaBlendOperation;
                         dBase.game.GraphicsDevice.RenderState.SourceBlend = this.SourceBlend;
                         dBase.game.GraphicsDevice.RenderState.DestinationBlend = this.DestinationBlend;
                         dBase.game.GraphicsDevice.RenderState.AlphaTestEnable = this.AlphaTestEnable;
                         dBase.game.GraphicsDevice.RenderState.AlphaFunction = this.AlphaFunction;
                         dBase.game.GraphicsDevice.RenderState.ReferenceAlpha = this.ReferenceAlpha;
                         dBase.game.GraphicsDevice.RenderState.DepthBufferWriteEnable = this.DepthBufferWriteEnable;
                         dBase.game.GraphicsDevice.RenderState.CullMode = this.cullState;


                         dBase.game.GraphicsDevice.SamplerStates[0].AddressU = this.AddressU;
                         dBase.game.GraphicsDevice.SamplerStates[0].AddressV = this.AddressV;
                         //////////////////////////////////////////////



                         break;
                     }
                case cTipoRender.lightmap:
                     {



                         foreach (ModelMesh mesh in model.Meshes)
                         {


                             // Uses the model's own effects, which must define a "Technique1"
                             // technique and World, View and Projection parameters.
                             foreach (Effect effect in mesh.Effects)
                             {
                                 effect.CurrentTechnique = effect.Techniques["Technique1"];

                             effect.Begin();
                             effect.Parameters["World"].SetValue(this.localWorld);
                             effect.Parameters["View"].SetValue(View);
                             effect.Parameters["Projection"].SetValue(Projection);

                             effect.End();
                         }

                         mesh.Draw();
                     }

                     break;
                 }


                // The view and projection here come from the Camera argument, not from the View
                // and Projection parameters.
                case cTipoRender.shadows:
                {


                    Matrix[] transforms = new Matrix[model.Bones.Count];
                    model.CopyAbsoluteBoneTransformsTo(transforms);




                    foreach (ModelMesh mesh in model.Meshes)
                    {




                        foreach (Effect effect in mesh.Effects)
                        {
                            // The technique is chosen by the caller through the technique
                            // argument. The model's effects must also expose every parameter named
                            // below.
                            effect.CurrentTechnique = effect.Techniques[technique];

                            // Receives the whole darkness vector, not negated, unlike the normal
                            // path, which negates only its X component.
                            effect.Parameters["AmbientColor"].SetValue(dBase.globalAmbientDarkness);

                            effect.Parameters["World"].SetValue(localWorld);
                            effect.Parameters["View"].SetValue(Camera.ViewMatrix);
                            effect.Parameters["Projection"].SetValue(Camera.ProjectionMatrix);


                            effect.Parameters["LightDirection"].SetValue(lightDir);
                            effect.Parameters["LightViewProj"].SetValue(lightViewProjection);

                            effect.Parameters["ShadowMap"].SetValue(shadowMap);





                        }

                        mesh.Draw();
                    }

                        break;
                        }
                 }


    }


    /// <summary>
    ///  Dibuja el modelo con el equipamiento necesario para dibujarlo en estereoscopico
    /// </summary>
    public void DrawStereo(Effect effect, RenderHandler setParameter, Texture2D texture)
    {
        // Device states are saved before setParameter runs, so any state the callback changes is
        // also undone at the end. DrawStereo does not check fading.
        GraphicsDevice device = dBase.game.GraphicsDevice;


        this.cullState = device.RenderState.CullMode;
        this.AlphaBlendEnable = device.RenderState.AlphaBlendEnable;
        this.AlphaBlendOperation = device.RenderState.AlphaBlendOperation;
        this.SourceBlend = device.RenderState.SourceBlend;
        this.DestinationBlend = device.RenderState.DestinationBlend;
        this.AlphaTestEnable = device.RenderState.AlphaTestEnable;
        this.AlphaFunction = device.RenderState.AlphaFunction;
        this.ReferenceAlpha = device.RenderState.ReferenceAlpha;
        this.DepthBufferWriteEnable = device.RenderState.DepthBufferWriteEnable;

        this.AddressU = device.SamplerStates[0].AddressU;
        this.AddressV = device.SamplerStates[0].AddressV;

      


        // A null callback is allowed and is simply skipped.
        if (setParameter != null)
        {
            setParameter();
        }



        // The same world as Draw's
        if (this.autoLocalWorld)
            localWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position + positionOffset);
        else if (this.tipoFisica != cTipoFisica.f_noFisica)
            localWorld = triangleMesh.localWorld;


        Matrix[] transforms = new Matrix[model.Bones.Count];
        model.CopyAbsoluteBoneTransformsTo(transforms);

        // Unlike Draw, each mesh's world here is its parent bone's absolute transform times
        // localWorld, so the bone transform acts first. A mesh whose bone is translated by (0,2,0)
        // ends up two units above the entity's origin in its local frame.
        foreach (ModelMesh mesh in model.Meshes)
        {
            // The model's own effects are put back after the draw, for Draw to find them
            Effect[] originalEffects = new Effect[mesh.MeshParts.Count];
            int k = 0;
            // Every part is given the same shared effect, which must expose "World" and "Texture"
            // parameters. The values written are the same for every part of one mesh.
            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * localWorld);


                effect.Parameters["Texture"].SetValue(texture);


                originalEffects[k++] = part.Effect;
                part.Effect = effect;
            }

            mesh.Draw();
            k = 0;
            // Original effects are put back in the same part order they were saved, indexed by k,
            // so Draw later finds each part's own effect again.
            foreach (ModelMeshPart part in mesh.MeshParts)
                part.Effect = originalEffects[k++];
        }


        device.RenderState.AlphaBlendEnable = this.AlphaBlendEnable;
        device.RenderState.AlphaBlendOperation = this.AlphaBlendOperation;
        device.RenderState.SourceBlend = this.SourceBlend;
        device.RenderState.DestinationBlend = this.DestinationBlend;
        device.RenderState.AlphaTestEnable = this.AlphaTestEnable;
        device.RenderState.AlphaFunction = this.AlphaFunction;
        device.RenderState.ReferenceAlpha = this.ReferenceAlpha;
        device.RenderState.DepthBufferWriteEnable = this.DepthBufferWriteEnable;
        device.RenderState.CullMode = this.cullState;


        device.SamplerStates[0].AddressU = this.AddressU;
        device.SamplerStates[0].AddressV = this.AddressV;




    }


    public Texture2D TextureModel
    {
        get { return textureModel; }
        set { textureModel = value; }
    }

    public string ModelName
    {
        get { return modelName; }
    }

    public bool AutoLocalWorld
    {
        get { return autoLocalWorld; }
        set { autoLocalWorld = value; }
    }

    /// <summary>
    /// Goes through the clamping setter: 0.9 raised by 0.3 gives 1.2, which is stored as 1.0.
    /// </summary>
    public void IncrementarFading(float f)
    {
        Fading += f;
    }

    /// <summary>
    /// Goes through the clamping setter, so lowering below zero stops at 0, and Draw then skips the
    /// object.
    /// </summary>
    public void DecrementarFading(float f)
    {
        Fading -= f;
    }

    public float Fading
    {
        get { return fading; }
        // Clamps to the range 0..1, so for example -0.5 becomes 0 and 3 becomes 1.
        set { 
            fading = value;

            if (fading < 0)
                fading = 0;

            if (fading > 1.0f)
                fading = 1.0f;


        }
    }

    public Matrix LocalWorld
    {
        get { return localWorld; }
        set { localWorld = value; }
    }

    public Vector3 Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public Model Model
    {
        get { return model; }
        set { model = value; }
    }

    public Vector3 Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }
    
    /// <summary>
    /// For physics kinds this reports the body's pos, which can differ from the last value set once
    /// the simulation moves the body. f_noFisica returns the stored field.
    /// </summary>
    public Vector3 Position
    {
        get 
        {

            switch (this.tipoFisica)
            {
                case cTipoFisica.f_noFisica:
                    return position;
                    
                case cTipoFisica.f_fisica:
                case cTipoFisica.f_fisicaDeMallaExtra:
                    return triangleMesh.pos;
                default:
                    return position;

            } 
        }
        


        // The field is always updated. For physics kinds the body is also moved with NewPosition,
        // so drawing and collision start from the same point.
        set 
        { 
            position = value;


            switch (this.tipoFisica)
            {
                case cTipoFisica.f_noFisica:
                    break;
                case cTipoFisica.f_fisica:
                case cTipoFisica.f_fisicaDeMallaExtra:
                    triangleMesh.NewPosition(position);
                    break;


              
            }
        
        }
    }

    /// <summary>
    /// Chooses which scene list of the base the constructor adds the entity to, or none.
    /// </summary>
    public enum cTipoEscena
    {
      te_ninguna,
      te_simple,
      te_fondo
    }


    /// <summary>
    /// Chooses whether a collision body is built and which mesh asset it comes from.
    /// </summary>
    public enum cTipoFisica
    { 
       f_noFisica,
       f_fisica,
       f_fisicaDeMallaExtra

    }




}
