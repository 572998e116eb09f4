/*
 * Handles the splashes that cover the screen when a staining barrel is hit. The constructor
 * creates 13 hidden splotch sprites along with parallel lists of per-splotch speed, delay timer
 * and target scale, all indexed together. ActivarManchasEnPantalla scatters the splotches, makes
 * them visible and plays the sound. Update moves each visible splotch against the car's horizontal
 * speed, grows it toward its target and, once its timer reports zero, slides it down in Y. Past Y
 * -450 it fades out instead of growing, and Disable hides everything at once.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public  class cManejadorManchasPantalla{

    private cBase dBase;
    private cSound sonidoMachaBarril;
    private List<cObject2D>listaManchasPantalla=new List<cObject2D>();
    private List<Int32> listaVelocidadesDesaparicionManchasPantalla=new List<Int32>();
    private List<cTimer> listaTemporizadoresAntesDeQuitarManchasPantalla=new List<cTimer>();
    private List<Int32> listaEscalaObjetivoManchas=new List<Int32>();
    /// <summary>
    /// Scratch vectors reused for position and scale writes to avoid allocating per splotch.
    /// </summary>
    private Vector2 posicionActualManchaPantalla = Vector2.Zero;
    private Vector2 escalaActualManchasPantalla = Vector2.Zero;


     public cManejadorManchasPantalla(cBase dBase){
         
        this.dBase = dBase;

        // Fading 0 marks a splotch as hidden; Draw relies on there being exactly 13 entries.
        for(int c=0;c<13;c++){
                 
                 listaManchasPantalla.Add(new cObject2D(this.dBase,"otros/manchaPantalla",Vector2.Zero,
                     new Vector2(1,1)));
             listaManchasPantalla[c].Fading=0f;
                 
             listaVelocidadesDesaparicionManchasPantalla.Add(1);
                 
                 
             listaTemporizadoresAntesDeQuitarManchasPantalla.Add(new cTimer());
             listaEscalaObjetivoManchas.Add(1);
         }

            sonidoMachaBarril=new cSound(this.dBase,"barrilQueMancha");

     }

     public void ActivarManchasEnPantalla(){

        // One speed (5 to 20) and one delay (0.1 to 1.1) are drawn per activation and shared by
        // every splotch.
        float velocidadDesaparicion=5f+15f*(float)dBase.random.NextDouble();
        float tiempoAntesDeQuitar=0.1f+1f*(float)dBase.random.NextDouble();
         

          for(int c=0;c<listaManchasPantalla.Count;c++){

             // X falls in -50 to 1224 and Y in -868 to 50.
             posicionActualManchaPantalla.X=-50f+1274f*(float)dBase.random.NextDouble();
             posicionActualManchaPantalla.Y=50f-918f*(float)dBase.random.NextDouble(); 

             // Target scale falls in 200 to 899 after the int truncation.
             listaEscalaObjetivoManchas[c]=(int)(200f+700f*(float)dBase.random.NextDouble());
             listaManchasPantalla[c].Fading=0.8f+0.1f*(float)dBase.random.NextDouble();

             
             listaManchasPantalla[c].Position=posicionActualManchaPantalla;
             listaTemporizadoresAntesDeQuitarManchasPantalla[c].ActualTime=tiempoAntesDeQuitar;
             // Scale is reset to 1 so each splotch grows again from small.
             escalaActualManchasPantalla.X=1f;
             escalaActualManchasPantalla.Y=1f;
             listaManchasPantalla[c].Scale=escalaActualManchasPantalla;
             // The speed is truncated; for example, 19.7 becomes 19.
             listaVelocidadesDesaparicionManchasPantalla[c]=(int)velocidadDesaparicion;

          }

          sonidoMachaBarril.RestartAndPlay();

     }
     
     /// <summary>
     /// Hides every splotch and clears its timer and target scale, without touching position or
     /// speed.
     /// </summary>
     public void Disable(){

         for(int c=0;c<listaManchasPantalla.Count;c++){

             listaManchasPantalla[c].Fading=0f;
             listaTemporizadoresAntesDeQuitarManchasPantalla[c].ActualTime=0f;
             listaEscalaObjetivoManchas[c]=1;

         }

     }

     public void Update(GameTime gameTime,cCoche cocheActual){

         //Actualizar las manchas que hay en la pantalla
         for(int c=0;c<listaManchasPantalla.Count;c++){
                  
             //Si la mancha es visible
             if(listaManchasPantalla[c].Fading>0){

                 //para que se muevan al mismo ritmo que los objetos con los cuales hay contacto
                 listaManchasPantalla[c].PositionX-=0.1f*cocheActual.Velocidad.X;
                
                 // Below -450 a splotch stops growing and fades instead; growing and fading never
                 // happen in the same update.
                 if(listaManchasPantalla[c].Position.Y<-450f){
                     listaManchasPantalla[c].DecrementarFading(0.5f);
                 }else if(listaManchasPantalla[c].Scale.X<listaEscalaObjetivoManchas[c]){
                    // Grows 4 scale units per elapsed millisecond, so a 16 ms frame adds 64. The
                    // check comes before the add, so the scale can overshoot the target.
                    listaManchasPantalla[c].ScaleX+=4*(gameTime.ElapsedGameTime.Milliseconds);
                    listaManchasPantalla[c].ScaleY=listaManchasPantalla[c].Scale.X;
                 }


                    // The downward slide only starts after the shared delay set at activation has
                    // run out.
                    if(listaTemporizadoresAntesDeQuitarManchasPantalla[c].GetZero()){

                        posicionActualManchaPantalla=listaManchasPantalla[c].Position;
                        // Y drops by speed times milliseconds over 100; for example, speed 10 over
                        // 16 ms gives 1.6.
                        posicionActualManchaPantalla.Y-=listaVelocidadesDesaparicionManchasPantalla[c]*gameTime.ElapsedGameTime.Milliseconds/100f;

                        listaManchasPantalla[c].Position=posicionActualManchaPantalla;

                    }

                    // The timer is advanced after the check, so the first update after activation
                    // never slides.
                    listaTemporizadoresAntesDeQuitarManchasPantalla[c].Update(gameTime);

             }
         }

     }

    public void Draw(SpriteBatch spriteBatch){
        // Draws all 13 sprites, including hidden ones whose Fading is 0.
        for(int c=0;c<13;c++){
            listaManchasPantalla[c].Draw(spriteBatch);
        }
    }


 }
