namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Represents the different keys available in the menu bar of the NFC device.
    /// </summary>
    public enum Key
    {
        /// <summary>
        /// Codes above 0 follow character values for digits and letters, for example '0' = 48 and
        /// 'A' = 65.
        /// </summary>
        Undefined = 0,
        Back = 8,
        Clear = 12,
        Enter = 13,
        Ctrl = 17,
        Escape = 27,

        // Arrow key codes
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,

        // Number key codes
        Number0 = 48,   // '0' key
        Number1 = 49,   // '1' key
        Number2 = 50,   // '2' key
        Number3 = 51,   // '3' key
        Number4 = 52,   // '4' key
        Number5 = 53,   // '5' key
        Number6 = 54,   // '6' key
        Number7 = 55,   // '7' key
        Number8 = 56,   // '8' key
        Number9 = 57,   // '9' key


        // Letter key codes
        AKey = 65,      // 'A' key
        BKey = 66,      // 'B' key
        CKey = 67,      // 'C' key
        DKey = 68,      // 'D' key
        EKey = 69,      // 'E' key
        FKey = 70,      // 'F' key
        GKey = 71,      // 'G' key
        HKey = 72,      // 'H' key
        IKey = 73,      // 'I' key
        JKey = 74,      // 'J' key
        KKey = 75,      // 'K' key
        LKey = 76,      // 'L' key
        MKey = 77,      // 'M' key
        NKey = 78,      // 'N' key
        OKey = 79,      // 'O' key
        PKey = 80,      // 'P' key
        QKey = 81,      // 'Q' key
        RKey = 82,      // 'R' key
        SKey = 83,      // 'S' key
        TKey = 84,      // 'T' key
        UKey = 85,      // 'U' key
        VKey = 86,      // 'V' key
        WKey = 87,      // 'W' key
        XKey = 88,      // 'X' key
        YKey = 89,      // 'Y' key
        ZKey = 90,      // 'Z' key

        // Number key codes from the numpad
        NumberPad0 = 96,    // numpad '0' key
        /// <summary>
        /// Numpad codes are the digit code plus 48, for example NumberPad0 = 96 = Number0 (48) +
        /// 48.
        /// </summary>
        NumberPad1 = 97,    // numpad '1' key
        NumberPad2 = 98,    // numpad '2' key
        NumberPad3 = 99,    // numpad '3' key
        NumberPad4 = 100,   // numpad '4' key
        NumberPad5 = 101,   // numpad '5' key
        NumberPad6 = 102,   // numpad '6' key
        NumberPad7 = 103,   // numpad '7' key
        NumberPad8 = 104,   // numpad '8' key
        NumberPad9 = 105,   // numpad '9' key

        // Special key codes
        F1 = 150,                   // F1 function key
        F2 = 152,                   // F2 function key
        F3 = 153,                   // F3 function key
        F4 = 154,                   // F4 function key
        F5 = 155,                   // F5 function key
        F6 = 156,                   // F6 function key
        F7 = 157,                   // F7 function key
        F8 = 158,                   // F8 function key
        F9 = 159,                   // F9 function key
        F10 = 160,                  // F10 function key
        F11 = 161,                  // F11 function key
        F12 = 162,                  // F12 function key

        /// <summary>
        /// Values from 200 up are local codes, not character values.
        /// </summary>
        Space = 200,                // Space bar key
        NumpadAdd = 201,            // Numpad + (Add) Key            
        Period = 202,               // Period (.) Key
        Tab = 203,                  // Tab Key
        ShiftLeft = 204,            // Left Input key
        KEY_TRIGGER1_KEY = 205,     // Handheld's upper trigger key
        KEY_TRIGGER2_KEY = 206      // Handheld's lower trigger key
    }
}
