using System;
using System.Threading.Tasks;
using AvatarAnimationCustom;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

public class ExtrasTests
{
    static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667), TimeSpan.Zero, TimeSpan.FromTicks(166667));

    [Fact]
    public void LoopingDriverAnimationNeverReportsAnEnd()
    {
        cBase dBase = new cBase(new Game());
        cManejadorAnimacionesAvatar manejador = new cManejadorAnimacionesAvatar(dBase);

        // Its asset has no frames, so it is at its last frame at once; being a loop, still no end
        manejador.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoNeutro, false);
        manejador.Update(frame);
        Assert.False(manejador.GetEndState());
    }

    [Fact]
    public void ActionWithNoAnimationIsLeftAlone()
    {
        // The starting action, paradoA, has no animation: nothing to update and no end
        cManejadorAnimacionesAvatar manejador = new cManejadorAnimacionesAvatar(new cBase(new Game()));
        manejador.Update(frame);
        Assert.False(manejador.GetEndState());
        Assert.Null(manejador.CurrentBoneTransforms);
    }

    [Fact]
    public void LevelOddsThatDoNotAddUpTo100AreRefusedAtOnce()
    {
        Assert.True(Task.Run(() => Assert.Throws<ArgumentException>(() => new cProbabilidadNivel(0, 30, 30, 30, 30))).Wait(10000));
    }

    [Fact]
    public void AnimationWithFramesPlaysToItsLastFrameAndRewinds()
    {
        AvatarAnimationEx.SFrame[] frames = new AvatarAnimationEx.SFrame[71];
        frames[3] = new AvatarAnimationEx.SFrame();
        frames[3].translation = new Vector3[] { Vector3.Zero, Vector3.Zero, Vector3.UnitY };
        frames[3].rotation = new Quaternion[] { Quaternion.Identity, Quaternion.Identity, Quaternion.Identity };
        AvatarAnimationEx animacion = new AvatarAnimationEx(frames, 3);

        // 30 frames per second: the third frame (index 2) is reached after 4 steps of 1/60 s
        for (int i = 0; i < 3; i++)
            animacion.Update(frame.ElapsedGameTime, false);
        Assert.False(animacion.EndState());
        animacion.Update(frame.ElapsedGameTime, false);
        Assert.True(animacion.EndState());
        Assert.Equal(Vector3.UnitY, animacion.BoneTransforms[3].Translation);

        animacion.Reset();
        Assert.False(animacion.EndState());
        Assert.Equal(Vector3.Zero, animacion.BoneTransforms[3].Translation);
    }

    [Fact]
    public void StorageManagerPromptsAgainOnlyWhenACancelOrDisconnectIsAnsweredForce()
    {
        Game game = new Game();
        StorageDeviceManager forzado = new StorageDeviceManager(game, PlayerIndex.One);
        StorageDeviceManager sinForzar = new StorageDeviceManager(game, PlayerIndex.One);
        int canceladosForzado = 0, desconectados = 0, canceladosSinForzar = 0;
        // Answered as the game answers them (AvatarCarGame.cs DeviceSelectorCanceled, DeviceDisconnected)
        forzado.DeviceSelectorCanceled += delegate(object sender, StorageDeviceEventArgs e) { canceladosForzado++; e.EventResponse = StorageDeviceSelectorEventResponse.Force; };
        forzado.DeviceDisconnected += delegate(object sender, StorageDeviceEventArgs e) { desconectados++; e.EventResponse = StorageDeviceSelectorEventResponse.Force; };
        sinForzar.DeviceSelectorCanceled += delegate(object sender, StorageDeviceEventArgs e) { canceladosSinForzar++; };
        try
        {
            // With the memory unit pulled the selector closes with no device, as a cancel.
            StorageDevice.SimulateMemoryUnitPulled = true;
            forzado.PromptForDevice();
            sinForzar.PromptForDevice();
            for (int i = 0; i < 3; i++)
            {
                forzado.Update(frame);
                sinForzar.Update(frame);
            }
            Assert.Equal(3, canceladosForzado);
            Assert.Equal(1, canceladosSinForzar);
            Assert.Null(forzado.Device);

            // Put back, the prompt still pending gets the device.
            StorageDevice.SimulateMemoryUnitPulled = false;
            forzado.Update(frame);
            Assert.NotNull(forzado.Device);
            Assert.Equal(3, canceladosForzado);

            // Pulled while in use: the disconnect, answered Force, prompts again at once.
            StorageDevice.SimulateMemoryUnitPulled = true;
            forzado.Update(frame);
            Assert.Equal(1, desconectados);
            Assert.Equal(4, canceladosForzado);
            StorageDevice.SimulateMemoryUnitPulled = false;
            forzado.Update(frame);
            Assert.True(forzado.Device.IsConnected);
            Assert.Equal(4, canceladosForzado);
        }
        finally
        {
            StorageDevice.SimulateMemoryUnitPulled = false;
        }
    }
}
