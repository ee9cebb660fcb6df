/*
 * Maps twelve game actions to one keyboard key each plus one gamepad binding, and answers held,
 * pressed and released queries for them by action index. GControlType picks the gamepad binding
 * for each action: 0 uses the button in GBControls, 1 the positive side and 2 the negative side of
 * the axis named in GAControls. LateUpdate stores the seven axes' raw values after the frame's
 * Update calls, so the pressed and released checks compare this frame with the previous one. Start
 * installs defaults and then overwrites them with whatever PlayerPrefs holds; SaveControls writes
 * all four arrays back.
 */
using UnityEngine;

public class SFControls : MonoBehaviour {
    [HideInInspector]
    public KeyCode[] KControls = new KeyCode[12];
    [HideInInspector]
    public KeyCode[] GBControls = new KeyCode[12];
    /// <summary>
    /// Axis name per action, read only when that action's GControlType is 1 or 2.
    /// </summary>
    public string[] GAControls = new string[12];
    public int[] GControlType = new int[12];
    /// <summary>
    /// Raw value of each axis from the previous LateUpdate, in the same order as AxisNames.
    /// </summary>
    private float[] LastFrameAxis = new float[7];
    /// <summary>
    /// Axis names from Unity's input settings. The position in this array is the LastFrameAxis
    /// slot, and any name in GAControls must appear here for the pressed and released checks.
    /// </summary>
    private string[] AxisNames = new string[] { "Axis1", "Axis2", "Axis3", "Axis4", "Axis5", "Axis6", "Axis7" };

    void Start() {
        // Defaults go in first so that any action with no saved key keeps a default binding after
        // LoadControls.
        DefaultControls();
        LoadControls();
    }

    /// <summary>
    /// Runs after the frame's Update calls, so they compare against the previous frame's values
    /// before these are overwritten.
    /// </summary>
    void LateUpdate() {
        //Remember the state of axis for this frame
        LastFrameAxis[0] = Input.GetAxisRaw(AxisNames[0]);
        LastFrameAxis[1] = Input.GetAxisRaw(AxisNames[1]);
        LastFrameAxis[2] = Input.GetAxisRaw(AxisNames[2]);
        LastFrameAxis[3] = Input.GetAxisRaw(AxisNames[3]);
        LastFrameAxis[4] = Input.GetAxisRaw(AxisNames[4]);
        LastFrameAxis[5] = Input.GetAxisRaw(AxisNames[5]);
        LastFrameAxis[6] = Input.GetAxisRaw(AxisNames[6]);
    }
    /// <summary>
    /// Linear search that returns the position of axisName in AxisNames, or -1 if it is absent;
    /// e.g. "Axis5" gives 4. Callers index LastFrameAxis with the result, so an unknown name there
    /// raises IndexOutOfRangeException.
    /// </summary>
    public int FindAxisId(string axisName) {
        int id = 0;
        foreach (string s in AxisNames)
        {
            if (AxisNames[id] == axisName)
            {
                return id;
            }
            id++;
        }
        return -1;
    }
    /// <summary>
    /// True while the action is held: its key is down, or for type 0 its gamepad button is down, or
    /// for types 1 and 2 its axis is past 0.2 in the bound direction. A type outside 0 to 2 checks
    /// only the keyboard.
    /// </summary>
    public bool CheckButton(int button) {
        
        //Check keyboard first
        if (Input.GetKey(KControls[button])) {
            return true;
        }

        //Then unchanging gamepad buttons
        if (GControlType[button] == 0 && Input.GetKey(GBControls[button])) {
            return true;
        }

        //Then optional axis button
        if (GControlType[button] == 1 && Input.GetAxisRaw(GAControls[button]) > 0.2f) {
            return true;
        }
        if (GControlType[button] == 2 && Input.GetAxisRaw(GAControls[button]) < -0.2f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gamepad-only analog reading: returns Input.GetAxis for the bound axis when the raw value is
    /// past 0.1 in the bound direction, otherwise 0. The keyboard is ignored and type 0 actions
    /// always give 0. The sign is kept, so a type 2 action returns a negative value.
    /// </summary>
    public float CheckAxis(int axis) {
        if (GControlType[axis] == 0) {
            return 0;
        }
        if (GControlType[axis] == 1 && Input.GetAxisRaw(GAControls[axis]) > 0.1f) {
                return Input.GetAxis(GAControls[axis]);
        }
        if (GControlType[axis] == 2 && Input.GetAxisRaw(GAControls[axis]) < -0.1f) {
            return Input.GetAxis(GAControls[axis]);
        }
       
        return 0;
    }
    /// <summary>
    /// True only on the frame the action starts. Keys and buttons use GetKeyDown. Axes count when
    /// last frame's stored value was on the near side of 0.2 and this frame's raw value is past it.
    /// E.g. Axis2 moving from -0.1 to -0.6 starts jump (type 2); a second frame at -0.6 does not.
    /// </summary>
    public bool CheckButtonDown(int button) {
        //Check keyboard first
        if (Input.GetKeyDown(KControls[button])) {
            return true;
        }

        //Then unchanging gamepad buttons
        if (GControlType[button] == 0 && Input.GetKeyDown(GBControls[button])) {
            return true;
        }

        //Then optional axis button
        if (GControlType[button] == 1 && LastFrameAxis[FindAxisId(GAControls[button])] <= 0.2f && Input.GetAxisRaw(GAControls[button]) > 0.2f) {
            return true;
        }
        if (GControlType[button] == 2 && LastFrameAxis[FindAxisId(GAControls[button])] >= -0.2f && Input.GetAxisRaw(GAControls[button]) < -0.2f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only on the frame the action ends. For axes, release counts only when the raw value is
    /// exactly 0 this frame after being on the bound side last frame; e.g. 0.5 then 0 fires for
    /// type 1, but 0.5 then 0.1 does not.
    /// </summary>
    public bool CheckButtonUp(int button) {
        //Check keyboard first
        if (Input.GetKeyUp(KControls[button])) {
            return true;
        }

        //Then unchanging gamepad buttons
        if (GControlType[button] == 0 && Input.GetKeyUp(GBControls[button])) {
            return true;
        }

        //Then optional axis button
        if (GControlType[button] == 1 && LastFrameAxis[FindAxisId(GAControls[button])] > 0 && Input.GetAxisRaw(GAControls[button]) == 0) {
            return true;
        }
        if (GControlType[button] == 2 && LastFrameAxis[FindAxisId(GAControls[button])] < 0 && Input.GetAxisRaw(GAControls[button]) == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans every KeyCode value in enum order and returns the first one pressed this frame. With
    /// no key pressed it returns the default KeyCode, which is KeyCode.None (0).
    /// </summary>
    public KeyCode CheckAnyButtonDown() {
        if (Input.anyKeyDown) {
            foreach (KeyCode keyPress in System.Enum.GetValues(typeof(KeyCode))) {
                if (Input.GetKeyDown(keyPress)) {
                    return keyPress;
                }
            }
        }
        return new KeyCode();
    }

    /// <summary>
    /// Returns the first axis, in AxisNames order, whose raw value crossed 0.1 this frame, prefixed
    /// with "+" or "-" for its direction, e.g. "-Axis2". Returns an empty string when none crossed.
    /// The sign follows the same direction rule as GControlType 1 (positive) and 2 (negative).
    /// </summary>
    public string CheckAnyAxisDown() {
        for (int i = 0; i < AxisNames.Length; i++) {
            if (LastFrameAxis[i] <= 0.1f && Input.GetAxisRaw(AxisNames[i]) > 0.1f) {
                return "+" + AxisNames[i];
            }
            if (LastFrameAxis[i] >= -0.1f && Input.GetAxisRaw(AxisNames[i]) < -0.1f) {
                return "-" + AxisNames[i];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Replaces all four arrays with fresh twelve-slot arrays, so any slot not set below stays
    /// KeyCode.None in GBControls or null in GAControls. Each action gets one keyboard key and
    /// exactly one gamepad binding.
    /// </summary>
    public void DefaultControls() {
        KControls = new KeyCode[12];
	    GBControls = new KeyCode[12];
        GAControls = new string[12];
        GControlType = new int[12];
        // 0 - left
        KControls[0] = KeyCode.A;
        // Left and right share Axis1, split by sign: type 2 reads the negative side and type 1 the
        // positive side.
        GControlType[0] = 2;
        GAControls[0] = "Axis1";
        
        // 1 - right
        KControls[1] = KeyCode.D;
        GControlType[1] = 1;
        GAControls[1] = "Axis1";

        // 2 - attack1
        KControls[2] = KeyCode.Space;
        GControlType[2] = 0;
        GBControls[2] = KeyCode.JoystickButton0;

        // 3 - down
        KControls[3] = KeyCode.S;
        // Down and jump (index 9) share Axis2 in the same way: down uses the positive side and
        // jump the negative side.
        GControlType[3] = 1;
        GAControls[3] = "Axis2";

        // 4 - block
        KControls[4] = KeyCode.RightControl;
        GControlType[4] = 0;
        GBControls[4] = KeyCode.JoystickButton2;

        // 5 - up
        KControls[5] = KeyCode.UpArrow;
        // Up and attack2 share Axis5, and dodge and heal share Axis4, each pair split by sign.
        GControlType[5] = 2;
        GAControls[5] = "Axis5";

        // 6 - attack2
        KControls[6] = KeyCode.DownArrow;
        GControlType[6] = 1;
        GAControls[6] = "Axis5";

        // 7 - dodge
        KControls[7] = KeyCode.LeftArrow;
        GControlType[7] = 2;
        GAControls[7] = "Axis4";

        // 8 - heal
        KControls[8] = KeyCode.RightArrow;
        GControlType[8] = 1;
        GAControls[8] = "Axis4";

        // 9 - jump
        KControls[9] = KeyCode.W;
        GControlType[9] = 2;
        GAControls[9] = "Axis2";

        // 10 - pause
        KControls[10] = KeyCode.Escape;
        GControlType[10] = 0;
        GBControls[10] = KeyCode.JoystickButton6;

        // 11 - cutscene skip
        KControls[11] = KeyCode.Return;
        GControlType[11] = 0;
        GBControls[11] = KeyCode.JoystickButton7;
    }

    /// <summary>
    /// Writes each slot under its array name followed by the index, e.g. "GAControls5". KeyCodes
    /// are stored as ints and axis names as strings. LoadControls reads the same keys, so the two
    /// lists must stay in step.
    /// </summary>
    public void SaveControls() {
        PlayerPrefs.SetInt("KControls0", (int)KControls[0]);
        PlayerPrefs.SetInt("KControls1", (int)KControls[1]);
        PlayerPrefs.SetInt("KControls2", (int)KControls[2]);
        PlayerPrefs.SetInt("KControls3", (int)KControls[3]);
        PlayerPrefs.SetInt("KControls4", (int)KControls[4]);
        PlayerPrefs.SetInt("KControls5", (int)KControls[5]);
        PlayerPrefs.SetInt("KControls6", (int)KControls[6]);
        PlayerPrefs.SetInt("KControls7", (int)KControls[7]);
        PlayerPrefs.SetInt("KControls8", (int)KControls[8]);
        PlayerPrefs.SetInt("KControls9", (int)KControls[9]);
        PlayerPrefs.SetInt("KControls10", (int)KControls[10]);
        PlayerPrefs.SetInt("KControls11", (int)KControls[11]);

        PlayerPrefs.SetInt("GBControls0", (int)GBControls[0]);
        PlayerPrefs.SetInt("GBControls1", (int)GBControls[1]);
        PlayerPrefs.SetInt("GBControls2", (int)GBControls[2]);
        PlayerPrefs.SetInt("GBControls3", (int)GBControls[3]);
        PlayerPrefs.SetInt("GBControls4", (int)GBControls[4]);
        PlayerPrefs.SetInt("GBControls5", (int)GBControls[5]);
        PlayerPrefs.SetInt("GBControls6", (int)GBControls[6]);
        PlayerPrefs.SetInt("GBControls7", (int)GBControls[7]);
        PlayerPrefs.SetInt("GBControls8", (int)GBControls[8]);
        PlayerPrefs.SetInt("GBControls9", (int)GBControls[9]);
        PlayerPrefs.SetInt("GBControls10", (int)GBControls[10]);
        PlayerPrefs.SetInt("GBControls11", (int)GBControls[11]);
        
        PlayerPrefs.SetString("GAControls0", GAControls[0]);
        PlayerPrefs.SetString("GAControls1", GAControls[1]);
        PlayerPrefs.SetString("GAControls2", GAControls[2]);
        PlayerPrefs.SetString("GAControls3", GAControls[3]);
        PlayerPrefs.SetString("GAControls4", GAControls[4]);
        PlayerPrefs.SetString("GAControls5", GAControls[5]);
        PlayerPrefs.SetString("GAControls6", GAControls[6]);
        PlayerPrefs.SetString("GAControls7", GAControls[7]);
        PlayerPrefs.SetString("GAControls8", GAControls[8]);
        PlayerPrefs.SetString("GAControls9", GAControls[9]);
        PlayerPrefs.SetString("GAControls10", GAControls[10]);
        PlayerPrefs.SetString("GAControls11", GAControls[11]);

        PlayerPrefs.SetInt("GControlType0", GControlType[0]);
        PlayerPrefs.SetInt("GControlType1", GControlType[1]);
        PlayerPrefs.SetInt("GControlType2", GControlType[2]);
        PlayerPrefs.SetInt("GControlType3", GControlType[3]);
        PlayerPrefs.SetInt("GControlType4", GControlType[4]);
        PlayerPrefs.SetInt("GControlType5", GControlType[5]);
        PlayerPrefs.SetInt("GControlType6", GControlType[6]);
        PlayerPrefs.SetInt("GControlType7", GControlType[7]);
        PlayerPrefs.SetInt("GControlType8", GControlType[8]);
        PlayerPrefs.SetInt("GControlType9", GControlType[9]);
        PlayerPrefs.SetInt("GControlType10", GControlType[10]);
        PlayerPrefs.SetInt("GControlType11", GControlType[11]);

        // Writes the preferences to disk now rather than leaving it until the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Overwrites only slots whose key exists, so values from DefaultControls stay for any missing
    /// key. Stored ints are cast back to KeyCode and GControlType directly.
    /// </summary>
    public void LoadControls() {
        if (PlayerPrefs.HasKey("KControls0")) { KControls[0] = (KeyCode)PlayerPrefs.GetInt("KControls0"); }
        if (PlayerPrefs.HasKey("KControls1")) { KControls[1] = (KeyCode)PlayerPrefs.GetInt("KControls1"); }
        if (PlayerPrefs.HasKey("KControls2")) { KControls[2] = (KeyCode)PlayerPrefs.GetInt("KControls2"); }
        if (PlayerPrefs.HasKey("KControls3")) { KControls[3] = (KeyCode)PlayerPrefs.GetInt("KControls3"); }
        if (PlayerPrefs.HasKey("KControls4")) { KControls[4] = (KeyCode)PlayerPrefs.GetInt("KControls4"); }
        if (PlayerPrefs.HasKey("KControls5")) { KControls[5] = (KeyCode)PlayerPrefs.GetInt("KControls5"); }
        if (PlayerPrefs.HasKey("KControls6")) { KControls[6] = (KeyCode)PlayerPrefs.GetInt("KControls6"); }
        if (PlayerPrefs.HasKey("KControls7")) { KControls[7] = (KeyCode)PlayerPrefs.GetInt("KControls7"); }
        if (PlayerPrefs.HasKey("KControls8")) { KControls[8] = (KeyCode)PlayerPrefs.GetInt("KControls8"); }
        if (PlayerPrefs.HasKey("KControls9")) { KControls[9] = (KeyCode)PlayerPrefs.GetInt("KControls9"); }
        if (PlayerPrefs.HasKey("KControls10")){ KControls[10] = (KeyCode)PlayerPrefs.GetInt("KControls10"); }
        if (PlayerPrefs.HasKey("KControls11")){ KControls[11] = (KeyCode)PlayerPrefs.GetInt("KControls11"); }

        if (PlayerPrefs.HasKey("GBControls0")) { GBControls[0] = (KeyCode)PlayerPrefs.GetInt("GBControls0"); }
        if (PlayerPrefs.HasKey("GBControls1")) { GBControls[1] = (KeyCode)PlayerPrefs.GetInt("GBControls1"); }
        if (PlayerPrefs.HasKey("GBControls2")) { GBControls[2] = (KeyCode)PlayerPrefs.GetInt("GBControls2"); }
        if (PlayerPrefs.HasKey("GBControls3")) { GBControls[3] = (KeyCode)PlayerPrefs.GetInt("GBControls3"); }
        if (PlayerPrefs.HasKey("GBControls4")) { GBControls[4] = (KeyCode)PlayerPrefs.GetInt("GBControls4"); }
        if (PlayerPrefs.HasKey("GBControls5")) { GBControls[5] = (KeyCode)PlayerPrefs.GetInt("GBControls5"); }
        if (PlayerPrefs.HasKey("GBControls6")) { GBControls[6] = (KeyCode)PlayerPrefs.GetInt("GBControls6"); }
        if (PlayerPrefs.HasKey("GBControls7")) { GBControls[7] = (KeyCode)PlayerPrefs.GetInt("GBControls7"); }
        if (PlayerPrefs.HasKey("GBControls8")) { GBControls[8] = (KeyCode)PlayerPrefs.GetInt("GBControls8"); }
        if (PlayerPrefs.HasKey("GBControls9")) { GBControls[9] = (KeyCode)PlayerPrefs.GetInt("GBControls9"); }
        if (PlayerPrefs.HasKey("GBControls10")) { GBControls[10] = (KeyCode)PlayerPrefs.GetInt("GBControls10"); }
        if (PlayerPrefs.HasKey("GBControls11")) { GBControls[11] = (KeyCode)PlayerPrefs.GetInt("GBControls11"); }

        if (PlayerPrefs.HasKey("GAControls0")) { GAControls[0] = PlayerPrefs.GetString("GAControls0"); }
        if (PlayerPrefs.HasKey("GAControls1")) { GAControls[1] = PlayerPrefs.GetString("GAControls1"); }
        if (PlayerPrefs.HasKey("GAControls2")) { GAControls[2] = PlayerPrefs.GetString("GAControls2"); }
        if (PlayerPrefs.HasKey("GAControls3")) { GAControls[3] = PlayerPrefs.GetString("GAControls3"); }
        if (PlayerPrefs.HasKey("GAControls4")) { GAControls[4] = PlayerPrefs.GetString("GAControls4"); }
        if (PlayerPrefs.HasKey("GAControls5")) { GAControls[5] = PlayerPrefs.GetString("GAControls5"); }
        if (PlayerPrefs.HasKey("GAControls6")) { GAControls[6] = PlayerPrefs.GetString("GAControls6"); }
        if (PlayerPrefs.HasKey("GAControls7")) { GAControls[7] = PlayerPrefs.GetString("GAControls7"); }
        if (PlayerPrefs.HasKey("GAControls8")) { GAControls[8] = PlayerPrefs.GetString("GAControls8"); }
        if (PlayerPrefs.HasKey("GAControls9")) { GAControls[9] = PlayerPrefs.GetString("GAControls9"); }
        if (PlayerPrefs.HasKey("GAControls10")) { GAControls[10] = PlayerPrefs.GetString("GAControls10"); }
        if (PlayerPrefs.HasKey("GAControls11")) { GAControls[11] = PlayerPrefs.GetString("GAControls11"); }

        if (PlayerPrefs.HasKey("GControlType0")) { GControlType[0] = PlayerPrefs.GetInt("GControlType0"); }
        if (PlayerPrefs.HasKey("GControlType1")) { GControlType[1] = PlayerPrefs.GetInt("GControlType1"); }
        if (PlayerPrefs.HasKey("GControlType2")) { GControlType[2] = PlayerPrefs.GetInt("GControlType2"); }
        if (PlayerPrefs.HasKey("GControlType3")) { GControlType[3] = PlayerPrefs.GetInt("GControlType3"); }
        if (PlayerPrefs.HasKey("GControlType4")) { GControlType[4] = PlayerPrefs.GetInt("GControlType4"); }
        if (PlayerPrefs.HasKey("GControlType5")) { GControlType[5] = PlayerPrefs.GetInt("GControlType5"); }
        if (PlayerPrefs.HasKey("GControlType6")) { GControlType[6] = PlayerPrefs.GetInt("GControlType6"); }
        if (PlayerPrefs.HasKey("GControlType7")) { GControlType[7] = PlayerPrefs.GetInt("GControlType7"); }
        if (PlayerPrefs.HasKey("GControlType8")) { GControlType[8] = PlayerPrefs.GetInt("GControlType8"); }
        if (PlayerPrefs.HasKey("GControlType9")) { GControlType[9] = PlayerPrefs.GetInt("GControlType9"); }
        if (PlayerPrefs.HasKey("GControlType10")) { GControlType[10] = PlayerPrefs.GetInt("GControlType10"); }
        if (PlayerPrefs.HasKey("GControlType11")) { GControlType[11] = PlayerPrefs.GetInt("GControlType11"); }
    }
}
