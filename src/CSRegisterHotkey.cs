/*
 * Declares bit-flag key modifiers that combine with OR: Control|Shift gives 6.
 */
using System.Windows.Forms;

namespace CSRegisterHotkey
{
    public enum KeyModifiers
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    }
}
