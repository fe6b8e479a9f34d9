namespace BELVADOR.Enum;

/// <summary>
/// Values equal the Windows virtual-key codes, so they must not be renumbered.
/// </summary>
public enum Key
{
    //Return 
    Enter = 13,
    //Escape
    Escape = 27,
    // F1     	
    F1 = 112,
    //F2
    F2 = 113,
    //F3
    F3 = 114,
    //F4
    F4 = 115,
    //F5
    F5 = 116,
    //F6
    F6 = 117,
    //F7
    F7 = 118,
    //F8
    F8 = 119,
    //F9
    F9 = 120,
    //F10
    F10 = 121,
    //F11
    F11 = 122,
    //F12
    F12 = 123,
    //F13
    F13 = 124,
    //F14
    F14 = 125,
    //F15
    F15 = 126,
    //F16
    F16 = 127,
    //F17
    F17 = 128,
    //F18
    F18 = 129,
    //F19
    F19 = 130,
    //F20
    F20 = 131,
    //F21
    F21 = 132,
    //F22
    F22 = 133,
    //F23
    F23 = 134,
    //F24
    F24 = 135,
    //Scroll
    Scroll = 145
}
