// Stand-in for Rewired.ReInput and Rewired.Player (Rewired input plugin): actions by name whose
// state the host or a test sets (SetButton, SetAxis, Press); it is latched at the start of each
// frame, so GetButtonDown is true for exactly the frame a button went down.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            private readonly Player player = new Player(0);

            internal PlayerHelper()
            {
            }

            // One player: id 0.
            public Player GetPlayer(int playerId)
            {
                return playerId == 0 ? player : null;
            }
        }

        public static PlayerHelper players { get; } = new PlayerHelper();
    }

    public sealed class Player
    {
        // An action's value: a button is 1 or 0, an axis -1..1. Past +0.5 counts as its
        // positive button, below -0.5 as its negative button.
        private const float ButtonThreshold = 0.5f;

        private Dictionary<string, float> pending = new Dictionary<string, float>();
        private Dictionary<string, float> current = new Dictionary<string, float>();
        private Dictionary<string, float> previous = new Dictionary<string, float>();
        private readonly HashSet<string> releaseAfterFrame = new HashSet<string>();

        // Stand-in records of vibration, for tests.
        public int lastVibrationMotor = -1;
        public float lastVibrationLevel;
        public float lastVibrationDuration;
        public int vibrationCount;

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
            PlayerLoop.onFrameStart += Latch;
            PlayerLoop.onReset += Clear;
        }

        public int id { get; }

        public ControllerHelper controllers { get; }

        // Stand-in: holds a button down (true) or lets it go (false) from the next frame on.
        public void SetButton(string action, bool down)
        {
            pending[action] = down ? 1f : 0f;
            releaseAfterFrame.Remove(action);
        }

        // Stand-in: sets an axis (-1..1) from the next frame on.
        public void SetAxis(string action, float value)
        {
            pending[action] = Mathf.Clamp(value, -1f, 1f);
            releaseAfterFrame.Remove(action);
        }

        // Stand-in: the button is down for exactly the next frame, then released.
        public void Press(string action)
        {
            pending[action] = 1f;
            releaseAfterFrame.Add(action);
        }

        public bool GetButton(string actionName)
        {
            return Value(current, actionName) > ButtonThreshold;
        }

        public bool GetButtonDown(string actionName)
        {
            return Value(current, actionName) > ButtonThreshold && !(Value(previous, actionName) > ButtonThreshold);
        }

        public bool GetButtonUp(string actionName)
        {
            return !(Value(current, actionName) > ButtonThreshold) && Value(previous, actionName) > ButtonThreshold;
        }

        public bool GetNegativeButtonDown(string actionName)
        {
            return Value(current, actionName) < -ButtonThreshold && !(Value(previous, actionName) < -ButtonThreshold);
        }

        // True when any action's positive or negative button went down this frame.
        public bool GetAnyButtonDown()
        {
            foreach (string action in current.Keys)
            {
                if (GetButtonDown(action) || GetNegativeButtonDown(action))
                {
                    return true;
                }
            }
            return false;
        }

        public float GetAxis(string actionName)
        {
            return Value(current, actionName);
        }

        public void SetVibration(int motorIndex, float motorLevel)
        {
            SetVibration(motorIndex, motorLevel, 0f);
        }

        // duration 0: until stopped.
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            lastVibrationMotor = motorIndex;
            lastVibrationLevel = motorLevel;
            lastVibrationDuration = duration;
            vibrationCount++;
        }

        public void StopVibration()
        {
            lastVibrationLevel = 0f;
        }

        private static float Value(Dictionary<string, float> state, string action)
        {
            return state.TryGetValue(action, out float v) ? v : 0f;
        }

        // Frame start: previous = current; current = pending; one-frame presses are let go.
        private void Latch()
        {
            previous = current;
            current = new Dictionary<string, float>(pending);
            foreach (string action in releaseAfterFrame)
            {
                pending[action] = 0f;
            }
            releaseAfterFrame.Clear();
        }

        private void Clear()
        {
            pending.Clear();
            current.Clear();
            previous.Clear();
            releaseAfterFrame.Clear();
            lastVibrationMotor = -1;
            lastVibrationLevel = 0f;
            lastVibrationDuration = 0f;
            vibrationCount = 0;
            controllers.Clear();
        }

        public sealed class ControllerHelper
        {
            private readonly Player player;
            private readonly Keyboard keyboard = new Keyboard();
            private readonly Joystick joystick = new Joystick(0);
            private readonly List<Joystick> joysticks;
            private readonly List<PlayerActiveControllerChangedDelegate> changedDelegates = new List<PlayerActiveControllerChangedDelegate>();
            private Controller lastActive;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                joysticks = new List<Joystick> { joystick };
                lastActive = keyboard;
                maps = new MapHelper();
            }

            public MapHelper maps { get; }

            public IList<Joystick> Joysticks => joysticks.AsReadOnly();

            // The keyboard until the stand-in switches to the joystick.
            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                if (callback != null)
                {
                    changedDelegates.Add(callback);
                }
            }

            public void RemoveLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                changedDelegates.Remove(callback);
            }

            // Stand-in: makes the keyboard or the joystick the last active controller and, on a
            // change, calls the changed delegates.
            public void SetActiveController(ControllerType type)
            {
                Controller next;
                if (type == ControllerType.Keyboard)
                {
                    next = keyboard;
                }
                else if (type == ControllerType.Joystick)
                {
                    next = joystick;
                }
                else
                {
                    throw new ArgumentException("Only a Keyboard and a Joystick exist", nameof(type));
                }
                if (next == lastActive)
                {
                    return;
                }
                lastActive = next;
                foreach (PlayerActiveControllerChangedDelegate callback in changedDelegates.ToArray())
                {
                    callback(player, next);
                }
            }

            internal void Clear()
            {
                lastActive = keyboard;
                joystick.hardwareTypeGuid = Guid.Empty;
                changedDelegates.Clear();
                maps.Clear();
            }

            public sealed class MapHelper
            {
                private readonly Dictionary<string, bool> enabledByCategory = new Dictionary<string, bool>();

                internal MapHelper()
                {
                }

                // Recorded only: disabled maps do not change what actions read.
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    enabledByCategory[categoryName] = state;
                }

                public void LoadMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName, bool startEnabled)
                {
                    enabledByCategory[categoryName] = startEnabled;
                }

                // Stand-in: the state last set for a category (true when never set).
                public bool IsMapEnabled(string categoryName)
                {
                    return !enabledByCategory.TryGetValue(categoryName, out bool state) || state;
                }

                internal void Clear()
                {
                    enabledByCategory.Clear();
                }
            }
        }
    }
}
