/*
 * Names eight on-screen joystick directions. Each diagonal is the sum of its two cardinal values,
 * e.g. northeast 10 = north 8 + east 2, and southwest 20 = south 16 + west 4.
 */
using System.Windows.Forms;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls
{
    enum OnScreenJoystickCompassPoints
    {
        north = 8,
        northeast = 10,
        east = 2,
        southeast = 18,
        south = 16,
        southwest = 20,
        west = 4,
        northwest = 12
    }
}
