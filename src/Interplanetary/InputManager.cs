using System.Collections.Generic;
using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// An extra class that is used to allow custom mouse and keyboard button configuration.
    /// 
    /// This have wide use across the code, requesting command statuses using the configured bindings from
    /// the input configuration file.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        #region Variables

        #region Special stuffs

        /// <summary>
        /// Each command lives in at most one of these four maps. The queries check them in a fixed
        /// order, and the first map that matches wins.
        /// </summary>
        private static Dictionary<InputCommand, UnityEngine.KeyCode> m_keyCommands;
        private static Dictionary<InputCommand, string>              m_axisCommands;
        private static Dictionary<InputCommand, SpecialCommand>      m_specialCommands;
        /// <summary>
        /// Special command states are written by NGUI callbacks and delayed timers, so every access
        /// goes through the m_specialCommandAccess lock.
        /// </summary>
        private static Dictionary<SpecialCommand, bool>              m_specialCommandStates;
        private static Dictionary<InputCommand, SpecialAxis>         m_specialAxes;
        private static Dictionary<SpecialAxis, float>                m_specialAxisStates;

        /// <summary>
        /// The current and previous axis states together give press and release edges for axis
        /// commands, which Unity does not report itself.
        /// </summary>
        private static Dictionary<InputCommand, bool>                m_axisStates;
        private static Dictionary<InputCommand, bool>                m_oldAxisStates;

        /// <summary>
        /// Track double clicks so that single clicks can be filtered if we detect a double click.
        /// </summary>
        private static bool m_doubleClicked = false;
        private static int m_pendingLeftClicks = 0;

        /// <summary>
        /// Track if mouse has been dragged so that mouse button command states are only triggered if button
        /// is pressed down and relased without moving the mouse.
        /// </summary>
        private static bool m_mouseHasBeenDragged = false;

        // Thread safety.
        private static volatile bool m_canResetSpecialStates = true;
        /// <summary>
        /// A single lock guards the special command states, the double click flag and the reset
        /// permission.
        /// </summary>
        private static readonly object m_specialCommandAccess = new object();

        #endregion Special stuffs

        private static Log m_logger = null;

        /// <summary>
        /// There are some situations where the player could reassign controls to menu screen keys such that causes trouble when
        /// the player tries to import a configuration file. Hence, we should be able to disable the input manager buffers.
        /// </summary>
        private static bool m_inputManagerEnabled = true;

        /// <summary>
        /// Event for custom buttons that interact with rotation functions.
        /// </summary>
        public event MouseClickEvent MouseClickedEvent = null;
        /// <summary>
        /// The button argument is 1 for left, 2 for right and 3 for middle, mapped from NGUI touch
        /// IDs -1, -2 and -3.
        /// </summary>
        public delegate void MouseClickEvent(int button, bool doubleClicked);

        #endregion

        /// <summary>
        /// The lock is taken here to match every other write to the special command states.
        /// </summary>
        static InputManager()
        {
            m_keyCommands = new Dictionary<InputCommand, KeyCode>();
            m_axisCommands = new Dictionary<InputCommand, string>();
            m_specialCommands = new Dictionary<InputCommand, SpecialCommand>();
            lock (m_specialCommandAccess)
            {
                m_specialCommandStates = new Dictionary<SpecialCommand, bool>();
            }
            m_specialAxes = new Dictionary<InputCommand, SpecialAxis>();
            m_specialAxisStates = new Dictionary<SpecialAxis, float>();
            m_axisStates = new Dictionary<InputCommand, bool>();
            m_oldAxisStates = new Dictionary<InputCommand, bool>();
            // Fills every SpecialCommand and SpecialAxis key, so later indexer reads never throw
            // KeyNotFoundException.
            ResetInputStates();
        }

        /// <summary>
        /// Reset buffers that track mouse special commands (mouse button presses) and special axes.
        /// </summary>
        public static void ResetInputStates()
        {
            // A left click confirmed by the delayed timer blocks resets until the next
            // InputManagerUpdate, so the click survives at least one logic update.
            if (m_canResetSpecialStates)
            {
                lock (m_specialCommandAccess)
                {
                    foreach (SpecialCommand command in System.Enum.GetValues(typeof(SpecialCommand)))
                    {
                        // Resetting sets every value to false instead of removing keys, so reads
                        // after a reset still find each key.
                        m_specialCommandStates[command] = false;
                    }
                }
                foreach (SpecialAxis axis in System.Enum.GetValues(typeof(SpecialAxis)))
                {
                    // Scroll and drag axes accumulate between resets, so this sets them back to
                    // zero.
                    m_specialAxisStates[axis] = 0;
                }
            }
        }

        #region NGUI callbacks

        // Handle reporting button down and clicks.
        void OnPress(bool isDown)
        {
            // Report clicks only if they are from the normal left mouse button.
            if (isDown && UICamera.currentTouchID == -1)
            {
                // Wait for the single click duration to see if a second click happens.
                AsyncWait.Wait(0.25f, activateLeftClick);

                // This is set regardless of the clicks - so it will also activate when double clicking, and this is on purpose.
                lock (m_specialCommandAccess)
                {
                    m_pendingLeftClicks++;
                    // This check always passes, because the enclosing condition already requires
                    // isDown.
                    if (isDown)
                    {
                        m_specialCommandStates[SpecialCommand.INSTANT_CLICK] = true;
                    }
                    // Don't reset on mouse up, logic and graphics updates are performed in different
                    // channels, so if a logic update doesn't happen during the one frame we would
                    // know, that the player clicked.
                }
            }
        }

        /// <summary>
        /// Runs 0.25 s after the press. If a double click came first, LEFT_CLICK is skipped and the
        /// flag is cleared once no other press is still waiting.
        /// </summary>
        private void activateLeftClick()
        {
            lock (m_specialCommandAccess)
            {
                if (!m_doubleClicked)
                {
                    m_specialCommandStates[SpecialCommand.LEFT_CLICK] = true;
                }
                if (--m_pendingLeftClicks <= 0)
                {
                    m_pendingLeftClicks = 0;
                    m_doubleClicked = false;
                }
                // Blocks resets until the next InputManagerUpdate, so a click set between frames
                // stays visible to one logic update.
                m_canResetSpecialStates = false;
            }
        }

        // Report other mouse button releases.
        void OnClick()
        {
            // The touch ID tells the buttons apart: -1 is the left button and -2 is the right
            // button.
            lock (m_specialCommandAccess)
            {
                // Released mouse click without dragging the mouse - invoke the click commands.
                if (UICamera.currentTouchID == -1 && !m_mouseHasBeenDragged)
                {
                    m_specialCommandStates[SpecialCommand.MOUSE_RELEASE] = true;
                }
                // OnClick() is also triggered when we release the right mouse button... but we don't want to trigger mouse release command.
                if (UICamera.currentTouchID == -2 && !m_mouseHasBeenDragged)
                {
                    m_specialCommandStates[SpecialCommand.RIGHT_CLICK] = true;
                }
            }

            // Cleared after every release, so the next press starts with no drag.
            m_mouseHasBeenDragged = false;

            // Call all mouse event subscribers.
            if (UICamera.currentTouchID == -1 && MouseClickedEvent != null)
            {
                MouseClickedEvent(1, false);
            }
            if (UICamera.currentTouchID == -2 && MouseClickedEvent != null)
            {
                MouseClickedEvent(2, false);
            }
            if (UICamera.currentTouchID == -3 && MouseClickedEvent != null)
            {
                MouseClickedEvent(3, false);
            }
        }

        /// <summary>
        /// A double click also raises INSTANT_CLICK through OnPress. The flag set here stops the
        /// pending single click from firing.
        /// </summary>
        void OnDoubleClick()
        {
            if (UICamera.currentTouchID == -1)
            {
                lock (m_specialCommandAccess)
                {
                    m_specialCommandStates[SpecialCommand.DOUBLE_CLICK] = true;
                    m_doubleClicked = true;
                }
            }


            // Call all mouse event subscribers.
            if (UICamera.currentTouchID == -1 && MouseClickedEvent != null)
            {
                MouseClickedEvent(1, true);
            }
            if (UICamera.currentTouchID == -2 && MouseClickedEvent != null)
            {
                MouseClickedEvent(2, true);
            }
            if (UICamera.currentTouchID == -3 && MouseClickedEvent != null)
            {
                MouseClickedEvent(3, true);
            }
        }

        // Report mouse scroll wheel events.
        void OnScroll(float delta)
        {
            // Written without the lock, and added to until the next reset, so several scroll
            // events in one frame sum up.
            m_specialAxisStates[SpecialAxis.MOUSE_WHEEL] += delta;
        }

        // Report mouse drag events.
        void OnDrag(Vector2 delta)
        {
            // NOTE: We can calculate the delta here since we initialize mouse drag threshold to zero!
            // If the threshold was something else we would have the situation where we start to drag
            // something, but the delta is reported zero on that frame.
            if (UICamera.currentTouchID == -2)
            {
                // Only the right button drag moves the axes. The 0.7 scale turns a 10 pixel drag
                // into 7 units.
                m_specialAxisStates[SpecialAxis.MOUSE_RIGHT_DRAG_HORIZONTAL] += delta.x * 0.7f;
                m_specialAxisStates[SpecialAxis.MOUSE_RIGHT_DRAG_VERTICAL] += delta.y * 0.7f;
            }

            // Any drag, even a left button drag, stops the next release from counting as a click.
            m_mouseHasBeenDragged = true;
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Sets up NGUI mouse event handling and the logger.
        /// </summary>
        public void InitInputManager()
        {
            // Make the input event system treat right mouse button drag events as mouse drag events.
            UICamera.fallThrough = base.gameObject;
            // With both thresholds at zero, the first drag frame already reports a nonzero delta.
            UICamera component = UICamera.mainCamera.GetComponent<UICamera>();
            if (component != null)
            {
                component.mouseDragThreshold = 0;
                component.touchDragThreshold = 0;
            }

            // Static and created only once, so calling this again does not replace the logger.
            if (m_logger == null)
            {
                m_logger = new Log("input_manager");
            }
        }

        /// <summary>
        /// Updates axis states and allows special states to be reset again.
        /// </summary>
        public void InputManagerUpdate()
        {
            // Axis states must be refreshed before the reset permission returns, so that edges are
            // computed for the frame that is starting.
            updateAxisStates();
            m_canResetSpecialStates = true;
        }

        private static void updateAxisStates()
        {
            // Keep track of old axis states so that we can check for new button presses.
            foreach (KeyValuePair<InputCommand, bool> state in m_axisStates)
            {
                // Copies the current states into the previous ones before overwriting them.
                // Swapping the order would erase every edge.
                m_oldAxisStates[state.Key] = state.Value;
            }
            // Update axis states.
            foreach (KeyValuePair<InputCommand, string> axis in m_axisCommands)
            {
                // Any nonzero axis value counts as pressed, so a small analog deflection
                // registers.
                m_axisStates[axis.Key] = (Input.GetAxis(axis.Value) != 0);
            }
        }

        #endregion Initialization

        #region Queries

        /// <summary>
        /// Return true if the requested actual command is being done.
        /// </summary>
        /// <param name="command">Input command that is to be queried.</param>
        /// <returns>True if the command is being pressed. Always false if input manager is disabled.</returns>
        public static bool GetCommand(InputCommand command)
        {
            // When disabled, every command reads as not pressed, for example while the player is
            // remapping keys.
            if (!m_inputManagerEnabled)
            {
                return false;
            }

            bool commandPressed = false;
            if (m_keyCommands.ContainsKey(command))
            {
                commandPressed = Input.GetKey(m_keyCommands[command]);
            }
            else if (m_axisCommands.ContainsKey(command))
            {
                commandPressed = (Input.GetAxis(m_axisCommands[command]) != 0);
            }
            else if (m_specialCommands.ContainsKey(command))
            {
                // Lets not report false positives...
                lock (m_specialCommandAccess)
                {
                    // Special commands stay true until they are reset, so a single click reads as
                    // held for every query before that reset.
                    commandPressed = m_specialCommandStates[m_specialCommands[command]];
                }
            }
            else if (m_specialAxes.ContainsKey(command))
            {
                commandPressed = m_specialAxisStates[m_specialAxes[command]] != 0;
            }
            return commandPressed;
        }

        /// <summary>
        /// Returns analog input value for keyboard, axis or special axis. Command that doesn't correspond to any of those
        /// types will always return 0.
        /// </summary>
        /// <param name="command">Command to query.</param>
        public static float GetAnalogCommandValue(InputCommand command)
        {
            // The checks here run axes first, unlike GetCommand. This only matters if a command
            // were present in more than one map.
            float input = 0f;
            if (m_axisCommands.ContainsKey(command))
            {
                input = Input.GetAxis(m_axisCommands[command]);
            }
            else if (m_specialAxes.ContainsKey(command))
            {
                input = m_specialAxisStates[m_specialAxes[command]];
            }
            else if (m_keyCommands.ContainsKey(command))
            {
                // Digital sources map to 0 or 1. This method ignores the enabled flag, unlike the
                // boolean queries.
                input = Input.GetKey(m_keyCommands[command]) ? 1 : 0;
            }
            else if (m_specialCommands.ContainsKey(command))
            {
                // Lets not report false positives...
                lock (m_specialCommandAccess)
                {
                    input = m_specialCommandStates[m_specialCommands[command]] ? 1 : 0;
                }
            }
            return input;
        }

        /// <summary>
        /// Return true if the requested actual command was pressed.
        /// </summary>
        /// <param name="command">Input command that is to be queried.</param>
        /// <returns>True if the command has been pressed in this frame. Always false if input manager is disabled.</returns>
        public static bool CommandPressed(InputCommand command)
        {
            if (!m_inputManagerEnabled)
            {
                return false;
            }

            bool commandPressed = false;
            if (m_keyCommands.ContainsKey(command))
            {
                commandPressed = Input.GetKeyDown(m_keyCommands[command]);
            }
            else if (m_axisCommands.ContainsKey(command))
            {
                // A rising edge: pressed in the latest update but not in the one before. Both
                // dictionaries need the key, or the read throws.
                commandPressed = m_axisStates[command] && !m_oldAxisStates[command];
            }
            else if (m_specialCommands.ContainsKey(command))
            {
                // Lets not report false positives...
                lock (m_specialCommandAccess)
                {
                    commandPressed = m_specialCommandStates[m_specialCommands[command]];
                }
            }
            else if (m_specialAxes.ContainsKey(command))
            {
                // Special axes report pressed for as long as their accumulated value is nonzero,
                // not only on the first frame.
                commandPressed = m_specialAxisStates[m_specialAxes[command]] != 0;
            }
            return commandPressed;
        }

        /// <summary>
        /// Return true if the requested actual command was released. Same caveat about false positives
        /// as with the command getter apply here aswell.
        /// </summary>
        /// <param name="command">Input command that is to be queried.</param>
        /// <returns>True if the command has been released in this frame. Always false if input manager is disabled.</returns>
        public static bool CommandReleased(InputCommand command)
        {
            // pressedState is always true, so the comparison amounts to "was pressed in the
            // previous update".
            bool pressedState = true;
            if (!m_inputManagerEnabled)
            {
                return false;
            }

            bool commandPressed = false;
            if (m_keyCommands.ContainsKey(command))
            {
                commandPressed = Input.GetKeyUp(m_keyCommands[command]);
            }
            else if (m_axisCommands.ContainsKey(command))
            {
                commandPressed = !m_axisStates[command] && m_oldAxisStates[command] == pressedState;
            }
            // Special commands and special axes never report a release and always return false
            // here.
            return commandPressed;
        }

        /// <summary>
        /// Return the keycode if the command is associated with a keycode. Used in K2 gestures.
        /// </summary>
        /// <param name="command">Input command to check.</param>
        public static UnityEngine.KeyCode GetKeyCode(InputCommand command)
        {
            // Returns None for commands that are bound to an axis, a special command or a special
            // axis.
            UnityEngine.KeyCode code = UnityEngine.KeyCode.None;
            if (m_keyCommands.ContainsKey(command))
            {
                code = m_keyCommands[command];
            }
            return code;
        }

        #endregion Queries

        #region Setup

        /// <summary>
        /// Reads user input configuration to determine which keys are tied to the commands of the game.
        /// </summary>
        /// <param name="filepath">Filepath to the input configuration file.</param>
        public static void ReadInputConfigurationFromFile(string filepath)
        {
            // Clear last configuration data.
            m_keyCommands.Clear();
            // All four binding maps are cleared, so no binding from an earlier load stays.
            m_axisCommands.Clear();
            m_specialCommands.Clear();
            m_specialAxes.Clear();

            // Only the first data column is read, looked up by each command's file ID.
            DataTable table = FileReader.GetFirstDataColumnOfTable(filepath);
            
            // Init each command with a key command or axis command.
            // NOTE: Skips NONE.
            foreach (InputCommand command in System.Enum.GetValues(typeof(InputCommand)))
            {
                // Skip the NONE case.
                if (command == InputCommand.NONE)
                {
                    // NONE has no file ID, so asking for one would log an error.
                    continue;
                }

                // Get corresponding input string for the command type.
                string inputString = table.GetStringValue(command.GetFileID());
                // Commands that are missing or empty in the file stay unbound.
                if (!string.IsNullOrEmpty(inputString))
                {
                    // Try to parse it as an input key first.
                    KeyCode inputKey = KeyCode.None;
                    try
                    {
                        // IsDefined is case sensitive while Parse ignores case, so "space" is
                        // rejected here and matched against axes instead.
                        if (System.Enum.IsDefined(typeof(KeyCode), inputString))
                        {
                            inputKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), inputString, true);
                        }
                    }
                    catch (System.ArgumentException e)
                    {
                        m_logger.BufferWarning("When reading an input config file " +  filepath + ", trying to convert a string from the file into a KeyCode failed. " +
                            "String might be a white space or contain a typo. Either way, it couldn't be converted into a key code. String in question is " 
                            + inputString + ".", e);
                    }
                    catch (System.OverflowException e)
                    {
                        m_logger.BufferWarning("Value of string " + inputString + " is outside the range of the UnityEngine.KeyCode enum.", e);
                    }
                    // A name that maps to KeyCode.None falls through to the axis and special
                    // checks.
                    if (inputKey != KeyCode.None)
                    {
                        m_keyCommands[command] = inputKey;
                    }
                    // Not an existing key code, check the axes.
                    else
                    {
                        bool match = false;
                        foreach (InputAxis axis in System.Enum.GetValues(typeof(InputAxis)))
                        {
                            if (axis.GetFileID().Equals(inputString, System.StringComparison.OrdinalIgnoreCase))
                            {
                                // The raw string from the file is stored as the Unity axis name,
                                // so its casing must match the Unity Input settings.
                                m_axisCommands[command] = inputString; // Input is a string, right?
                                match = true;
                                break;
                            }
                        }
                        // Not an axis, check special commands.
                        if (!match)
                        {
                            foreach (SpecialCommand specialCommand in System.Enum.GetValues(typeof(SpecialCommand)))
                            {
                                if (specialCommand.GetFileID().Equals(inputString, System.StringComparison.OrdinalIgnoreCase))
                                {
                                    m_specialCommands[command] = specialCommand;
                                    match = true;
                                    break;
                                }
                            }
                        }
                        // Check special axes.
                        if (!match)
                        {
                            foreach (SpecialAxis specialAxis in System.Enum.GetValues(typeof(SpecialAxis)))
                            {
                                if (specialAxis.GetFileID().Equals(inputString, System.StringComparison.OrdinalIgnoreCase))
                                {
                                    m_specialAxes[command] = specialAxis;
                                    match = true;
                                    break;
                                }
                            }
                        }
                        if (!match)
                        {
                            // Unmatched entries are skipped with a warning, and the rest of the
                            // file still loads.
                            m_logger.BufferWarning("Input config file included an entry that wasn't found among all the supported keys and axes.");
                        }
                    }
                }
            }

            UICamera component = UICamera.mainCamera.GetComponent<UICamera>();
            if (component != null)
            {
                // This overwrites the zero threshold set in InitInputManager. A nonzero value
                // means the first drag frame reports no delta.
                component.mouseDragThreshold = table.GetFloatValue("mouse_drag_sensitivity");
                component.touchDragThreshold = component.mouseDragThreshold;
            }

            // Reset axis states in case they are affected by different command mapping.
            m_axisStates.Clear();
            m_oldAxisStates.Clear();
            // Both dictionaries are rebuilt from the new axis map, so every axis key exists before
            // CommandPressed reads it.
            updateAxisStates();
            updateAxisStates();
        }

        /// <summary>
        /// Allows the player to change input configuration without reading it from a file.
        /// </summary>
        /// <param name="keyCommands">Command to key code dictionary.</param>
        /// <param name="axisCommands">Command to input axis dictionary.</param>
        public static void SetCommandValues(Dictionary<InputCommand, KeyCode> keyCommands, Dictionary<InputCommand, string> axisCommands, 
            Dictionary<InputCommand, SpecialCommand> specialCommands, Dictionary<InputCommand, SpecialAxis> specialAxes)
        {
            // The caller's dictionaries are stored by reference, so changing them later changes
            // the active bindings.
            m_keyCommands = keyCommands;
            m_axisCommands = axisCommands;
            m_specialCommands = specialCommands;
            m_specialAxes = specialAxes;

            // Reset axis states in case they are affected by different command mapping.
            m_axisStates.Clear();
            m_oldAxisStates.Clear();
            updateAxisStates();
            updateAxisStates();
        }

        /// <summary>
        /// General input management functions are disabled if we are mapping new keys, because we could end up doing
        /// something bad to the game state, or it could be rather confusing.
        /// </summary>
        public static void SetInputManagerStatus(bool _enabled)
        {
            // Only GetCommand, CommandPressed and CommandReleased check this flag.
            m_inputManagerEnabled = _enabled;
        }

        #endregion Setup
    }
}
