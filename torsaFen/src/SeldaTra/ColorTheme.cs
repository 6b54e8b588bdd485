/*
 * Switches the application between three colour schemes by writing DarkUI's shared Colors
 * settings, this object's own four colours and the attitude display's sky and ground gradients,
 * then pushes those colours onto a tree of WinForms controls. Setting Theme records the scheme and
 * calls SwitchColors. ApplyTheme then themes the parent of a control collection and walks every
 * descendant through ApplyColorToControl, which reads the recorded scheme for its Day-only
 * choices. SwitchIcons swaps the map toolbar images and is not called from here, so callers invoke
 * it separately. Colours must be switched before ApplyTheme, because it copies whatever values are
 * current at that moment.
 */
using DarkUI.Config;
using torsaFen.Forms.CustomControls;
using torsaFen.Properties;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using torsaFen;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Instance state is the recorded scheme plus four colours that ApplyColorToControl copies onto
    /// controls. The DarkUI Colors values it writes are static, so they are shared by the whole
    /// process rather than by this instance.
    /// </summary>
    public class ColorTheme
    {
        /// <summary>
        /// Last scheme set through Theme. ApplyColorToControl reads it, and calling SwitchColors
        /// directly does not update it, so Day-only choices would then follow the older scheme.
        /// </summary>
        ColorScheme _theme;
        public Color BackColor { get; set; }
        public Color BackColorLight { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }

        public enum ColorScheme
        {
            Night,
            Day,
            Dracula
        }

        /// <summary>
        /// The setter always reapplies the colours, even when the value equals the current one. It
        /// neither swaps icons nor repaints any control.
        /// </summary>
        public ColorScheme Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                SwitchColors(value);
            }
        }

        /// <summary>
        /// Overwrites the DarkUI colours and the four instance colours for the given scheme. A
        /// value outside the enum falls to default, which leaves DarkUI's Colors untouched and so
        /// takes BackColor from whatever GreyBackground already holds. MainView._dockAHRS must
        /// exist before any named scheme runs, since each one writes to its PFD.
        /// </summary>
        public void SwitchColors(ColorScheme scheme)
        {
            switch (scheme)
            {
                // Day keeps most backgrounds at 250,250,250 with black text and light grey
                // borders, using 204,222,233 for highlight and selection accents.
                case ColorScheme.Day:
                    Colors.GreyBackground = Color.FromArgb(250, 250, 250);
                    Colors.HeaderBackground = Color.FromArgb(245, 245, 245);
                    Colors.BlueBackground = Color.FromArgb(250, 250, 250);
                    Colors.DarkBlueBackground = Color.FromArgb(250, 250, 250);
                    Colors.DarkBackground = Color.FromArgb(235, 235, 235);
                    Colors.MediumBackground = Color.FromArgb(250, 250, 250);
                    Colors.LightBackground = Color.FromArgb(250, 250, 250);
                    Colors.LighterBackground = Color.FromArgb(204, 222, 233);
                    Colors.LightestBackground = Color.Black;
                    Colors.LightBorder = Color.LightGray;
                    Colors.DarkBorder = Color.LightGray;
                    Colors.LightText = Color.Black;
                    Colors.DisabledText = Color.LightGray;
                    Colors.BlueHighlight = Color.FromArgb(204, 222, 233);
                    Colors.BlueSelection = Color.FromArgb(250, 250, 250);
                    Colors.GreyHighlight = Color.FromArgb(222, 222, 222);
                    Colors.GreySelection = Color.FromArgb(204, 222, 233);
                    Colors.DarkGreySelection = Color.FromArgb(250, 250, 250);
                    Colors.DarkBlueBorder = Color.FromArgb(221, 232, 240);
                    Colors.LightBlueBorder = Color.LightGray;
                    Colors.ActiveControl = Color.FromArgb(237, 242, 246);

                    // Instance colours are literal here, while Night and Dracula derive BackColor
                    // and BorderColor from the DarkUI values they have just assigned.
                    BackColor = Color.FromArgb(250, 250, 250);
                    BackColorLight = Color.White;
                    BorderColor = Color.Gray;
                    ForeColor = Color.FromArgb(50, 50, 50);
                    // Day and Night give the attitude display flat sky and ground (start equals
                    // end colour). Only Dracula uses grey gradients.
                    MainView._dockAHRS.PFD.SkyStartColor = Color.FromArgb(85, 142, 187);
                    MainView._dockAHRS.PFD.SkyEndColor = Color.FromArgb(85, 142, 187);
                    MainView._dockAHRS.PFD.GroundStartColor = Color.FromArgb(80, 55, 35);
                    MainView._dockAHRS.PFD.GroundEndColor = Color.FromArgb(80, 55, 35);
                    break;
                case ColorScheme.Dracula:
                    Colors.GreyBackground = Color.FromArgb(40, 42, 54);
                    Colors.HeaderBackground = Color.FromArgb(40, 42, 54);
                    Colors.BlueBackground = Color.FromArgb(68, 71, 90);
                    Colors.DarkBlueBackground = Color.FromArgb(52, 57, 66);
                    Colors.DarkBackground = Color.FromArgb(43, 43, 43);
                    Colors.MediumBackground = Color.FromArgb(49, 51, 53);
                    Colors.LightBackground = Color.FromArgb(69, 73, 74);
                    Colors.LighterBackground = Color.FromArgb(95, 101, 102);
                    Colors.LightestBackground = Color.FromArgb(178, 178, 178);
                    Colors.LightBorder = Color.FromArgb(68, 71, 90);
                    Colors.DarkBorder = Color.FromArgb(68, 71, 90);
                    Colors.DarkBlueBorder = Color.FromArgb(68, 71, 90);
                    Colors.LightBlueBorder = Color.FromArgb(68, 71, 90);
                    Colors.LightText = Color.FromArgb(248, 248, 242);
                    Colors.DisabledText = Color.FromArgb(153, 153, 153);
                    Colors.BlueHighlight = Color.FromArgb(68, 71, 90);
                    Colors.GreyHighlight = Color.FromArgb(68, 71, 90);
                    Colors.BlueSelection = Color.FromArgb(68, 71, 90);
                    Colors.GreySelection = Color.FromArgb(68, 71, 90);
                    Colors.DarkGreySelection = Color.FromArgb(68, 71, 90);
                    Colors.ActiveControl = Color.FromArgb(159, 178, 196);

                    // Read after the assignments above, so BackColor becomes 40,42,54 and
                    // BorderColor 68,71,90.
                    BackColor = Colors.GreyBackground;
                    BackColorLight = Color.Black;
                    ForeColor = Color.FromArgb(248, 248, 242);
                    BorderColor = Colors.DarkBorder;

                    // The sky fades from 100 to 186 grey and the ground from 46 down to 33.
                    MainView._dockAHRS.PFD.SkyStartColor = Color.FromArgb(100, 100, 100);
                    MainView._dockAHRS.PFD.SkyEndColor = Color.FromArgb(186, 186, 186);
                    MainView._dockAHRS.PFD.GroundStartColor = Color.FromArgb(46, 46, 46);
                    MainView._dockAHRS.PFD.GroundEndColor = Color.FromArgb(33, 33, 33);
                    break;
                case ColorScheme.Night:
                    Colors.GreyBackground = Color.FromArgb(60, 63, 65);
                    Colors.HeaderBackground = Color.FromArgb(57, 60, 62);
                    Colors.BlueBackground = Color.FromArgb(66, 77, 95);
                    Colors.DarkBlueBackground = Color.FromArgb(52, 57, 66);
                    Colors.DarkBackground = Color.FromArgb(43, 43, 43);
                    Colors.MediumBackground = Color.FromArgb(49, 51, 53);
                    Colors.LightBackground = Color.FromArgb(69, 73, 74);
                    Colors.LighterBackground = Color.FromArgb(95, 101, 102);
                    Colors.LightestBackground = Color.FromArgb(178, 178, 178);
                    Colors.LightBorder = Color.FromArgb(81, 81, 81);
                    Colors.DarkBorder = Color.FromArgb(51, 51, 51);
                    Colors.LightText = Color.FromArgb(220, 220, 220);
                    Colors.DisabledText = Color.FromArgb(153, 153, 153);
                    Colors.BlueHighlight = Color.FromArgb(92, 92, 92);
                    Colors.BlueSelection = Color.FromArgb(75, 110, 175);
                    Colors.GreyHighlight = Color.FromArgb(122, 128, 132);
                    Colors.GreySelection = Color.FromArgb(92, 92, 92);
                    Colors.DarkGreySelection = Color.FromArgb(82, 82, 82);
                    Colors.DarkBlueBorder = Color.FromArgb(51, 61, 78);
                    Colors.LightBlueBorder = Color.FromArgb(86, 97, 114);
                    Colors.ActiveControl = Color.FromArgb(159, 178, 196);

                    // BackColor follows the 60,63,65 grey set above, while BorderColor is a fixed
                    // system colour rather than a DarkUI value.
                    BackColor = Colors.GreyBackground;
                    BackColorLight = Color.Black;
                    ForeColor = Color.FromArgb(220, 220, 220);
                    BorderColor = Color.DimGray;

                    MainView._dockAHRS.PFD.SkyStartColor = Color.FromArgb(85, 142, 187);
                    MainView._dockAHRS.PFD.SkyEndColor = Color.FromArgb(85, 142, 187);
                    MainView._dockAHRS.PFD.GroundStartColor = Color.FromArgb(80, 55, 35);
                    MainView._dockAHRS.PFD.GroundEndColor = Color.FromArgb(80, 55, 35);
                    break;
                // Keeps the previous Colors values and uses pure white text.
                default:
                    BackColor = Colors.GreyBackground;
                    BackColorLight = Color.Black;
                    ForeColor = Color.FromArgb(255, 255, 255);
                    BorderColor = Color.DimGray;
                    break;
            }
        }

        /// <summary>
        /// Picks the _b resources for Day and the plain set for Night and Dracula, then passes the
        /// matching flag to the four ITB controls. A value outside the enum changes nothing.
        /// MainView._dockMap and its buttons must already exist.
        /// </summary>
        public void SwitchIcons(ColorScheme scheme)
        {
            switch (scheme)
            {
                case ColorScheme.Day:
                    MainView._dockMap.BTN_wp_Takeoff.BackgroundImage = Resources.takeoff_b;
                    MainView._dockMap.BTN_wp_Waypoint.BackgroundImage = Resources.waypoint_b;
                    MainView._dockMap.BTN_wp_Loiter.BackgroundImage = Resources.loiter_b;
                    MainView._dockMap.BTN_wp_Survey.BackgroundImage = Resources.survey_b;
                    MainView._dockMap.BTN_wp_Land.BackgroundImage = Resources.land_b;
                    MainView._dockMap.BTN_wp_Coridor.BackgroundImage = Resources.corridor_b;
                    MainView._dockMap.BTN_wp_POI.BackgroundImage = Resources.poi_b;
                    MainView._dockMap.BTN_wp_NoFlyRect.BackgroundImage = Resources.geoPoly_b;
                    MainView._dockMap.BTN_wp_NoFlyCircle.BackgroundImage = Resources.geoCircle_b;
                    MainView._dockMap.BTN_wp_RallyPoint.BackgroundImage = Resources.rally_b;
                    MainView._dockMap.BTN_ZoomIn.BackgroundImage = Resources.plus_b;
                    MainView._dockMap.BTN_ZoomOut.BackgroundImage = Resources.minus_b;
                    MainView._dockMap.ITB_ChangeAirspeed.SwitchIcons(true);
                    MainView._dockMap.ITB_ChangeAltitude.SwitchIcons(true);
                    MainView._dockMap.ITB_ChangeLoiterRadius.SwitchIcons(true);
                    MainView._dockMap.ITB_ChangeLoiterYaw.SwitchIcons(true);
                    break;
                case ColorScheme.Dracula:
                case ColorScheme.Night:
                    MainView._dockMap.BTN_wp_Takeoff.BackgroundImage = Resources.takeoff;
                    MainView._dockMap.BTN_wp_Waypoint.BackgroundImage = Resources.waypoint;
                    MainView._dockMap.BTN_wp_Loiter.BackgroundImage = Resources.loiter;
                    MainView._dockMap.BTN_wp_Survey.BackgroundImage = Resources.survey;
                    MainView._dockMap.BTN_wp_Land.BackgroundImage = Resources.land;
                    MainView._dockMap.BTN_wp_Coridor.BackgroundImage = Resources.corridor;
                    MainView._dockMap.BTN_wp_POI.BackgroundImage = Resources.poi;
                    MainView._dockMap.BTN_wp_NoFlyRect.BackgroundImage = Resources.geoPoly;
                    MainView._dockMap.BTN_wp_NoFlyCircle.BackgroundImage = Resources.geoCircle;
                    MainView._dockMap.BTN_wp_RallyPoint.BackgroundImage = Resources.rally;
                    MainView._dockMap.BTN_ZoomIn.BackgroundImage = Resources.plus;
                    MainView._dockMap.BTN_ZoomOut.BackgroundImage = Resources.minus;

                    MainView._dockMap.ITB_ChangeAirspeed.SwitchIcons(false);
                    MainView._dockMap.ITB_ChangeAltitude.SwitchIcons(false);
                    MainView._dockMap.ITB_ChangeLoiterRadius.SwitchIcons(false);
                    MainView._dockMap.ITB_ChangeLoiterYaw.SwitchIcons(false);
                    break;
            }
        }

        /// <summary>
        /// The parent is reached through the first item, so an empty collection leaves the parent
        /// unthemed. For a form's Controls holding two panels, the form is themed first, then each
        /// panel and all nested children.
        /// </summary>
        public void ApplyTheme(Control.ControlCollection controls)
        {
            if (controls.Count > 0)
            {
                Control _parent = controls[0].Parent;
                ApplyColorToControl(_parent);
            }
            setColorTheme(controls);
        }
        /// <summary>
        /// Gives one control the instance colours, then applies type-specific extras. It does not
        /// recurse; setColorTheme does. Name tests are substring matches, so any control whose name
        /// contains the text is affected.
        /// </summary>
        private void ApplyColorToControl(Control c)
        {
            // Controls whose name contains isArmed_Label keep their own background and only get
            // white text, in every scheme.
            if (!c.Name.Contains("isArmed_Label"))
            {
                c.ForeColor = ForeColor;
                c.BackColor = BackColor;

                // Mode status labels then replace the background just set with DarkUI's
                // BlueBackground. They gain a single-line border only in Day.
                if (c.Name.Contains("ModeStatus1") || c.Name.Contains("ModeStatus2"))
                {
                    if (c is Label)
                    {
                        (c as Label).BorderStyle = (_theme == ColorScheme.Day ? BorderStyle.FixedSingle : BorderStyle.None);
                        (c as Label).BackColor = Colors.BlueBackground;
                    }
                }
            }
            else
            {
                c.ForeColor = Color.White;
            }

            // Telemetry modules get DarkUI's BlueBackground only under Dracula. Because this block
            // runs only for Dracula, their border is always set to None here.
            if (_theme == ColorScheme.Dracula)
            {
                if (c is TelemetryModule)
                {
                    (c as TelemetryModule).BorderStyle = (_theme == ColorScheme.Day ? BorderStyle.FixedSingle : BorderStyle.None);
                    (c as TelemetryModule).BackColor = Colors.BlueBackground;
                }
            }

            // DataGridView paints its background and cell styles separately from BackColor and
            // ForeColor, so each is set explicitly, including the column headers.
            if (c is DataGridView)
            {
                (c as DataGridView).BackgroundColor = BackColor;
                (c as DataGridView).ForeColor = ForeColor;
                (c as DataGridView).DefaultCellStyle.BackColor = BackColor;
                (c as DataGridView).DefaultCellStyle.ForeColor = ForeColor;
                (c as DataGridView).ColumnHeadersDefaultCellStyle.BackColor = BackColor;
                (c as DataGridView).ColumnHeadersDefaultCellStyle.ForeColor = ForeColor;
            }
            // The minus and plus buttons take the same Day and non-Day icon pairs that SwitchIcons
            // gives the map zoom buttons.
            if (c is CustomTextBox)
            {
                (c as CustomTextBox).BTN_Decrease.BackgroundImage = (_theme == ColorScheme.Day ? Resources.minus_b : Resources.minus);
                (c as CustomTextBox).BTN_Increase.BackgroundImage = (_theme == ColorScheme.Day ? Resources.plus_b : Resources.plus);
            }
            // Item text colours live on each item, so they are set one by one after the list's own
            // ForeColor.
            if (c is DarkUI.Controls.DarkListView)
            {
                // Runs on the control's owning thread. When called from another thread it is
                // queued, so the items are recoloured after ApplyTheme has returned.
                c.BeginInvokeIfRequired(() =>
                {
                    (c as DarkUI.Controls.DarkListView).ForeColor = ForeColor;
                    // Any exception while walking the items is written to debug output and
                    // swallowed. On the owning thread this keeps one failing list from stopping
                    // the rest of the traversal.
                    try
                    {
                        foreach (var i in (c as DarkUI.Controls.DarkListView).Items)
                        {
                            if (i != null)
                                i.TextColor = ForeColor;
                        }
                    } catch { Debug.WriteLine("Can't repaint DarkListView: " + (c as DarkUI.Controls.DarkListView).Name); }
                });
            }
        }
        /// <summary>
        /// Depth-first and pre-order: each control is themed before its children, down to the
        /// deepest level. For Panel &gt; GroupBox &gt; Label, the order is Panel, GroupBox, Label.
        /// </summary>
        private void setColorTheme(Control.ControlCollection childNodes)
        {
            foreach (Control c in childNodes)
            {
                ApplyColorToControl(c);

                if (c.Controls.Count > 0) setColorTheme(c.Controls);
            }
        }
    }
}
