/// Clase cManejadorAnimacionesAvatar
/// --------------------------------------------------------------------------------------------------
/// Gestion de animaciones para los avatares del juego
/// 

#region USINGS
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;
using AvatarAnimationCustom;
#endregion

/// <summary>
/// Owns every avatar animation and plays one at a time. The constructor loads them all through
/// LoadAnimationData, which files each player in one of three lists by kind and records, for each
/// action, its type and its index in that list. Activate picks the current action and rewinds its
/// player, Update advances it each frame and caches its bone poses in CurrentBoneTransforms, and
/// GetEndState tells when a non-looping one has finished. The blocking flag is only reported here;
/// Activate itself never checks it.
/// </summary>
public class cManejadorAnimacionesAvatar
{
    /// <summary>
    /// Enumerado con acciones asociavles a animaciones
    /// </summary>
    public enum cAnimationAction
    {
        /// <summary>
        /// Only the actions from sentado through conduciendoPiruetaRapida2 get an animation in the
        /// constructor. The parado values, including the starting paradoA, have no entry in either
        /// dictionary.
        /// </summary>
        sentado, conduciendoNeutro, conduciendoIzquierda,
        conduciendoDerecha, conduciendoCelebrando, conduciendoTransicionHaciaPirueta1,
        conduciendoEnPirueta1, conduciendoTransicionHaciaNormal1, conduciendoTransicionHaciaPirueta2,
        conduciendoEnPirueta2, conduciendoTransicionHaciaNormal2, conduciendoTransicionHaciaPirueta3,
        conduciendoEnPirueta3, conduciendoTransicionHaciaNormal3, conduciendoTransicionHaciaPirueta4,
        conduciendoEnPirueta4, conduciendoTransicionHaciaNormal4, conduciendoLamento, conduciendoPiruetaRapida1,
        conduciendoPiruetaRapida2,
        paradoA, paradoB, paradoC, paradoD, paradoE, paradoF, paradoG, paradoH
    }

    /// <summary>
    /// Enumerado con tipos de animaciones asociables a acciones
    /// </summary>
    public enum cAnimationType
    {
        /// <summary>
        /// standar players come from an AvatarAnimation supplied by the caller, custom and
        /// customLoop share one list of CustomAvatarAnimationPlayer, and both customExtended kinds
        /// share the AvatarAnimationEx list. The Loop variants differ only in that Update rewinds
        /// them at the end and GetEndState always reports false for them.
        /// </summary>
        standar, custom, customLoop, customExtended, customExtendedLoop
    }

    //Propiedades privadas de la clase
    #region PRIVADOS
    //Variable para fijar la referencia al Game Manager o DataBase
    private cBase dBase;

    //Vbles internas para guardar la posicion de cada hueso actualmente
    private IList<Matrix> currentBoneTransforms;

    /// <summary>
    /// Lista de animaciones standar
    /// </summary>
    public List<AvatarAnimation> listaAnimacionesStandar = new List<AvatarAnimation>();

    /// <summary>
    /// Lista de animaciones custom
    /// </summary>
    private List<CustomAvatarAnimationPlayer> listaAnimacionesCustom = new List<CustomAvatarAnimationPlayer>();

    /// <summary>
    /// Lista extendida de animaciones
    /// </summary>
    private List<AvatarAnimationEx> listaAnimacionesCustomExtendedidas =
        new List<AvatarAnimationEx>();

    //Definimos un diccionario para relacionar la accion con su tipo
    private Dictionary<cAnimationAction, cAnimationType> diccionarioTiposAnimaciones =
        new Dictionary<cAnimationAction, cAnimationType>();

    //Definimos un diccionario para relacionar la accion con su subindice de animaciones
    private Dictionary<cAnimationAction, int> diccionarioSubIndicesAnimaciones =
        new Dictionary<cAnimationAction, int>();

    //Define la expresion custom del avatar en modo read only
    private AvatarExpression customExpression = new AvatarExpression();

    //Guarda la animacion o accion actual
    private cAnimationAction currentAction = cAnimationAction.paradoA;

    //Velocidad de animacion
    private float animationSpeed = 2.0f;

    //Controla si la animacion es bloqueante o no, 
    //si lo es se evita cualquier cambio de accion
    private bool animacionBloqueanteActivada = false;

    #endregion

    //Creacion del manejador y carga de las animaciones
    #region CONSTRUCTOR
    public cManejadorAnimacionesAvatar(cBase dBase)
    {
        // Each call appends to the AvatarAnimationEx list, so the call order fixes the indexes:
        // sentado gets 0, conduciendoNeutro 1, conduciendoIzquierda 2 and so on up to
        // conduciendoPiruetaRapida2 at 19. Each action may appear only once here, because the
        // dictionaries reject a repeated key.
        this.dBase = dBase;

        //Animaciones en bucle
        LoadAnimationData("Animations/sentado", cAnimationAction.sentado,
            cAnimationType.customExtendedLoop, null);
        LoadAnimationData("Animations/conduciendoNeutro", cAnimationAction.conduciendoNeutro,
            cAnimationType.customExtendedLoop, null);

        //Giros y celebracion
        LoadAnimationData("Animations/conduciendoIzquierda", cAnimationAction.conduciendoIzquierda,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoDerecha", cAnimationAction.conduciendoDerecha,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoCelebrando", cAnimationAction.conduciendoCelebrando,
            cAnimationType.customExtended, null);

        //Piruetas con sus transiciones
        LoadAnimationData("Animations/conduciendoTransicionHaciaPirueta1", cAnimationAction.conduciendoTransicionHaciaPirueta1,
            cAnimationType.customExtended, null);
        // Each pirouette has three pieces: a one-shot transition in, a looping hold and a one-shot
        // transition back. The hold never ends by itself, so it lasts until the matching
        // TransicionHaciaNormal action is activated.
        LoadAnimationData("Animations/conduciendoEnPirueta1", cAnimationAction.conduciendoEnPirueta1,
            cAnimationType.customExtendedLoop, null);
        LoadAnimationData("Animations/conduciendoTransicionHaciaNormal1", cAnimationAction.conduciendoTransicionHaciaNormal1,
            cAnimationType.customExtended, null);

        LoadAnimationData("Animations/conduciendoTransicionHaciaPirueta2", cAnimationAction.conduciendoTransicionHaciaPirueta2,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoEnPirueta2", cAnimationAction.conduciendoEnPirueta2,
            cAnimationType.customExtendedLoop, null);
        LoadAnimationData("Animations/conduciendoTransicionHaciaNormal2", cAnimationAction.conduciendoTransicionHaciaNormal2,
            cAnimationType.customExtended, null);

        LoadAnimationData("Animations/conduciendoTransicionHaciaPirueta3", cAnimationAction.conduciendoTransicionHaciaPirueta3,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoEnPirueta3", cAnimationAction.conduciendoEnPirueta3,
            cAnimationType.customExtendedLoop, null);
        LoadAnimationData("Animations/conduciendoTransicionHaciaNormal3", cAnimationAction.conduciendoTransicionHaciaNormal3,
            cAnimationType.customExtended, null);

        LoadAnimationData("Animations/conduciendoTransicionHaciaPirueta4", cAnimationAction.conduciendoTransicionHaciaPirueta4,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoEnPirueta4", cAnimationAction.conduciendoEnPirueta4,
            cAnimationType.customExtendedLoop, null);
        LoadAnimationData("Animations/conduciendoTransicionHaciaNormal4", cAnimationAction.conduciendoTransicionHaciaNormal4,
            cAnimationType.customExtended, null);

        //Lamento y piruetas rapidas
        LoadAnimationData("Animations/conduciendoLamento", cAnimationAction.conduciendoLamento,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoPiruetaRapida1", cAnimationAction.conduciendoPiruetaRapida1,
            cAnimationType.customExtended, null);
        LoadAnimationData("Animations/conduciendoPiruetaRapida2", cAnimationAction.conduciendoPiruetaRapida2,
            cAnimationType.customExtended, null);
    }
    #endregion

    //Propiedades accesibles de la clase
    #region ACCESIBLES
    public AvatarExpression CustomExpression
    {
        get { return customExpression; }
    }

    /// <summary>
    /// Posicion actual de los huesos en la ultima animacion aplicada
    /// </summary>
    public IList<Matrix> CurrentBoneTransforms
    {
        // Only Update fills this, so it is null before the first Update. After Activate it still
        // holds the previous action's pose until the next Update runs.
        get { return currentBoneTransforms; }
    }

    /// <summary>
    /// Animacion o accion actual
    /// </summary>
    public cAnimationAction CurrentAction
    {
        get { return currentAction; }
    }

    /// <summary>
    /// AnimationSpeed
    /// Velocidad de la animacion
    /// </summary>
    public float AnimationSpeed
    {
        // Update uses this as a repeat count for the custom kinds, running the player once per
        // whole step below the value. So 2.0 gives two updates per frame, 2.5 gives three, and 0
        // or less stops those animations; standar animations ignore it.
        set { animationSpeed = value; }
        get { return animationSpeed; }
    }

    /// <summary>
    /// animacionBloqueanteActivada
    /// Readonly, devuelve el valor de la vble private animacionBloqueanteActivada
    /// </summary>
    public bool AnimacionBloqueanteActivada
    {
        // Activate sets this from its bloqueante argument. Update clears it when a non-looping
        // custom animation reaches its end, when a looping one wraps, and on every update of a
        // standar one.
        get { return animacionBloqueanteActivada; }
    }

    #endregion

    #region PUBLICOS
    /// <summary>
    /// GetActualAnimationBoneTransforms
    /// Devuelve la posicion de los huesos en la animacion actual
    /// </summary>
    /// <returns>IList(Of Matrix)</returns>
    public IList<Matrix> GetActualAnimationBoneTransforms()
    {

        // Reads the pose straight from the current action's player without advancing it, unlike
        // CurrentBoneTransforms, which holds what the last Update cached. An action with no loaded
        // animation gives null.
        cAnimationType tipoActual;

        // Cargo desde la colección de objetos el tipo de animación actual
        if (diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipoActual))
        {
            // Both dictionaries are filled together in LoadAnimationData, so when the type lookup
            // succeeds this lookup succeeds too.
            int subindiceActual = 0;
            // Cargo desde la colección de objetos el subindice a invocar
            diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subindiceActual);

            // Hago el retorno condicional a la animación pertinente
            switch (tipoActual)
            {
                case cAnimationType.standar: return listaAnimacionesStandar[subindiceActual].BoneTransforms;
                case cAnimationType.custom: return listaAnimacionesCustom[subindiceActual].BoneTransforms;
                case cAnimationType.customLoop: return listaAnimacionesCustom[subindiceActual].BoneTransforms;
                case cAnimationType.customExtended:
                    return listaAnimacionesCustomExtendedidas[subindiceActual].BoneTransforms;

                case cAnimationType.customExtendedLoop:
                    return listaAnimacionesCustomExtendedidas[subindiceActual].BoneTransforms;
            }
        }
        //En caso de error devuelve un null
        return null;
    }

    /// <summary>
    /// LoadAnimationData
    /// Carga una animacion
    /// </summary>
    /// <param name="animationName">String con el nombre de la animacion (xml para las animations custom)</param>
    /// <param name="action">La accion o animacion pertinente</param>
    /// <param name="animType">El tipo de animacion a aplicar</param>
    /// <param name="standarAnim">AvatarAnimation en caso de que no sea provenientes de XML</param>
    protected void LoadAnimationData(string animationName, cAnimationAction action, cAnimationType animType
        , AvatarAnimation standarAnim)
    {
        // The stored subindex is the position inside the list for that kind, not a global number.
        // A standar animation and an extended one can both have index 0, so a lookup always needs
        // the type as well.
        int subindex = 0;
        switch (animType)
        {
            // A standar entry stores whatever AvatarAnimation is passed and loads nothing from
            // Content. The other kinds load animationName through the game's ContentManager and
            // ignore standarAnim.
            case cAnimationType.standar:
                //cargo una animacion standar
                listaAnimacionesStandar.Add(standarAnim);
                subindex = listaAnimacionesStandar.Count - 1;
                break;
            case cAnimationType.custom:
                //cargo una animacion custom normal
                CustomAvatarAnimationData data1 =
                dBase.game.Content.Load<CustomAvatarAnimationData>(animationName);
                listaAnimacionesCustom.Add(new CustomAvatarAnimationPlayer(data1.Name, data1.Length,
                                                                           data1.Keyframes));
                subindex = listaAnimacionesCustom.Count - 1;
                break;
            // Loaded exactly like custom; whether it loops is decided later from the type kept in
            // the dictionary.
            case cAnimationType.customLoop:
                //cargo una animacion custom en bucle
                CustomAvatarAnimationData data2 =
                dBase.game.Content.Load<CustomAvatarAnimationData>(animationName);
                listaAnimacionesCustom.Add(new CustomAvatarAnimationPlayer(data2.Name, data2.Length,
                                                                           data2.Keyframes));
                subindex = listaAnimacionesCustom.Count - 1;
                break;
            case cAnimationType.customExtended:
                //cargo una animacion custom extendida
                listaAnimacionesCustomExtendedidas.Add(dBase.game.Content.Load<AvatarAnimationEx>(animationName));
                subindex = listaAnimacionesCustomExtendedidas.Count - 1;
                break;
            case cAnimationType.customExtendedLoop:
                //cargo una animacion custom extendida
                listaAnimacionesCustomExtendedidas.Add(dBase.game.Content.Load<AvatarAnimationEx>(animationName));
                subindex = listaAnimacionesCustomExtendedidas.Count - 1;
                break;                
        }

        //Guardo la info de la animación y su subindice para poder invocarla más adelante
        diccionarioTiposAnimaciones.Add(action, animType);
        // Dictionary.Add throws ArgumentException for an action that is already loaded. The throw
        // comes from the Add just above, after the animation has been appended to its list, so
        // that list keeps an entry that no action points to.
        diccionarioSubIndicesAnimaciones.Add(action, subindex);
    }

    /// <summary>
    /// Activate
    /// Activa una accion de animacion, y le borra buffers y marcas
    /// </summary>
    /// <param name="action">Accion asociada a la animacion</param>
    /// <param name="bloqueante">true/false si la animacion se aplica o no siguiendo o no a la actual bloqueando cambio</param>
    public void Activate(cAnimationAction action, bool bloqueante)
    {
        // Activating the action that is already current does nothing: its player is not rewound
        // and the blocking flag keeps its old value. Example: calling
        // Activate(conduciendoCelebrando, true) twice in a row restarts the celebration only the
        // first time.
        if (currentAction != action)
        {
            currentAction = action;

            //cambio el sentido de la animacion bloqueante para asegurarme de que finaliza por completo
            animacionBloqueanteActivada = bloqueante;

            // Reset reads currentAction, so it must run after the assignment above to rewind the
            // new action's player. The previous player is left where it stopped.
            Reset();
        }
    }

    /// <summary>
    /// Reset
    /// Resetea la animacion y restituye los buffers y marcas de la animacion
    /// </summary>
    public void Reset()
    {
        // Rewinds only the current action's player. It does nothing for an action without a loaded
        // animation and leaves the blocking flag and the cached bone transforms unchanged.
        cAnimationType tipoActual;

        // Cargo desde la colección de objetos el tipo de animación actual
        if (diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipoActual))
        {
            int subindiceActual = 0;
            // Cargo desde la colección de objetos el subindice a invocar
            diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subindiceActual);

            switch (tipoActual)
            {
                case cAnimationType.standar:
                    listaAnimacionesStandar[subindiceActual].CurrentPosition = TimeSpan.Zero;
                    break;
                case cAnimationType.custom:
                    listaAnimacionesCustom[subindiceActual].CurrentPosition = TimeSpan.Zero;
                    break;
                case cAnimationType.customLoop:
                    listaAnimacionesCustom[subindiceActual].CurrentPosition = TimeSpan.Zero;
                    break;
                case cAnimationType.customExtended:
                    listaAnimacionesCustomExtendedidas[subindiceActual].Reset();
                    break;
                case cAnimationType.customExtendedLoop:
                    listaAnimacionesCustomExtendedidas[subindiceActual].Reset();
                    break;
            }
        }
    }

    /// <summary>
    /// GetEndState
    /// Devuelve true or false si la animacion ha finalizado o no
    /// </summary>
    /// <returns></returns>
    public bool GetEndState()
    {
        // An action with no entry (the parado actions) has no animation to end: false.
        cAnimationType tipoActual;

        // Cargo desde la colección de objetos el tipo de animación actual
        if (!diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipoActual))
            return false;
        int subindiceActual = 0;
        // Cargo desde la colección de objetos el subindice a invocar
        diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subindiceActual);

        switch (tipoActual)
        {
            case cAnimationType.standar: return listaAnimacionesStandar[subindiceActual].CurrentPosition >=
                listaAnimacionesStandar[subindiceActual].Length;
            // A custom animation is finished once its position reaches or passes its length.
            // Update leaves it there, so the result stays true until Reset or Activate rewinds it.
            case cAnimationType.custom: return listaAnimacionesCustom[subindiceActual].CurrentPosition >=
                listaAnimacionesCustom[subindiceActual].Length;
            // Looping kinds never report an end. A caller waiting on GetEndState for sentado,
            // conduciendoNeutro or an EnPirueta action waits until it activates another action.
            case cAnimationType.customLoop: return false;
            case cAnimationType.customExtended:
                return listaAnimacionesCustomExtendedidas[subindiceActual].EndState();
            case cAnimationType.customExtendedLoop: return false;
        }
        return false;
    }


    /// <summary>
    /// Update
    /// Realiza el refresco de la animacion
    /// </summary>
    /// <param name="gameTime">Necesario para refrescar cada fps</param>
    public void Update(GameTime gameTime)
    {
        // Runs once per frame: it advances the current action's player, copies its pose into
        // currentBoneTransforms and handles the end of the animation according to its kind. As in
        // GetEndState, an action with no entry (no animation loaded) is left alone.
        cAnimationType tipoActual;

        // Cargo desde la colección de objetos el tipo de animación actual
        if (!diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipoActual))
            return;
        int subindiceActual = 0;
        // Cargo desde la colección de objetos el subindice a invocar
        diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subindiceActual);

        switch (tipoActual)
        {
            case cAnimationType.standar:
                // The false argument tells the player not to loop, so the wrap to zero is done by
                // hand just below. This branch advances once per frame and ignores animationSpeed.
                listaAnimacionesStandar[subindiceActual].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = listaAnimacionesStandar[subindiceActual].BoneTransforms;

                //Cuando se alcanza el final resetea
                if (listaAnimacionesStandar[subindiceActual].CurrentPosition >=
                    listaAnimacionesStandar[subindiceActual].Length)
                {
                    listaAnimacionesStandar[subindiceActual].CurrentPosition = TimeSpan.Zero;
                }
                // Cleared on every update, so a standar animation never stays blocking past its
                // first frame.
                animacionBloqueanteActivada = false;
                break;

            // A custom animation is not rewound at its end, so it holds its last pose until
            // Activate or Reset restarts it.
            case cAnimationType.custom:
                //Le aplico una velocidad bastante grande a las animaciones custom para que se vean fluidas
                for (int u = 0; u < animationSpeed; u++)
                    listaAnimacionesCustom[subindiceActual].Update(gameTime.ElapsedGameTime, false);

                currentBoneTransforms = listaAnimacionesCustom[subindiceActual].BoneTransforms;

                //Cuando se alcanza el final se desbloquea
                if (listaAnimacionesCustom[subindiceActual].CurrentPosition >=
                    listaAnimacionesCustom[subindiceActual].Length)
                {
                    animacionBloqueanteActivada = false;
                }
                break;

            case cAnimationType.customLoop:
                //Le aplico una velocidad bastante grande a las animaciones custom para que se vean fluidas
                for (int p = 0; p < animationSpeed; p++)
                    listaAnimacionesCustom[subindiceActual].Update(gameTime.ElapsedGameTime, false);

                currentBoneTransforms = listaAnimacionesCustom[subindiceActual].BoneTransforms;

                //Cuando se alcanza el final resetea
                if (listaAnimacionesCustom[subindiceActual].CurrentPosition >=
                    listaAnimacionesCustom[subindiceActual].Length)
                {
                    listaAnimacionesCustom[subindiceActual].CurrentPosition = TimeSpan.Zero;
                    animacionBloqueanteActivada = false;
                }
                break;

            case cAnimationType.customExtended:
                // The same elapsed time is applied once per step, so the speed multiplies
                // playback: with a 16 ms frame and animationSpeed 2, the animation advances 32 ms.
                for (int s = 0; s < animationSpeed; s++)
                    listaAnimacionesCustomExtendedidas[subindiceActual].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = listaAnimacionesCustomExtendedidas[subindiceActual].BoneTransforms;

                //Cuando se alcanza el final se desbloquea
                if (listaAnimacionesCustomExtendedidas[subindiceActual].EndState())
                {
                    animacionBloqueanteActivada = false;
                }
                break;

            case cAnimationType.customExtendedLoop:
                for (int s = 0; s < animationSpeed; s++)
                    listaAnimacionesCustomExtendedidas[subindiceActual].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = listaAnimacionesCustomExtendedidas[subindiceActual].BoneTransforms;

                //Cuando se alcanza el final resetea
                if (listaAnimacionesCustomExtendedidas[subindiceActual].EndState())
                {
                    // Looping kinds rewind as soon as this frame's updates reach the end, and they
                    // also clear the flag, so a looping action activated as blocking frees the
                    // flag after one full cycle.
                    listaAnimacionesCustomExtendedidas[subindiceActual].Reset();
                    animacionBloqueanteActivada = false;
                }
                break;

        }
    }
    #endregion


}
