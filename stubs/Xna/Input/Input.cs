// Stand-in for the XNA Framework 3.1, written for this game: keyboard, game pad and mouse, fed by
// the input script that Game.Run reads from standard input (player one's pad only).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    // What the input script holds down during the current frame; Game.Run sets it before each Update.
    internal static class InputScript
    {
        internal static KeyboardState Keyboard = new KeyboardState();
        internal static Buttons PadButtons = 0;

        internal static void Set(List<Keys> keys, Buttons buttons)
        {
            Keyboard = new KeyboardState(keys.ToArray());
            PadButtons = buttons;
        }
    }

    /// <summary>
    /// This stub offers only IsKeyDown and equality, without XNA's IsKeyUp, GetPressedKeys or
    /// indexer.
    /// </summary>
    public struct KeyboardState
    {
        private uint k0, k1, k2, k3, k4, k5, k6, k7;

        public KeyboardState(params Keys[] keys)
        {
            k0 = k1 = k2 = k3 = k4 = k5 = k6 = k7 = 0;
            if (keys != null)
                foreach (Keys key in keys) Set(key);
        }

        private void Set(Keys key)
        {
            int i = (int)key;
            uint bit = 1u << (i & 31);
            switch (i >> 5)
            {
                case 0: k0 |= bit; break;
                case 1: k1 |= bit; break;
                case 2: k2 |= bit; break;
                case 3: k3 |= bit; break;
                case 4: k4 |= bit; break;
                case 5: k5 |= bit; break;
                case 6: k6 |= bit; break;
                case 7: k7 |= bit; break;
            }
        }

        private uint Word(int w)
        {
            switch (w)
            {
                case 0: return k0;
                case 1: return k1;
                case 2: return k2;
                case 3: return k3;
                case 4: return k4;
                case 5: return k5;
                case 6: return k6;
                case 7: return k7;
            }
            return 0;
        }

        public bool IsKeyDown(Keys key)
        {
            int i = (int)key;
            return (Word(i >> 5) & (1u << (i & 31))) != 0;
        }

        public static bool operator ==(KeyboardState a, KeyboardState b)
        {
            for (int w = 0; w < 8; w++) if (a.Word(w) != b.Word(w)) return false;
            return true;
        }
        public static bool operator !=(KeyboardState a, KeyboardState b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is KeyboardState && this == (KeyboardState)obj; }
        public override int GetHashCode() { return (int)(k0 ^ k1 ^ k2 ^ k3 ^ k4 ^ k5 ^ k6 ^ k7); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return InputScript.Keyboard; }
    }

    public struct GamePadButtons
    {
        private readonly Buttons buttons;

        public GamePadButtons(Buttons buttons) { this.buttons = buttons; }

        private ButtonState Get(Buttons b) { return (buttons & b) == b ? ButtonState.Pressed : ButtonState.Released; }
        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }

        public static bool operator ==(GamePadButtons a, GamePadButtons b) { return a.buttons == b.buttons; }
        public static bool operator !=(GamePadButtons a, GamePadButtons b) { return a.buttons != b.buttons; }
        public override bool Equals(object obj) { return obj is GamePadButtons && this == (GamePadButtons)obj; }
        public override int GetHashCode() { return (int)buttons; }
    }

    public struct GamePadDPad
    {
        private readonly ButtonState up, down, left, right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            up = upValue; down = downValue; left = leftValue; right = rightValue;
        }

        public ButtonState Up { get { return up; } }
        public ButtonState Down { get { return down; } }
        public ButtonState Left { get { return left; } }
        public ButtonState Right { get { return right; } }

        public static bool operator ==(GamePadDPad a, GamePadDPad b) { return a.up == b.up && a.down == b.down && a.left == b.left && a.right == b.right; }
        public static bool operator !=(GamePadDPad a, GamePadDPad b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is GamePadDPad && this == (GamePadDPad)obj; }
        public override int GetHashCode() { return (int)up | ((int)down << 1) | ((int)left << 2) | ((int)right << 3); }
    }

    public struct GamePadThumbSticks
    {
        private readonly Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) { left = leftThumbstick; right = rightThumbstick; }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }

        public static bool operator ==(GamePadThumbSticks a, GamePadThumbSticks b) { return a.left == b.left && a.right == b.right; }
        public static bool operator !=(GamePadThumbSticks a, GamePadThumbSticks b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is GamePadThumbSticks && this == (GamePadThumbSticks)obj; }
        public override int GetHashCode() { return left.GetHashCode() ^ right.GetHashCode(); }
    }

    public struct GamePadTriggers
    {
        private readonly float left, right;

        public GamePadTriggers(float leftTrigger, float rightTrigger) { left = leftTrigger; right = rightTrigger; }

        public float Left { get { return left; } }
        public float Right { get { return right; } }

        public static bool operator ==(GamePadTriggers a, GamePadTriggers b) { return a.left == b.left && a.right == b.right; }
        public static bool operator !=(GamePadTriggers a, GamePadTriggers b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is GamePadTriggers && this == (GamePadTriggers)obj; }
        public override int GetHashCode() { return left.GetHashCode() ^ right.GetHashCode(); }
    }

    public struct GamePadState
    {
        private readonly bool isConnected;
        private readonly Buttons held;

        internal GamePadState(bool isConnected, Buttons held)
        {
            this.isConnected = isConnected;
            this.held = isConnected ? held : 0;
        }

        private bool Has(Buttons b) { return (held & b) == b; }
        private ButtonState State(Buttons b) { return Has(b) ? ButtonState.Pressed : ButtonState.Released; }
        private static float Axis(bool negative, bool positive) { return (positive ? 1f : 0f) - (negative ? 1f : 0f); }

        public bool IsConnected { get { return isConnected; } }
        public GamePadButtons Buttons
        {
            get
            {
                const Input.Buttons plain = Input.Buttons.A | Input.Buttons.B | Input.Buttons.X | Input.Buttons.Y | Input.Buttons.Back
                    | Input.Buttons.Start | Input.Buttons.BigButton | Input.Buttons.LeftShoulder | Input.Buttons.RightShoulder
                    | Input.Buttons.LeftStick | Input.Buttons.RightStick;
                return new GamePadButtons(held & plain);
            }
        }
        public GamePadDPad DPad
        {
            get { return new GamePadDPad(State(Input.Buttons.DPadUp), State(Input.Buttons.DPadDown), State(Input.Buttons.DPadLeft), State(Input.Buttons.DPadRight)); }
        }
        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                // Each axis is built from two digital flags, so it is only -1, 0 or 1, and holding
                // both directions gives 0. XNA reports the analog stick position instead. For
                // example, LeftThumbstickRight plus LeftThumbstickUp gives Left = (1, 1).
                Vector2 left = new Vector2(Axis(Has(Input.Buttons.LeftThumbstickLeft), Has(Input.Buttons.LeftThumbstickRight)),
                                           Axis(Has(Input.Buttons.LeftThumbstickDown), Has(Input.Buttons.LeftThumbstickUp)));
                Vector2 right = new Vector2(Axis(Has(Input.Buttons.RightThumbstickLeft), Has(Input.Buttons.RightThumbstickRight)),
                                            Axis(Has(Input.Buttons.RightThumbstickDown), Has(Input.Buttons.RightThumbstickUp)));
                return new GamePadThumbSticks(left, right);
            }
        }
        public GamePadTriggers Triggers
        {
            // Each trigger is only 0 or 1 here, from a single flag, where XNA gives an analog
            // value between 0 and 1.
            get { return new GamePadTriggers(Has(Input.Buttons.LeftTrigger) ? 1f : 0f, Has(Input.Buttons.RightTrigger) ? 1f : 0f); }
        }

        public static bool operator ==(GamePadState a, GamePadState b) { return a.isConnected == b.isConnected && a.held == b.held; }
        public static bool operator !=(GamePadState a, GamePadState b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is GamePadState && this == (GamePadState)obj; }
        public override int GetHashCode() { return (int)held; }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // Only player one is ever connected, and it holds the script's buttons. Every other
            // index gives a disconnected state with nothing held, whereas XNA reports whichever
            // controllers are actually plugged in.
            return playerIndex == PlayerIndex.One ? new GamePadState(true, InputScript.PadButtons) : new GamePadState(false, 0);
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            // Both motor speeds are ignored. The method reports success for player one, the only
            // pad treated as connected, and false for the others.
            return playerIndex == PlayerIndex.One;
        }
    }

    public struct MouseState
    {
    }

    public static class Mouse
    {
        /// <summary>
        /// Always returns an empty MouseState, with no position or buttons, unlike XNA's.
        /// </summary>
        public static MouseState GetState() { return new MouseState(); }
    }
}
