// Stand-in for the XNA Framework 3.1, written for this game: the console's gamer services. One
// gamer is signed in on PlayerIndex.One, allowed to buy content; the Guide shows nothing and the
// game runs as the unpaid trial (IsTrialMode returns SimulateTrialMode, true unless a test
// changes it); the storage device selector completes at once with the one storage device (with
// none, as a cancel, while a test has pulled it).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivilegeException : Exception
    {
    }

    public sealed class GamerPrivileges
    {
        internal GamerPrivileges() { }
        public bool AllowPurchaseContent { get { return true; } }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers =
            new SignedInGamerCollection(new List<SignedInGamer> { new SignedInGamer(PlayerIndex.One, "Player1") });

        internal Gamer(string gamertag) { Gamertag = gamertag; }

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
        public string Gamertag { get; private set; }
        public override string ToString() { return Gamertag; }
    }

    public sealed class SignedInGamer : Gamer
    {
        private readonly GamerPrivileges privileges = new GamerPrivileges();
        private readonly AvatarDescription avatar = AvatarDescription.CreateRandom();

        internal SignedInGamer(PlayerIndex playerIndex, string gamertag) : base(gamertag) { PlayerIndex = playerIndex; }

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPrivileges Privileges { get { return privileges; } }
        public AvatarDescription Avatar { get { return avatar; } }
    }

    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list) : base(list) { }

        // The gamer signed in on that player index, or null if none is.
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index) return gamer;
                return null;
            }
        }
    }

    // An operation that has already finished when it is handed back.
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private readonly object state;
        private ManualResetEvent waitHandle;

        internal CompletedAsyncResult(object state) { this.state = state; }

        public object AsyncState { get { return state; } }
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (waitHandle == null) waitHandle = new ManualResetEvent(true);
                return waitHandle;
            }
        }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }

    public static class Guide
    {
        private static bool simulateTrialMode = true;

        // The game runs as the unpaid trial: only a test may set this to false.
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            internal set { simulateTrialMode = value; }
        }
        public static bool IsTrialMode { get { return simulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        // Opens nothing and buys nothing.
        public static void ShowMarketplace(PlayerIndex player) { }
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedAsyncResult(state);
            if (callback != null) callback(result);
            return result;
        }
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowStorageDeviceSelector(callback, state);
        }
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return StorageDevice.SimulateMemoryUnitPulled ? null : StorageDevice.TheDevice;
        }
    }
}
