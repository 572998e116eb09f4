using System;
using AvatarAnimationCustom;
using Microsoft.Xna.Framework;
using Xunit;

public class ExtrasTests
{
    static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667), TimeSpan.Zero, TimeSpan.FromTicks(166667));

    [Fact]
    public void DriverStuntAnimationFromABlankAssetEndsAtOnce()
    {
        cBase dBase = new cBase(new Game());
        cManejadorAnimacionesAvatar manejador = new cManejadorAnimacionesAvatar(dBase);

        manejador.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaPirueta1, false);
        manejador.Update(frame);

        Assert.True(manejador.GetEndState());
        Assert.Equal(71, manejador.CurrentBoneTransforms.Count);
        Assert.Equal(Matrix.Identity, manejador.CurrentBoneTransforms[70]);

        // The looping ones never report an end
        manejador.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoNeutro, false);
        manejador.Update(frame);
        Assert.False(manejador.GetEndState());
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
    public void StorageManagerGetsTheDeviceWithoutCancelling()
    {
        Game game = new Game();
        StorageDeviceManager manager = new StorageDeviceManager(game, PlayerIndex.One);
        int cancelados = 0;
        manager.DeviceSelectorCanceled += delegate(object sender, StorageDeviceEventArgs e) { cancelados++; };

        manager.Update(frame);
        Assert.Null(manager.Device);

        manager.PromptForDevice();
        manager.Update(frame);
        Assert.NotNull(manager.Device);
        Assert.True(manager.Device.IsConnected);
        Assert.Equal(0, cancelados);
    }
}
