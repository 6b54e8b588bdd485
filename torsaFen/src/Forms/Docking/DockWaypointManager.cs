/*
 * Dockable tool window that lists the mission's waypoints, geofences or rally points from the
 * shared MainView.Mission store and shows an editor for the selected entry. The tab buttons set
 * currentLayout, which decides which store list the WaypointList mirrors, which build method fills
 * the lower panel, and which store calls receive edits, deletes and moves. User edits are written
 * to the store, and the store's CollectionChanged event then updates the rows one by one or
 * rebuilds them. Most hookups wait for HandleCreated, and closing the window unhooks the mission
 * events. While the vehicle is armed, a one-second timer shows a countdown on the loiter-time row
 * the vehicle is flying.
 */
using DarkUI.Docking;
using torsaFen.SeldaTra;
using torsaFen.Planning;
using torsaFen.MissionStorage;
using GMap.NET.WindowsForms;
using Localization;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.Docking
{
	/// <summary>
	/// One WaypointList whose rows are filled in store order from the list that currentLayout
	/// names; the handlers below use row index i directly as store index i in that list.
	/// </summary>
	public class DockWaypointManager : DarkToolWindow
	{
		#region easy to customize - our style of GUI with quick access button on the topmenu
		/// <summary>
		/// Localized text source for every label in this window; it is also passed by ref to each
		/// GenerateControls call that builds the editor controls.
		/// </summary>
		private LanguageProvider L = new LanguageProvider(typeof(DockWaypointManager));
		private DarkUI.Controls.DarkButton BTN_WaypointTab;
		private DarkUI.Controls.DarkButton BTN_RallyTab;

		/// <summary>
		/// Header above the editor; shows the selected row text or a group title and, when clicked,
		/// opens ChangeCommandMenu just below itself.
		/// </summary>
		private DarkUI.Controls.DarkLabel LBL_Command;
		/// <summary>
		/// Host for the per-command editor controls; after each build its height is reset to the
		/// sum of its children's heights.
		/// </summary>
		private Panel DynamicControls;
		private DarkUI.Controls.DarkLabel WaypointInfoLabel;

		/// <summary>
		/// Decides which store list is shown and edited; starts on the mission list and changes
		/// only through the tab buttons.
		/// </summary>
		ToolsMode currentLayout = ToolsMode.MISSION;
		#endregion

		private ToolStripMenuItem wpContextMoveUp;
		private ToolStripMenuItem wpContextMoveDown;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem wpContextDelete;
		private DarkUI.Controls.DarkLabel InfoLabelText;
		private ToolStripMenuItem wpContextRename;
		/// <summary>
		/// Menu of command display names built in InitChangeCommandMenu; choosing one changes the
		/// command of the item at SELECTED_INDEX.
		/// </summary>
		private DarkUI.Controls.DarkContextMenu ChangeCommandMenu;
		private DarkUI.Controls.DarkListView WaypointList;
		private Panel WaypointListContainer;
		private TableLayoutPanel TopMenuContainer;
		private SplitContainer MainContainer;
		private Panel WaypointParamsContainer;
		private Panel HeadContainer;
		private Panel ContentPanel;
		private DarkUI.Controls.DarkButton BTN_FenceTab;
		private DarkUI.Controls.DarkTextBox LonInput;
		private DarkUI.Controls.DarkTextBox LatInput;
		private DarkUI.Controls.DarkLabel label2;
		private Panel LonContainer;
		private Panel LatContainer;
		private DarkUI.Controls.DarkLabel label1;
		/// <summary>
		/// Right-click menu of the list; which entries are enabled depends on the layout, see
		/// onMouseDown.
		/// </summary>
		private DarkUI.Controls.DarkContextMenu WaypointListContextMenu;

		#region flags, connected to missionManager
		/// <summary>
		/// with common fligh software a stresful situation.. because after planning loiter time the actual loiter time gets waste by transition time from various reasons. for planning issues the gcs changes from planned loiter time to normal loiter.
		/// </summary>
		private bool LoiterTimeReached;
		/// <summary>
		/// Seconds left on the loiter countdown; set when a loiter-time item becomes current and
		/// lowered by one on each timer tick.
		/// </summary>
		private int LoiterTimePlannedSeconds;
		/// <summary>
		/// One-second timer created in InitTimer; it is enabled only while the vehicle reports
		/// armed, see OnArmingStateChanged.
		/// </summary>
		private Timer travelTimer = null;
		/// <summary>
		/// Store index of the mission item the vehicle was on at the previous tick; -1 means none
		/// yet, so the next tick treats the current item as newly reached.
		/// </summary>
		private int old_currentWp = -1;
		#endregion

		#region ElementSelector control - sharing space several waypoint manager dialogs
		/// <summary>
		/// Store index of the item whose editor is shown; -1 after a tab switch or before any
		/// selection. Command changes and position edits target this index.
		/// </summary>
		private int SELECTED_INDEX = -1;
		#endregion

		#region Coordinates in UTM mode
		/// <summary>
		/// Passed as the UTM flag to ApplyLatLonChanges when Enter is pressed in the coordinate
		/// boxes.
		/// </summary>
		bool USEUTM = false;
		#endregion

		/// <summary>
		/// if currently on a dock , do not change content!
		/// </summary>
		private bool IsOnDock { get => Parent == null ? false : true; }

		/// <summary>
		/// Initialize Waypoint manager dock window
		/// </summary>
		public DockWaypointManager()
		{
			// The controls must exist before HookEvents attaches handlers to them.
			InitializeComponent();
			HookEvents();
		}

		/// <summary>
		/// Wires the list's context menu entries; delete and rename work on the selection, move
		/// works on a single selected row.
		/// </summary>
		private void HookContextMenuEvents()
		{
			wpContextDelete.Click += new EventHandler((s, e) => deleteSelectedMissionElements());
			wpContextRename.Click += new EventHandler((s, e) => renameSelectedMissionElements());

			wpContextMoveUp.Click += new EventHandler((s, e) => WpContextMove(-1));
			wpContextMoveDown.Click += new EventHandler((s, e) => WpContextMove(+1));
		}

		/// <summary>
		/// Swaps the single selected item with its neighbour in the store; -1 moves up, +1 down.
		/// Example: row 3 with -1 swaps store items 3 and 2, while row 0 with -1 or the last row
		/// with +1 does nothing. No selection or several selected rows are ignored, and the list
		/// rows are not edited here.
		/// </summary>
		private void WpContextMove(int direction)
		{
			if (WaypointList.SelectedIndices == null) return;
			if (WaypointList.SelectedIndices.Count != 1) return;
			int tmp = WaypointList.SelectedIndices[0];
			int new_index = tmp + direction;
			if (new_index >= WaypointList.Items.Count) return;
			if (new_index < 0) return;
			MainView.Mission.SwapWaypoints(tmp, new_index);
		}

		/// <summary>
		/// Renames one geofence or rally item through a text dialog; in the mission layout nothing
		/// happens, which matches onMouseDown disabling Rename there. The store's selection is
		/// moved to the row first, so the Get and Set calls below use that index.
		/// </summary>
		private void renameSelectedMissionElements()
		{
			if (WaypointList.SelectedIndices == null) return;
			if (WaypointList.SelectedIndices.Count != 1) return;
			int storage_item_index = WaypointList.SelectedIndices[0];
			if (currentLayout == ToolsMode.FENCE)
			{
				MainView.Mission.SelectedGeofence = storage_item_index;
				GeoFence currentItem = MainView.Mission.GetFence(MainView.Mission.SelectedGeofence);
				string name = String.IsNullOrEmpty(currentItem.Name) ? L.GetResourceValue("Geofence") : currentItem.Name;
				// The float bounds and both false flags are passed to ValueInputDialog as they
				// stand; Result is read right after construction, with no separate show call here.
				var renameF = new Forms.Dialogs.ValueInputDialog(L.GetResourceValue("Rename geofence:"), name, float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
				if (renameF.Result == DialogResult.OK)
				{
					MainView.Mission.SetFenceName(MainView.Mission.SelectedGeofence, renameF.Value);
					// The row text is rebuilt in place in the appendMissionElement format:
					// PadLeft(3, '0') turns F into 00F, so the name North gives [00F] North.
					WaypointList.Items[storage_item_index].Text = "[" + "F".PadLeft(3, '0') + "] " + renameF.Value;
				}
			}
			// rallypoint
			else if (currentLayout == ToolsMode.RALLY)
			{
				MainView.Mission.SelectedRallyWaypoint = storage_item_index;
				RallyPoint currentItem = MainView.Mission.GetRally(MainView.Mission.SelectedRallyWaypoint);
				string name = String.IsNullOrEmpty(currentItem.Name) ? L.GetResourceValue("Rally") : currentItem.Name;
				var renameR = new Forms.Dialogs.ValueInputDialog(L.GetResourceValue("Rename rally:"), name, float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
				if (renameR.Result == DialogResult.OK)
				{
					MainView.Mission.SetRallyName(MainView.Mission.SelectedRallyWaypoint, renameR.Value);
					// Same rebuild for rally rows, e.g. the name Field gives [00R] Field.
					WaypointList.Items[storage_item_index].Text = "[" + "R".PadLeft(3, '0') + "] " + renameR.Value;
				}
			}
		}

		/// <summary>
		/// Both coordinate boxes share one key filter and one Enter handler.
		/// </summary>
		private void HookLatLonEvents()
		{
			LatInput.KeyPress += new KeyPressEventHandler(onLatLonInputKeyPress);
			LonInput.KeyPress += new KeyPressEventHandler(onLatLonInputKeyPress);
		}

		/// <summary>
		/// Limits typing to digits, control keys, one dot and one leading minus; setting Handled
		/// drops the key. Example: a minus typed with the caret at position 2 is dropped, and so is
		/// a dot typed into 12.5.
		/// </summary>
		private void onLatLonInputKeyPress(object sender, KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && !(e.KeyChar == '-'))
			{
				e.Handled = true;
			}

			// only allow one decimal point
			if ((e.KeyChar == '.') && ((sender as TextBox).Text.IndexOf('.') > -1))
			{
				e.Handled = true;
			}

			if ((e.KeyChar == '-') && ((sender as TextBox).Text.IndexOf('-') > -1))
			{
				e.Handled = true;
			}

			if ((e.KeyChar == '-') && ((sender as TextBox).SelectionStart != 0))
			{
				e.Handled = true;
			}

			// on enter press trigger position change
			if (e.KeyChar == 13)
			{
				// On Enter both boxes are parsed with the invariant culture, so the decimal mark
				// is always a dot. An empty box stays 0, and text that fails to parse cancels the
				// whole change.
				double lat = 0, lon = 0;
				if ((LatInput.Text.Length > 0) && !double.TryParse(LatInput.Text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lat)) return;
				if ((LonInput.Text.Length > 0) && !double.TryParse(LonInput.Text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lon)) return;
				// Zone 0 is passed; the new position goes to SELECTED_INDEX in the store list of
				// the current layout.
				ApplyLatLonChanges(lat, lon, USEUTM, 0);
			}
		}

		/// <summary>
		/// Builds a utmpos from x, y and the zone and converts it to a latitude/longitude/altitude
		/// point.
		/// </summary>
		private PointLatLngAlt convertFromUTM(double x, double y, int zone)
		{
			PointLatLngAlt utmloc = new utmpos(x, y, zone).ToLLA();
			return utmloc;
		}

		/// <summary>
		/// Writes a new position for SELECTED_INDEX. Altitude is NaN, so only latitude and
		/// longitude are given. The fence layout has no case here and leaves the store untouched.
		/// </summary>
		private void ApplyLatLonChanges(double latValue, double lonValue, bool isUTM = false, int zone = 00)
		{
			PointLatLngAlt newPos = PointLatLngAlt.Zero;
			if (isUTM)
			{
			}
			else
			{
				newPos = new PointLatLngAlt(latValue, lonValue, double.NaN);
			}

			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					// The two flags are passed to ModifyPosition as they stand; the list is not
					// edited here.
					MainView.Mission.ModifyPosition(SELECTED_INDEX, newPos, true, false);
					break;
				case ToolsMode.RALLY:
					MainView.Mission.ModifyRallyPosition(SELECTED_INDEX, newPos);
					break;
			}
		}

		#region easy to customize - splits ListView and feature/actions area
		/// <summary>
		/// Sets the lower pane to the given height by moving the splitter, because SplitterDistance
		/// measures the top pane. Example: with a 659-high container, height 300 gives
		/// SplitterDistance 359. Runs on the UI thread through BeginInvokeIfRequired.
		/// </summary>
		private void SetBottomPanelHeight(int height)
		{
			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				int new_value = MainContainer.Height - height;
				if (new_value < 0) new_value = 0; // important, becaue it can crash if the host window e.g has zero height (THIS CAUSED ALOT CRASHS)
				MainContainer.SplitterDistance = new_value;
			});
		}
		/// <summary>
		/// Same as the int overload but with a fraction of the container height, clamped to 0..1.
		/// Example: 0.5 of 659 is 329.5, which Math.Round rounds to the even 330, so the splitter
		/// moves to 329.
		/// </summary>
		private void SetBottomPanelHeight(float percent)
		{
			if (percent < 0f) percent = 0f;
			if (percent > 1f) percent = 1f;

			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				int bottom_value = (int)Math.Round(MainContainer.Height * percent);
				int new_value = MainContainer.Height - bottom_value;
				if (new_value < 0) new_value = 0; // important, becaue it can crash if the host window e.g has zero height (THIS CAUSED ALOT CRASHS)
				MainContainer.SplitterDistance = new_value;
			});
		}

		/// <summary>
		/// Shows or hides both coordinate rows together; reads true only when both are visible.
		/// </summary>
		private bool LatLonPanelVisible
		{
			get
			{
				return LatContainer.Visible && LonContainer.Visible;
			}
			set
			{
				LatContainer.Visible = value;
				LonContainer.Visible = value;
			}
		}

		/// <summary>
		/// Adds the heights of the editor, info label, header and, when shown, both coordinate
		/// rows, and enlarges the lower pane only when that sum exceeds its current height, so it
		/// does not shrink it. Example: 150 + 24 + 21 + 25 + 25 = 245 against a 284-high pane
		/// changes nothing.
		/// </summary>
		private void ResizeBottomPannel()
		{
			int newControlHigh = DynamicControls.Height;
			newControlHigh += WaypointInfoLabel.Height;
			newControlHigh += LBL_Command.Height;
			if (LatContainer.Visible && LonContainer.Visible)
			{
				newControlHigh += LatContainer.Height;
				newControlHigh += LonContainer.Height;
			}
			if (newControlHigh > MainContainer.Panel2.Height)
			{
				SetBottomPanelHeight(newControlHigh);
			}
		}
		#endregion

		#region easy to customize - we need Event Changed Positions for Drag Drop
		/// <summary>
		/// Drag and drop works inside the list only: a left press starts the drag and the drop
		/// reorders the store.
		/// </summary>
		private void HookDragNDropEvents()
		{
			WaypointList.AllowDrop = true;
			WaypointList.MouseDown += new MouseEventHandler(onMouseDown);
			WaypointList.DragOver += new DragEventHandler(onDragOver);
			WaypointList.DragDrop += new DragEventHandler(onDragDrop);
		}

		/// <summary>
		/// Accepts any drag over the list as a move, so the drop reaches onDragDrop.
		/// </summary>
		private void onDragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}
		/// <summary>
		/// A right click opens the row menu: in the mission layout Move up and Move down are
		/// enabled and Rename is disabled, in the fence and rally layouts the reverse. A left click
		/// in the mission layout starts a drag only if it lands on the single row that is already
		/// selected.
		/// </summary>
		private void onMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (currentLayout == ToolsMode.MISSION)
				{
					wpContextMoveUp.Enabled = true;
					wpContextMoveDown.Enabled = true;
					wpContextRename.Enabled = false;
					// show context menu
					Point position = WaypointList.PointToScreen(new Point(e.X, e.Y));
					WaypointListContextMenu.Show(position);
				}
				else
				{
					wpContextMoveUp.Enabled = false;
					wpContextMoveDown.Enabled = false;
					wpContextRename.Enabled = true;
					Point position = WaypointList.PointToScreen(new Point(e.X, e.Y));
					WaypointListContextMenu.Show(position);
				}
			}
			else if (e.Button == MouseButtons.Left)
			{
				if (currentLayout == ToolsMode.MISSION)
				{
					if (currentLayout != 0) return;
					if (WaypointList.SelectedIndices == null) return;
					if (WaypointList.SelectedIndices.Count != 1) return;
					var viewport = WaypointList.Viewport;
					// The viewport offset is added to the click position before the row lookup;
					// e.g. a click at y 40 with the list scrolled by 200 looks up y 240.
					int targedIndex = WaypointList.IndexFromPoint(new Point(e.X + viewport.Left, e.Y + viewport.Top));
					Debug.WriteLine($"{targedIndex} == {WaypointList.SelectedIndices.First()}");

					// The drag payload is the source row index; onDragDrop reads the selection
					// again and ignores this payload.
					if (WaypointList.SelectedIndices.First() == targedIndex) WaypointList.DoDragDrop(WaypointList.SelectedIndices.First(), DragDropEffects.Move);
				}
			}
		}

		/// <summary>
		/// Finds the row under the drop point and asks the store to move the first selected item
		/// there. The list is not edited here.
		/// </summary>
		private void onDragDrop(object sender, DragEventArgs e)
		{

			var viewport = WaypointList.Viewport;
			Point cp = WaypointList.PointToClient(new Point(e.X + viewport.Left, e.Y + viewport.Top));
			int targetIndex = WaypointList.IndexFromPoint(cp);
			int sourceIndex = WaypointList.SelectedIndices.First();
			Debug.WriteLine($"{sourceIndex} dropped at {targetIndex}");
			MainView.Mission.ReorderWaypoints(sourceIndex, targetIndex);
		}

		#endregion

		#region easy to customize - we need a context menu to switch between waypoint command types
		/// <summary>
		/// Fills the command menu with the display names from CmdParamName.GetValue().
		/// ChangeCommandMenu_ItemClicked maps the clicked text back to its key with FirstOrDefault,
		/// so display names must be unique to map back to the right command.
		/// </summary>
		private void InitChangeCommandMenu()
		{
			foreach (var command in CmdParamName.GetValue())
			{
				// don't show grid pattern commands, they are generated by the survey and corridor tools
				if (command.Key.Equals("SURVEY_MISSION")) continue;
				else if (command.Key.Equals("CORRIDOR_SCAN")) continue;
				ChangeCommandMenu.Items.Add(command.Value);
			}
			ChangeCommandMenu.ItemClicked += ChangeCommandMenu_ItemClicked;
		}

		/// <summary>
		/// Maps the clicked display name back to its key, parses the key as a MavCmd name and sends
		/// its numeric value to ModifyCommand for SELECTED_INDEX. Nothing happens if SELECTED_INDEX
		/// is outside the list.
		/// </summary>
		private void ChangeCommandMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if ((SELECTED_INDEX < 0) || SELECTED_INDEX >= WaypointList.Items.Count) return;
			var item = e.ClickedItem;
			string itemString = CmdParamName.GetValue().FirstOrDefault(x => x.Value == item.Text).Key;
			int _item = (int)Enum.Parse(typeof(MavLinkNet.MavCmd), itemString);
			ushort command = (ushort)_item;
			MainView.Mission.ModifyCommand(SELECTED_INDEX, command);
		}

		/// <summary>
		/// Opens the command menu on a header click; the click is ignored while an armed vehicle is
		/// connected.
		/// </summary>
		private void HookChangeCommandMenu()
		{
			LBL_Command.Click += new EventHandler((s, e) =>
			{
				if (MainView.MavConnection != null)
					if (MainView.MavConnection.CurrentState.IsVehicleArmed && MainView.GetInstance().IsConnected) return;
				Label currentLabel = (Label)s;
				// Point (0, label height) is the label's bottom-left corner; it is converted to
				// screen coordinates so the menu opens under the label.
				Point locationOnForm = new Point(0, currentLabel.Height);
				locationOnForm = currentLabel.PointToScreen(locationOnForm);
				ChangeCommandMenu.Show(locationOnForm);
			});
		}
		#endregion

		#region UI Events
		/// <summary>
		/// Handlers that touch MainView, the map or the list content are attached in HandleCreated,
		/// so updateFullList passes its IsHandleCreated check and BeginInvoke has a window handle
		/// to post to. The tab buttons, the selection handler, the Delete key and the timer are set
		/// up at construction.
		/// </summary>
		private void HookEvents()
		{
			this.HandleCreated += (s, e) =>
			{
				this.updateFullList();
				HookMissionEvents();
				// The splitter starts halfway.
				SetBottomPanelHeight(0.50f);
				InitChangeCommandMenu();
				HookChangeCommandMenu();
				HookDragNDropEvents();
				HookContextMenuEvents();
				HookLatLonEvents();
				MainView.Connected += MainView_Connected;
				MainView.Disconnected += MainView_Disconnected;
				MainView.ColorModeSwitched += MainView_ColorModeSwitched;
				// The mission tab is the starting layout, so its button is highlighted.
				BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
			};
			this.WindowClosed += (s, e)=>
			{
				// On close the map returns to mission tool mode and the store events are detached,
				// so this window stops reacting to them.
				MainView._dockMap.SetToolsMode(ToolsMode.MISSION);
				UnHookMissionEvents();
			};
			BTN_WaypointTab.Click += this.SwitchToolsLayout;
			BTN_FenceTab.Click += this.SwitchToolsLayout;
			BTN_RallyTab.Click += this.SwitchToolsLayout;
			WaypointList.SelectedIndicesChanged += new EventHandler(WaypointList_SelectedIndicesChanged);
			WaypointList.PreviewKeyDown += (s, e) =>
			{
				// The Delete key removes every selected row from the store, like the context menu
				// entry.
				if (e.KeyCode == Keys.Delete) deleteSelectedMissionElements();
			};
			// Creates the timer disabled; it starts only when arming is reported.
			InitTimer(1000); // every 1000ms = 1s
		}

		/// <summary>
		/// Swaps the header's menu icon to the variant that fits the day or night colour mode.
		/// </summary>
		private void MainView_ColorModeSwitched(object sender, EventArgs e)
		{
			if (!MainView.isDayMode)
				LBL_Command.Image = Properties.Resources.more_b;
			else
				LBL_Command.Image = Properties.Resources.more;
		}

		/// <summary>
		/// Arming notifications are followed only between Connected and Disconnected.
		/// </summary>
		private void MainView_Disconnected(object sender, EventArgs e)
		{
			MainView.MavConnection.OnArmingStateChanged -= this.OnArmingStateChanged;
		}

		private void MainView_Connected(object sender, EventArgs e)
		{
			MainView.MavConnection.OnArmingStateChanged += this.OnArmingStateChanged;
		}

		/// <summary>
		/// Both actions go through BeginInvokeIfRequired so they run on the UI thread whatever
		/// thread raises the event. Armed hides the editor and starts the countdown timer; disarmed
		/// shows the editor and stops it. Nothing on screen changes before the handle exists.
		/// </summary>
		private void OnArmingStateChanged(object sender, bool isArmed)
		{
			if (this.IsHandleCreated)
			{
				ControlHelpers.BeginInvokeIfRequired(this, () =>
				{
					WaypointParamsContainer.Visible = !isArmed;
				});
				ControlHelpers.BeginInvokeIfRequired(this, () =>
				{
					if (isArmed)
					{
						travelTimer.Enabled = true;
						Debug.WriteLine("timer enabled");
					}
					else
					{
						travelTimer.Enabled = false;
						Debug.WriteLine("timer disbled");
					}
				});
			
			}
			Debug.WriteLine($"Is Armed: {isArmed}");
		}

		/// <summary>
		/// Attached on each handle creation; UnHookMissionEvents detaches the same two handlers.
		/// </summary>
		private void HookMissionEvents()
		{
			MainView.Mission.CollectionChanged += Mission_CollectionChanged;
			MainView._dockMap.MainMap.OnMarkerClick += MainMap_OnMarkerClick;
		}
		private void UnHookMissionEvents()
		{
			MainView.Mission.CollectionChanged -= Mission_CollectionChanged;
			MainView._dockMap.MainMap.OnMarkerClick -= MainMap_OnMarkerClick;
		}

		/// <summary>
		/// this timer shows how long the plane flies loiter commands by plan (planned loiter time + when the plane is aligned)
		/// when out of commands shows how long the front waypoint is reached
		/// </summary>
		/// <param name="interval"></param>
		private void InitTimer(int interval)
		{
			// The timer is created only once, so repeated calls keep one timer and one Tick
			// handler; old_currentWp is reset on every call.
			if (this.travelTimer == null)
			{
				travelTimer = new Timer()
				{
					Interval = interval,
					Enabled = false
				};
				travelTimer.Tick += TravelCounter_Tick;
			}
			old_currentWp = -1;
		}

		/// <summary>
		/// In MISSION flight mode each tick compares the vehicle's current item with the one seen
		/// at the previous tick. Entering a loiter-time item starts a countdown of the item's p1
		/// seconds plus the flying time to reach it; leaving one restores that row's text. While
		/// the countdown runs it is shown on the current row. Outside MISSION mode the state is
		/// cleared, and any exception ends the tick silently.
		/// </summary>
		private void TravelCounter_Tick(object sender, EventArgs e)
		{
			try
			{
				if (MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("MISSION"))
				{
					// NextWaypoint is lowered by one to get the store index; e.g. NextWaypoint 4
					// gives item 3.
					int currentWp = MainView.MavConnection.CurrentState.NextWaypoint - 1;
					if (old_currentWp != currentWp)
					{
						var WP = MainView.Mission.GetWaypoint(currentWp);
						if (WP.Waypoint.id == 19) // loiter time
						{
							this.LoiterTimeReached = true;
							int distance_s = 0;
							try
							{
								double distance_m = WP.Waypoint.toLatLonAlt().GetDistance(MainView.MavConnection.CurrentState.VehiclePosition);
								// Seconds needed to reach the item at the current airspeed: 300 m
								// at 20 m/s gives 15. If this throws, distance_s stays 0.
								distance_s = (int)Math.Round(distance_m / MainView.MavConnection.CurrentState.VehicleAirSpeed);
							}
							catch { }
							// Example: p1 of 60 plus 15 s of flying gives a 75 s countdown.
							this.LoiterTimePlannedSeconds = (int)WP.Waypoint.p1 + distance_s;
						}
						else
						{
							if (LoiterTimeReached)
							{
								// Restores the plain loiter label on the row just left, removing
								// the countdown suffix.
								if ((old_currentWp >= 0) && (old_currentWp < WaypointList.Items.Count))
								{
									this.Invoke((MethodInvoker)delegate
									{
										WaypointList.Items[old_currentWp].Text = "[" + (old_currentWp + 1).ToString().PadLeft(3, '0') + "]  Loiter (time)";
										WaypointList.Invalidate();
									});
								}
							}
							this.LoiterTimeReached = false;
						}
						old_currentWp = currentWp;
					}

					if (LoiterTimeReached)
					{
						// Post-decrement, so the value shown is taken before the count drops: 75
						// shows 01:15 and the next tick shows 01:14. Negative counts show 00:00.
						int remainingSeconds = this.LoiterTimePlannedSeconds--;
						TimeSpan time = TimeSpan.FromSeconds((remainingSeconds < 0) ? 0 : remainingSeconds);
						string LoiterLine = "[" + (this.old_currentWp + 1).ToString().PadLeft(3, '0') + "]  Loiter (time)";
						// The row text is written inside Invoke; its number comes from
						// old_currentWp, which was already set to currentWp above.
						if ((currentWp >= 0) && (currentWp < WaypointList.Items.Count))
						{
							this.Invoke((MethodInvoker)delegate
							{
								WaypointList.Items[currentWp].Text = LoiterLine + " \t\t - " + time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2, '0');
								WaypointList.Invalidate();
							});
						}
					}
				}
				else
				{
					// Leaving MISSION mode resets the countdown, so the next entry starts fresh.
					this.LoiterTimeReached = false;
					this.old_currentWp = -1;
					this.LoiterTimePlannedSeconds = 0;
				}
			}
			catch { }
		}

		/// <summary>
		/// if command argument setting mode has to be escaped when the user selects an other element in list view - he has to give feedback
		/// </summary>
		/// <returns></returns>
		public bool IsChangesApplied()
		{
			// Pending edits are detected by a visible control named ApplyButton anywhere inside
			// ContentPanel; that button is then coloured red and false is returned. An undocked
			// window or a hidden ContentPanel always counts as applied.
			if (!IsOnDock) return true;
			if (!ContentPanel.Visible) return true;
			if (ContentPanel.Controls.Find("ApplyButton", true).Length > 0)
			{
				Control ApplyButton = ContentPanel.Controls.Find("ApplyButton", true)[0];
				if (ApplyButton.Visible)
				{
					ApplyButton.BackColor = Color.Red;
					return false;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Sends a selection of several rows to the group editor and a single row to the item
		/// editor. A single selection that would leave unapplied edits is reverted to
		/// SELECTED_INDEX; if SelectItem raises this handler again, the equal-index check below
		/// ends it.
		/// </summary>
		private void WaypointList_SelectedIndicesChanged(object sender, EventArgs e)
		{
			if (!WaypointParamsContainer.Visible)
				WaypointParamsContainer.Visible = true;

			if (WaypointList.SelectedIndices.Count <= 0) return;

			if (WaypointList.SelectedIndices.Count > 1)
			{
				Debug.WriteLine("Group selection!");
				if (!LBL_Command.Visible)
					LBL_Command.Visible = true;
				LBL_Command.Text = "Group";
				ContentPanel.Visible = false;
				selectGroup(WaypointList.SelectedIndices);
			}
			else
			{
				int currentU_ui_index = WaypointList.SelectedIndices[0];
				if (SELECTED_INDEX == currentU_ui_index) return;
				if (!IsChangesApplied())
				{
					if (SELECTED_INDEX >= 0)
					{
						WaypointList.SelectItem(SELECTED_INDEX);
						return;
					}
				}
				if (!ContentPanel.Visible) ContentPanel.Visible = true;
				if (!LBL_Command.Visible)
					LBL_Command.Visible = true;
				SELECTED_INDEX = currentU_ui_index;
				LBL_Command.Text = WaypointList.Items[currentU_ui_index].Text;
				selectWaypoint(currentU_ui_index);
			}
		}

		/// <summary>
		/// In the mission layout, mirrors the store's SelectedWaypoint into the list after a marker
		/// click when it is a valid row; the other layouts ignore marker clicks.
		/// </summary>
		private void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
		{
			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					{
						var current_storage_selection = MainView.Mission.SelectedWaypoint;
						if ((current_storage_selection >= 0) && (current_storage_selection < WaypointList.Items.Count))
						{
							WaypointList.SelectItem(current_storage_selection);
						}
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Finds the clicked tab by control name, highlights it, passes the new tool mode to the
		/// map, rebuilds the list from the matching store list and clears the selection and editor.
		/// The fence tab preselects geofence 0 when any exist; the other tabs clear the geofence
		/// selection.
		/// </summary>
		private void SwitchToolsLayout(object sender, EventArgs e)
		{
			switch ((sender as Control).Name)
			{
				case string name when name.Equals(this.BTN_WaypointTab.Name):
					currentLayout = ToolsMode.MISSION;
					this.BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
					this.BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					this.BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					MainView.Mission.SelectedGeofence = -1;
					break;
				case string name when name.Equals(this.BTN_FenceTab.Name):
					currentLayout = ToolsMode.FENCE;
					this.BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					this.BTN_FenceTab.BackColor = DarkUI.Config.Colors.BlueBackground;
					this.BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					if (MainView.Mission.GeofenceCount > 0) MainView.Mission.SelectedGeofence = 0;
					break;
				case string name when name.Equals(this.BTN_RallyTab.Name):
					currentLayout = ToolsMode.RALLY;
					this.BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					this.BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
					this.BTN_RallyTab.BackColor = DarkUI.Config.Colors.BlueBackground;
					MainView.Mission.SelectedGeofence = -1;
					break;
			}
			MainView._dockMap.SetToolsMode(currentLayout);
			updateFullList();
			SELECTED_INDEX = -1;
			WaypointParamsContainer.Visible = false;
		}

		#endregion

		#region missionLogic
		/// <summary>
		/// handles mission updates - updates the UI
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Mission_CollectionChanged(object sender, Mission.CollectionChangedEventArguments e)
		{
			// The scroll position is saved first and restored at the end, because several branches
			// clear or rebuild the list.
			var vp = WaypointList.Viewport;

			/* pointless to do further changes */
			if ((e.Action != Mission.Action.Load) && (e.Action != Mission.Action.Reset))
			{
				// For mission inserts and swaps, row 0 is selected before the update below.
				if ((currentLayout == ToolsMode.MISSION) && (sender is List<GenericMissionItem>) && ((e.Action == Mission.Action.Insert) || (e.Action == Mission.Action.Swapped)))
				{
					WaypointList.SelectItem(0);
				}
				// Events from a list the current layout does not show are dropped; Load and Reset
				// skip this filter and continue in any layout.
				if ((sender is List<GenericMissionItem>) && (currentLayout != ToolsMode.MISSION)) return;
				if ((sender is List<GeoFence>) && (currentLayout != ToolsMode.FENCE)) return;
				if ((sender is List<RallyPoint>) && (currentLayout != ToolsMode.RALLY)) return;
			}
			switch (e.Action)
			{
				case Mission.Action.Reset:
					// Reset clears the rows and hides the editor on the UI thread.
					ControlHelpers.BeginInvokeIfRequired(this, () =>
					{
						WaypointList.Items.Clear();
						ContentPanel.Visible = false;
						LBL_Command.Visible = false;
					});
					break;
				case Mission.Action.Add:
					// The new item is appended at the end and selected.
					addSingleItem(e.ItemID);
					selectLastWaypoint();
					break;
				case Mission.Action.Remove:
					// Rows from ItemID onward are relabelled because tags can shift after a
					// removal, then the row before it is selected. Example: removing row 4
					// relabels rows 4 onward and selects row 3.
					deleteMissionElement(e.ItemID);
					updateTags(e.ItemID);
					int previousItem = e.ItemID - 1;
					if ((previousItem >= 0) && (previousItem < WaypointList.Items.Count)) WaypointList.SelectItem(previousItem);
					break;
				case Mission.Action.Swapped:
					updateFullList();
					break;
				case Mission.Action.Modify:
					// With several rows selected nothing is rebuilt, so the group editor stays. If
					// the modified item is the selected one and has id 50000 or 50001, only its
					// row and the later tags are refreshed and the editor is not rebuilt; in all
					// other cases the row is updated and its editor rebuilt.
					if (WaypointList.SelectedIndices.Count > 1) { break; }
					if (WaypointList.SelectedIndices.Count >= 1)
						if (WaypointList.SelectedIndices[0] == e.ItemID)
						{
							if (sender is List<GenericMissionItem>)
							{
								var id = MainView.Mission.GetWaypoint(e.ItemID).Waypoint.id;
								if ((id == 50000) || (id == 50001))
								{
									updateSingleItem(e.ItemID);
									updateTags(e.ItemID);
									break;
								}
							}
						}
					updateSingleItem(e.ItemID);
					selectWaypoint(e.ItemID);
					break;
				case Mission.Action.Insert:
					// If the store holds more than one item more than the list has rows, the whole
					// list is rebuilt; a single insert is done in place, later rows are relabelled
					// and the new row is selected. Example: 10 rows and 12 store items mean a
					// rebuild.
					if ((MainView.Mission.WaypointCount - WaypointList.Items.Count) > 1)
					{
						updateFullList();
					}
					else
					{
						insertWaypoint(e.ItemID);
						updateTags(e.ItemID);
						if ((e.ItemID >= 0) && (e.ItemID < WaypointList.Items.Count)) WaypointList.SelectItem(e.ItemID);
					}
					break;
				default:
					// Load and any other action rebuild the list.
					updateFullList();
					break;
			}
			try
			{
				// Scrolls back to the position saved at the start.
				WaypointList.VScrollTo(vp.Top);
			}catch(Exception ex)
			{ Debug.WriteLine("WaypointList.VScrollTo(vp.Top)"+ex.Message); }
		}
				
		/// <summary>
		/// Clears and refills the rows from the current layout's store list in store order, on the
		/// UI thread. Skipped while the window is not docked or has no handle yet; HandleCreated
		/// calls it again.
		/// </summary>
		private void updateFullList()
		{
			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				if (!IsOnDock) return;
				if (!this.IsHandleCreated) return;
				WaypointList.Items.Clear();
				switch (currentLayout)
				{
					case ToolsMode.MISSION:
						for (int i = 0; i < MainView.Mission.WaypointCount; i++) appendMissionElement(MainView.Mission.GetWaypoint(i));
						break;
					case ToolsMode.FENCE:
						for (int i = 0; i < MainView.Mission.GeofenceCount; i++) appendMissionElement(MainView.Mission.GetFence(i));
						break;
					case ToolsMode.RALLY:
						for (int i = 0; i < MainView.Mission.RallypointCount; i++) appendMissionElement(MainView.Mission.GetRally(i));
						break;
				}
			});
		}

		/// <summary>
		/// Appends one row for the store item at itemId, from the list that matches the current
		/// layout.
		/// </summary>
		private void addSingleItem(int itemId)
		{
			// adding dock ui element list
			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					var mItem = MainView.Mission.GetWaypoint(itemId);
					appendMissionElement(mItem);
					break;
				case ToolsMode.FENCE:
					var fItem = MainView.Mission.GetFence(itemId);
					appendMissionElement(fItem);
					break;
				case ToolsMode.RALLY:
					var rItem = MainView.Mission.GetRally(itemId);
					appendMissionElement(rItem);
					break;
			}
		}

		/// <summary>
		/// Selects the last row, which addSingleItem has just appended.
		/// </summary>
		private void selectLastWaypoint()
		{
			WaypointList.SelectItem(WaypointList.Items.Count - 1);
		}

		/// <summary>
		/// Negative ids are ignored. Builds the editor for the current layout and then enlarges the
		/// lower pane if the new content no longer fits.
		/// </summary>
		private void selectWaypoint(int itemId)
		{
			if (itemId < 0) return;
			Debug.WriteLine($"SelectWaypoint : {itemId}");
			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					buildInterfaceForMissionObject(new int[] { itemId });
					break;
				case ToolsMode.FENCE:
					buildInterfaceForFenceObject(itemId);
					break;
				case ToolsMode.RALLY:
					buildInterfaceForRallyObject(itemId);
					break;
			}
			ResizeBottomPannel();
		}

		/// <summary>
		/// Sorts the given index list in place, then checks that every selected mission item has
		/// the same command id. Mixed ids show a notice with no editor; matching ids get a Group of
		/// header, and only id 16 also gets the shared editor and the distance line. Fence and
		/// rally groups only resize the pane.
		/// </summary>
		private void selectGroup(List<int> group)
		{
			if (group.Count <= 0) return;
			group.Sort();
			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					int commandId = -1;
					// check if group has same command only
					foreach (int index in group)
					{
						var element = MainView.Mission.GetWaypoint(index);
						if (commandId < 0)
						{
							commandId = element.Waypoint.id;
						}
						else if (commandId != element.Waypoint.id)
						{
							LBL_Command.Text = L.GetResourceValue("Not the same waypoint type.");
							ContentPanel.Visible = true;
							LatLonPanelVisible = false;
							WaypointInfoLabel.Visible = false;
							DynamicControls.Controls.Clear();
							displayFlightDistance();
							return;
						}
					}

					// The numeric id is turned back into its MavCmd name to look up the display
					// name.
					string command = Enum.GetName(typeof(MavLinkNet.MavCmd), commandId);
					string displayName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
					LBL_Command.Text = L.GetResourceValue("Group of") + " " + displayName;

					// only a group of waypoint commands can be edited together
					if (commandId == 16)
					{
						if (!ContentPanel.Visible) ContentPanel.Visible = true;
						buildInterfaceForMissionObject(group.ToArray());
						displayFlightDistance();
					}
					break;
			}
			ResizeBottomPannel();
		}
		/// <summary>
		/// Shows the store's distance only when exactly two rows are selected; otherwise the label
		/// stays hidden. Example: rows 2 and 6 call GetMissionDistance(3, 6) and the text names
		/// waypoints 3 and 7. If the call throws, an error text is shown instead.
		/// </summary>
		private void displayFlightDistance()
		{
			InfoLabelText.Visible = false;
			if (WaypointList.SelectedIndices == null) return;
			if (WaypointList.SelectedIndices.Count != 2) return;
			try
			{
				int index1 = WaypointList.SelectedIndices[0];
				int index2 = WaypointList.SelectedIndices[1];
				int dist = MainView.Mission.GetMissionDistance((index1 + 1), index2);
				InfoLabelText.Text = String.Format("{0} {1} {2} {3}:\n\n{4} m", L.GetResourceValue("Flight distance between waypoints"), (index1 + 1), L.GetResourceValue("and"), (index2 + 1), dist);
				InfoLabelText.Visible = true;
			}
			catch
			{
				InfoLabelText.Text = L.GetResourceValue("Flight distance calculation failed.");
				InfoLabelText.Visible = true;
			}
		}
		/// <summary>
		/// after change method to set command values
		/// </summary>
		/// <param name="itemId"></param>
		private void updateSingleItem(int itemId)
		{
			// Rebuilds one row's label and the header from the store item, but only when the row
			// count equals the store count, so the index points at the same item in both. Errors
			// are swallowed.
			try
			{
				switch (currentLayout)
				{
					case ToolsMode.MISSION:
						var item = MainView.Mission.GetWaypoint(itemId);
						string command = Enum.GetName(typeof(MavLinkNet.MavCmd), item.Waypoint.id);
						string displayName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
						string tag = ((item.WaypointTag) + 1).ToString();
						// The tag is WaypointTag + 1, except that ids 22 and 84 get T and ids 21
						// and 85 get L; e.g. tag 4 is shown as [005].
						if ((item.Waypoint.id == 22) || (item.Waypoint.id == 84)) tag = "T";
						else if ((item.Waypoint.id == 21) || (item.Waypoint.id == 85)) tag = "L";
						if (string.IsNullOrEmpty(displayName)) displayName = command; // fallback

						// synchronize item ui with item data store (mission list)
						if (WaypointList.Items.Count == MainView.Mission.WaypointCount)
						{
							WaypointList.Items[itemId].Text = "[" + tag.ToString().PadLeft(3, '0') + "]  " + displayName;
							LBL_Command.Text = "[" + tag.ToString().PadLeft(3, '0') + "]  " + displayName;
						}
						break;
				}
			}
			catch { }
		}

		/// <summary>
		/// inserts waypoint on desired position
		/// </summary>
		/// <param name="itemId"></param>
		private void insertWaypoint(int itemId)
		{
			// Builds the row label as appendMissionElement does, without the camera trigger
			// suffix, and inserts it at itemId; outside the mission layout nothing is inserted.
			DarkUI.Controls.DarkListItem item = new DarkUI.Controls.DarkListItem("UNKNOWN");
			switch (currentLayout)
			{
				case ToolsMode.MISSION:
					var mItem = MainView.Mission.GetWaypoint(itemId);
					string command = Enum.GetName(typeof(MavLinkNet.MavCmd), mItem.Waypoint.id);
					string displayName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
					string tag = (mItem.WaypointTag + 1).ToString();
					if ((mItem.Waypoint.id == 22) || (mItem.Waypoint.id == 84)) tag = "T";
					else if ((mItem.Waypoint.id == 21) || (mItem.Waypoint.id == 85)) tag = "L";
					if (string.IsNullOrEmpty(displayName)) displayName = command; // fallback
					item.Text = "[" + tag.ToString().PadLeft(3, '0') + "]  " + displayName;
					break;
				default:
					return;
			}
			this.WaypointList.Items.Insert(itemId, item);
		}

		/// <summary>
		/// if commands are inserted or deletd on several position in one call - updates the sign strings
		/// </summary>
		private void updateTags(int startItem = 0)
		{
			// Relabels rows from startItem to the end from the store and stops once the index
			// passes WaypointCount; used after inserts and removals shift the tags.
			switch (this.currentLayout)
			{
				case ToolsMode.MISSION:
					for (int i = startItem; i < WaypointList.Items.Count; i++)
					{
						if (i > MainView.Mission.WaypointCount) return;
						// get index info for item and data store
						var item = MainView.Mission.GetWaypoint(i);
						string command = Enum.GetName(typeof(MavLinkNet.MavCmd), item.Waypoint.id);
						string displayName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
						string tag = (item.WaypointTag + 1).ToString();
						if ((item.Waypoint.id == 22) || (item.Waypoint.id == 84)) tag = "T";
						else if ((item.Waypoint.id == 21) || (item.Waypoint.id == 85)) tag = "L";
						if (string.IsNullOrEmpty(displayName)) displayName = command; // fallback

						//synchronize ui item and data
						this.WaypointList.Items[i].Text = "[" + tag.ToString().PadLeft(3, '0') + "]  " + displayName;
					}
					break;
			}
		}

		/// <summary>
		/// deletes waypoint and update indexing
		/// </summary>
		/// <param name="itemId"></param>
		private void deleteMissionElement(int itemId)
		{
			// update dockcontrol list
			if ((itemId >= 0) && (itemId < WaypointList.Items.Count)) WaypointList.Items.RemoveAt(itemId);
			// Removes the row if it is in range and hides the editor, whose item may no longer
			// exist.
			WaypointParamsContainer.Visible = false;
		}

		/// <summary>
		/// Sorts the selection ascending and deletes each item at its index minus the number
		/// already deleted, since every delete shifts later items down. Example: a selection of 2
		/// and 5 deletes item 2, then item 4, which was item 5. A forced Load update then rebuilds
		/// the list once.
		/// </summary>
		private void deleteSelectedMissionElements()
		{
			var selected_items = WaypointList.SelectedIndices;
			selected_items.Sort();
			int removed_items_cnt = 0;
			switch (currentLayout) // variant to merge the repeating operations in switch not done because dock windows are easier to manage if they are independent
			{
				case ToolsMode.MISSION:
					foreach (int storage_index in selected_items)
					{
						MainView.Mission.DeleteWaypoint(storage_index - removed_items_cnt, true);
						removed_items_cnt++;
					}
					break;

				case ToolsMode.FENCE:
					foreach (int storage_index in selected_items)
					{
						MainView.Mission.DeleteFence(storage_index - removed_items_cnt, true);
						removed_items_cnt++;
					}
					break;

				case ToolsMode.RALLY:
					foreach (int storage_index in selected_items)
					{
						MainView.Mission.DeleteRally(storage_index - removed_items_cnt, true);
						removed_items_cnt++;
					}
					break;
			}
			// update ui after selected items in storage are deleted
			MainView.Mission.ForceMissionUpdate(0, Mission.Action.Load);

			WaypointParamsContainer.Visible = false;
		}

		/// <summary>
		/// adding waypoint information to the DockControl UI
		/// </summary>
		/// <param name="item">mission item in container in or derived from class GenericMissionItem</param>
		private void appendMissionElement(object item)
		{
			// Label format: mission items get the tag and the name separated by two spaces, e.g.
			// WaypointTag 4 shows [005]; fences and rallies get [00F] or [00R], one space and
			// their name or a localized default. Any other type still appends an UNKNOWN row.
			DarkUI.Controls.DarkListItem listItem = new DarkUI.Controls.DarkListItem("UNKNOWN");

			if (item is GenericMissionItem)
			{
				GenericMissionItem missionItem = item as GenericMissionItem;

				string command = Enum.GetName(typeof(MavLinkNet.MavCmd), missionItem.Waypoint.id);
				string tag = (missionItem.WaypointTag + 1).ToString();
				if ((missionItem.Waypoint.id == 22) || (missionItem.Waypoint.id == 84)) tag = "T";
				else if ((missionItem.Waypoint.id == 21) || (missionItem.Waypoint.id == 85)) tag = "L";
				string displayName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
				// Camera trigger distance rows end in enable when p1 is nonzero and disable when
				// it is zero.
				if (missionItem.Waypoint.id == (ushort)MavCmd.DO_SET_CAM_TRIGG_DIST)
					displayName = (missionItem.Waypoint.p1 != 0) ? displayName + " enable" : displayName + " disable";
				if (String.IsNullOrEmpty(displayName)) displayName = command; // fallback

				listItem.Text = "[" + tag.ToString().PadLeft(3, '0') + "]  " + displayName;
			}
			else if (item is GeoFence)
			{
				GeoFence geofenceItem = item as GeoFence;
				string tag = "F";
				string displayName = String.IsNullOrEmpty(geofenceItem.Name) ? L.GetResourceValue("Geofence") : geofenceItem.Name;
				listItem.Text = "[" + tag.ToString().PadLeft(3, '0') + "] " + displayName;
			}
			else if (item is RallyPoint)
			{
				RallyPoint rallyItem = item as RallyPoint;
				string tag = "R";
				string displayName = String.IsNullOrEmpty(rallyItem.Name) ? L.GetResourceValue("Rally") : rallyItem.Name;
				listItem.Text = "[" + tag.ToString().PadLeft(3, '0') + "] " + displayName;
			}

			this.WaypointList.Items.Add(listItem);
		}
		#endregion

		#region easy to customize - we createsa control for lat and lon input by just calling BuildInterfaceForMissionObject(storage_index) on selecting a item from list we create controls dependent on item
		/// <summary>
		/// in different modes the list to command contols mapping between different storages has to be managed
		/// </summary>
		public enum ToolsMode
		{
			/// <summary>
			/// The same value is passed to the map through SetToolsMode whenever the layout
			/// changes.
			/// </summary>
			MISSION,
			FENCE,
			RALLY
		}


		/// <summary>
		/// builds control from mission item with known UIHelper (explicitly programmed)
		/// </summary>
		/// <param name="storage_indices_array"></param>
		private void buildInterfaceForMissionObject(int[] storage_indices_array)
		{
			// A single index becomes the store's SelectedWaypoint; a group sets -1. The first
			// index supplies the position and the command that picks the editor.
			if (storage_indices_array == null)
				return;
			MainView.Mission.SelectedWaypoint = storage_indices_array.Length == 1 ? storage_indices_array[0] : -1;

			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				int storage_item_index = storage_indices_array.First();
				Locationwp waypoint = MainView.Mission.GetWaypoint(storage_item_index).Waypoint;
				LatLonPanelVisible = true;
				LatInput.Text = waypoint.lat.ToString(System.Globalization.CultureInfo.InvariantCulture);
				LonInput.Text = waypoint.lng.ToString(System.Globalization.CultureInfo.InvariantCulture);
				WaypointInfoLabel.Visible = true;
				// Each case sets the info text, whether the coordinate rows show, and which
				// GenerateControls builder fills the editor; only the WAYPOINT case passes the
				// whole index array, so only that builder receives group edits.
				switch (waypoint.id)
				{
					case (ushort)MavCmd.NAV_TAKEOFF:
					case (ushort)MavCmd.NAV_VTOL_TAKEOFF:
						WaypointInfoLabel.Text = L.GetResourceValue("Takeoff in VTOL mode, transition to forward flight and fly to the specified location.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_Waypoint.GenerateControls(
								new int[] { storage_item_index },
								waypoint,
								ref L
								)
							);
						break;
					case (ushort)MavCmd.DO_VTOL_TRANSITION:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Perform flight mode transition.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_VtolTransitionMode.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.WAYPOINT:
						WaypointInfoLabel.Text = L.GetResourceValue("Travel to a position in 3D space.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_Waypoint.GenerateControls(
								storage_indices_array,
								waypoint,
								ref L
							)
						);
						break;
					case (ushort)MavCmd.NAV_LAND:
					case (ushort)MavCmd.NAV_VTOL_LAND:
						WaypointInfoLabel.Text = L.GetResourceValue("Transition to VTOL and land.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_LandMode.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.DO_LAND_START:
						WaypointInfoLabel.Text = L.GetResourceValue("Marker to indicate start of landing sequence.");
						LatLonPanelVisible = false;
						DynamicControls.Controls.Clear();
						DynamicControls.Height = 27;
						break;

					case (ushort)MavCmd.NAV_LOITER_TO_ALT:
						WaypointInfoLabel.Text = L.GetResourceValue("Loiter around specified position until altitude reached.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_LoiterAltitude.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.NAV_LOITER_TIME:
						WaypointInfoLabel.Text = L.GetResourceValue("Loiter around specified position for amount of time.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_LoiterTime.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.NAV_LOITER_UNLIM:
						WaypointInfoLabel.Text = L.GetResourceValue("Loiter around specified position indefinitely.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_LoiterUnlim.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.NAV_LOITER_TURNS:
						WaypointInfoLabel.Text = L.GetResourceValue("Loiter around this specified position for N turns.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_LoiterTurns.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.SURVEY_MISSION:
						LatLonPanelVisible = false;
						// The as cast yields null if the store item is not a SurveyMissionItem.
						var surveygridWaypoint = MainView.Mission.GetWaypoint(storage_item_index) as SurveyMissionItem;

						WaypointInfoLabel.Text = L.GetResourceValue("Area scan pattern.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_SurveyGrid.GenerateControls(
								storage_item_index,
								surveygridWaypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.CORRIDOR_SCAN: 
						LatLonPanelVisible = false;
						var corridorWaypoint = MainView.Mission.GetWaypoint(storage_item_index) as CorridorMissionItem;

						WaypointInfoLabel.Text = L.GetResourceValue("Corridor scan pattern.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_CorridorGrid.GenerateControls(
								storage_item_index,
								corridorWaypoint,
								ref L
							)
						);
						break;
					case (ushort)MavCmd.RETURN_TO_LAUNCH:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Send the vehicle back to the home position.");
						DynamicControls.Controls.Clear();
						DynamicControls.Height = 27;
						break;

					case (ushort)MavCmd.DO_CHANGE_SPEED:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Change airspeed (m/s).");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_DoChangeSpeed.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;
					case (ushort)MavCmd.DO_SET_CAM_TRIGG_DIST:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Set camera trigger distance.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_DoSetCameraTrigger.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.DO_DIGICAM_CONTROL:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Onboard camera control.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_DoDigicamControl.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;

					case (ushort)MavCmd.DO_SET_ROI_LOCATION:
						WaypointInfoLabel.Text = L.GetResourceValue("Point camera at location.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_Waypoint.GenerateControls(
								new int[] { storage_item_index },
								waypoint,
								ref L
							)
						);
						break;
					case (ushort)MavCmd.NAV_DELAY:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Delay until the specified time is reached.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_DelayTime.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;
					case (ushort)MavCmd.DO_JUMP:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Jump to specified waypoint number.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_DoJump.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;
					default:
						WaypointInfoLabel.Text = L.GetResourceValue("Undefined command");
						LatLonPanelVisible = false;
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_UnknownCommand.GenerateControls(
								storage_item_index,
								waypoint,
								ref L
							)
						);
						break;
				}
				// A group has no single position, so the coordinate rows are hidden.
				if (storage_indices_array.Length > 1)
					LatLonPanelVisible = false;
				// DynamicControls is sized to the sum of its children's heights, so the controls
				// docked below it sit right under the editor.
				int shiftHeight = 0;
				foreach (Control control in DynamicControls.Controls)
				{
					shiftHeight += control.Height;
				}
				DynamicControls.Height = shiftHeight;
				InfoLabelText.Visible = false;
			});
		}

		
		/// <summary>
		/// Build interface for Geofence Mission object based on Ardupilot Geofence syntax.
		/// </summary>
		/// <param name="item_index_in_storage">index in data store class</param>
		private void buildInterfaceForFenceObject(int item_index_in_storage)
		{
			// Only the four fence kinds get an editor, with the coordinate rows hidden; any other
			// id leaves the previous editor contents and texts in place.
			MainView.Mission.SelectedGeofence = item_index_in_storage;

			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				Locationwp waypoint = MainView.Mission.GetFence(item_index_in_storage).Waypoint;
				switch (waypoint.id)
				{
					case (ushort)MavCmd.FENCE_POLYGON_VERTEX_INCLUSION:
					case (ushort)MavCmd.FENCE_POLYGON_VERTEX_EXCLUSION:
					case (ushort)MavCmd.FENCE_CIRCLE_INCLUSION:
					case (ushort)MavCmd.FENCE_CIRCLE_EXCLUSION:
						LatLonPanelVisible = false;
						WaypointInfoLabel.Text = L.GetResourceValue("Geo-Fence mission component.");
						DynamicControls.Controls.Clear();
						DynamicControls.Controls.AddRange(
							CustomControls.MissionElementUi.UI_GeofenceMode.GenerateControls(
								item_index_in_storage,
								waypoint,
								ref L
							)
						);
						break;
				}
				int shiftHeight = 0;
				foreach (Control control in DynamicControls.Controls)
				{
					shiftHeight += control.Height;
				}
				DynamicControls.Height = shiftHeight;
				InfoLabelText.Visible = false;				
			});
		}

		/// <summary>
		/// Build interface for rally object.
		/// </summary>
		/// <param name="item_index_in_storage">index in data store class</param>
		private void buildInterfaceForRallyObject(int item_index_in_storage)
		{
			// Rally items always show their coordinates; the RALLY_POINT case adds no controls, so
			// DynamicControls ends up 0 high.
			MainView.Mission.SelectedRallyWaypoint = item_index_in_storage;

			ControlHelpers.BeginInvokeIfRequired(this, () =>
			{
				Locationwp waypoint = MainView.Mission.GetRally(item_index_in_storage).Waypoint;
				LatLonPanelVisible = true;
				LatInput.Text = waypoint.lat.ToString(System.Globalization.CultureInfo.InvariantCulture);
				LonInput.Text = waypoint.lng.ToString(System.Globalization.CultureInfo.InvariantCulture);
				switch (waypoint.id)
				{
					case (ushort)MavCmd.RALLY_POINT:
						LatLonPanelVisible = true;
						WaypointInfoLabel.Text = L.GetResourceValue("Emergency landing point.");
						DynamicControls.Controls.Clear();
						break;
				}
				int shiftHeight = 0;
				foreach (Control control in DynamicControls.Controls)
				{
					shiftHeight += control.Height;
				}
				DynamicControls.Height = shiftHeight;
				InfoLabelText.Visible = false;
			});
		}
		#endregion

		#region designer layout
		/// <summary>
		/// Creates and lays out all controls: a horizontal split with the tab row and the list on
		/// top and the editor below. Top-docked siblings stack with the last one added on top, so
		/// ContentPanel shows the info label, the editor, latitude, longitude and the distance
		/// label in that order. Texts come from L, which its field initializer sets before this
		/// runs. ContentPanel and LBL_Command start hidden until a row is selected, and MultiSelect
		/// on the list makes group selection possible.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainContainer = new System.Windows.Forms.SplitContainer();
			this.WaypointListContainer = new System.Windows.Forms.Panel();
			this.WaypointList = new DarkUI.Controls.DarkListView();
			this.TopMenuContainer = new System.Windows.Forms.TableLayoutPanel();
			this.BTN_RallyTab = new DarkUI.Controls.DarkButton();
			this.BTN_FenceTab = new DarkUI.Controls.DarkButton();
			this.BTN_WaypointTab = new DarkUI.Controls.DarkButton();
			this.WaypointParamsContainer = new System.Windows.Forms.Panel();
			this.ContentPanel = new System.Windows.Forms.Panel();
			this.LonContainer = new System.Windows.Forms.Panel();
			this.LonInput = new DarkUI.Controls.DarkTextBox();
			this.label2 = new DarkUI.Controls.DarkLabel();
			this.LatContainer = new System.Windows.Forms.Panel();
			this.label1 = new DarkUI.Controls.DarkLabel();
			this.LatInput = new DarkUI.Controls.DarkTextBox();
			this.DynamicControls = new System.Windows.Forms.Panel();
			this.WaypointInfoLabel = new DarkUI.Controls.DarkLabel();
			this.HeadContainer = new System.Windows.Forms.Panel();
			this.LBL_Command = new DarkUI.Controls.DarkLabel();
			this.ChangeCommandMenu = new DarkUI.Controls.DarkContextMenu();
			this.WaypointListContextMenu = new DarkUI.Controls.DarkContextMenu();
			this.wpContextMoveUp = new System.Windows.Forms.ToolStripMenuItem();
			this.wpContextMoveDown = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.wpContextDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.wpContextRename = new System.Windows.Forms.ToolStripMenuItem();
			this.InfoLabelText = new DarkUI.Controls.DarkLabel();
			((System.ComponentModel.ISupportInitialize)(this.MainContainer)).BeginInit();
			this.MainContainer.Panel1.SuspendLayout();
			this.MainContainer.Panel2.SuspendLayout();
			this.MainContainer.SuspendLayout();
			this.WaypointListContainer.SuspendLayout();
			this.TopMenuContainer.SuspendLayout();
			this.WaypointParamsContainer.SuspendLayout();
			this.ContentPanel.SuspendLayout();
			this.LonContainer.SuspendLayout();
			this.LatContainer.SuspendLayout();
			this.HeadContainer.SuspendLayout();
			this.WaypointListContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainContainer
			// 
			this.MainContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainContainer.Location = new System.Drawing.Point(0, 25);
			this.MainContainer.Name = "MainContainer";
			this.MainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// MainContainer.Panel1
			// 
			this.MainContainer.Panel1.Controls.Add(this.WaypointListContainer);
			this.MainContainer.Panel1.Controls.Add(this.TopMenuContainer);
			this.MainContainer.Panel1.Padding = new System.Windows.Forms.Padding(3);
			// 
			// MainContainer.Panel2
			// 
			this.MainContainer.Panel2.Controls.Add(this.WaypointParamsContainer);
			this.MainContainer.Panel2.Padding = new System.Windows.Forms.Padding(3);
			this.MainContainer.Size = new System.Drawing.Size(310, 659);
			this.MainContainer.SplitterDistance = 363;
			this.MainContainer.TabIndex = 3;
			// 
			// WaypointListContainer
			// 
			this.WaypointListContainer.Controls.Add(this.WaypointList);
			this.WaypointListContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WaypointListContainer.Location = new System.Drawing.Point(3, 31);
			this.WaypointListContainer.Name = "WaypointListContainer";
			this.WaypointListContainer.Padding = new System.Windows.Forms.Padding(3);
			this.WaypointListContainer.Size = new System.Drawing.Size(302, 327);
			this.WaypointListContainer.TabIndex = 2;
			// 
			// WaypointList
			// 
			this.WaypointList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WaypointList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.WaypointList.Location = new System.Drawing.Point(3, 3);
			this.WaypointList.MultiSelect = true;
			this.WaypointList.Name = "WaypointList";
			this.WaypointList.Size = new System.Drawing.Size(296, 321);
			this.WaypointList.TabIndex = 0;
			// 
			// TopMenuContainer
			// 
			this.TopMenuContainer.ColumnCount = 3;
			this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
			this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
			this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
			this.TopMenuContainer.Controls.Add(this.BTN_RallyTab, 2, 0);
			this.TopMenuContainer.Controls.Add(this.BTN_FenceTab, 1, 0);
			this.TopMenuContainer.Controls.Add(this.BTN_WaypointTab, 0, 0);
			this.TopMenuContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopMenuContainer.Location = new System.Drawing.Point(3, 3);
			this.TopMenuContainer.Name = "TopMenuContainer";
			this.TopMenuContainer.RowCount = 1;
			this.TopMenuContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.TopMenuContainer.Size = new System.Drawing.Size(302, 28);
			this.TopMenuContainer.TabIndex = 3;
			// 
			// BTN_RallyTab
			// 
			this.BTN_RallyTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BTN_RallyTab.Location = new System.Drawing.Point(201, 3);
			this.BTN_RallyTab.Name = "BTN_RallyTab";
			this.BTN_RallyTab.Padding = new System.Windows.Forms.Padding(5);
			this.BTN_RallyTab.Size = new System.Drawing.Size(98, 22);
			this.BTN_RallyTab.TabIndex = 2;
			this.BTN_RallyTab.Text = L.GetResourceValue("Rally");
			// 
			// BTN_FenceTab
			// 
			this.BTN_FenceTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BTN_FenceTab.Location = new System.Drawing.Point(102, 3);
			this.BTN_FenceTab.Name = "BTN_FenceTab";
			this.BTN_FenceTab.Padding = new System.Windows.Forms.Padding(5);
			this.BTN_FenceTab.Size = new System.Drawing.Size(93, 22);
			this.BTN_FenceTab.TabIndex = 1;
			this.BTN_FenceTab.Text = L.GetResourceValue("Fence");
			// 
			// BTN_WaypointTab
			// 
			this.BTN_WaypointTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BTN_WaypointTab.Location = new System.Drawing.Point(3, 3);
			this.BTN_WaypointTab.Name = "BTN_WaypointTab";
			this.BTN_WaypointTab.Padding = new System.Windows.Forms.Padding(5);
			this.BTN_WaypointTab.Size = new System.Drawing.Size(93, 22);
			this.BTN_WaypointTab.TabIndex = 0;
			this.BTN_WaypointTab.Text = L.GetResourceValue("Waypoint");
			// 
			// WaypointParamsContainer
			// 
			this.WaypointParamsContainer.Controls.Add(this.ContentPanel);
			this.WaypointParamsContainer.Controls.Add(this.HeadContainer);
			this.WaypointParamsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WaypointParamsContainer.Location = new System.Drawing.Point(3, 3);
			this.WaypointParamsContainer.Name = "WaypointParamsContainer";
			this.WaypointParamsContainer.Padding = new System.Windows.Forms.Padding(3);
			this.WaypointParamsContainer.Size = new System.Drawing.Size(302, 284);
			this.WaypointParamsContainer.TabIndex = 0;
			// 
			// ContentPanel
			// 
			this.ContentPanel.Controls.Add(this.InfoLabelText);
			this.ContentPanel.Controls.Add(this.LonContainer);
			this.ContentPanel.Controls.Add(this.LatContainer);
			this.ContentPanel.Controls.Add(this.DynamicControls);
			this.ContentPanel.Controls.Add(this.WaypointInfoLabel);
			this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ContentPanel.Location = new System.Drawing.Point(3, 30);
			this.ContentPanel.Name = "ContentPanel";
			this.ContentPanel.Padding = new System.Windows.Forms.Padding(3);
			this.ContentPanel.Size = new System.Drawing.Size(296, 251);
			this.ContentPanel.TabIndex = 4;
			this.ContentPanel.Visible = false;
			// 
			// LonContainer
			// 
			this.LonContainer.Controls.Add(this.LonInput);
			this.LonContainer.Controls.Add(this.label2);
			this.LonContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.LonContainer.Location = new System.Drawing.Point(3, 91);
			this.LonContainer.Name = "LonContainer";
			this.LonContainer.Padding = new System.Windows.Forms.Padding(3);
			this.LonContainer.Size = new System.Drawing.Size(290, 25);
			this.LonContainer.TabIndex = 7;
			// 
			// LonInput
			// 
			this.LonInput.BackColor = System.Drawing.Color.FromArgb(69, 73, 74);
			this.LonInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LonInput.Dock = System.Windows.Forms.DockStyle.Right;
			this.LonInput.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.LonInput.Location = new System.Drawing.Point(177, 3);
			this.LonInput.Name = "LonInput";
			this.LonInput.Size = new System.Drawing.Size(110, 20);
			this.LonInput.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Left;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.label2.Location = new System.Drawing.Point(3, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 19);
			this.label2.TabIndex = 3;
			this.label2.Text = L.GetResourceValue("Longitude:");
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LatContainer
			// 
			this.LatContainer.Controls.Add(this.label1);
			this.LatContainer.Controls.Add(this.LatInput);
			this.LatContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.LatContainer.Location = new System.Drawing.Point(3, 66);
			this.LatContainer.Name = "LatContainer";
			this.LatContainer.Padding = new System.Windows.Forms.Padding(3);
			this.LatContainer.Size = new System.Drawing.Size(290, 25);
			this.LatContainer.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 19);
			this.label1.TabIndex = 2;
			this.label1.Text = L.GetResourceValue("Latitude:");
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LatInput
			// 
			this.LatInput.BackColor = System.Drawing.Color.FromArgb(69, 73, 74);
			this.LatInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LatInput.Dock = System.Windows.Forms.DockStyle.Right;
			this.LatInput.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.LatInput.Location = new System.Drawing.Point(177, 3);
			this.LatInput.Name = "LatInput";
			this.LatInput.Size = new System.Drawing.Size(110, 20);
			this.LatInput.TabIndex = 4;
			// 
			// DynamicControls
			// 
			this.DynamicControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.DynamicControls.Location = new System.Drawing.Point(3, 27);
			this.DynamicControls.Name = "DynamicControls";
			this.DynamicControls.Size = new System.Drawing.Size(290, 39);
			this.DynamicControls.TabIndex = 2;
			// 
			// WaypointInfoLabel
			// 
			this.WaypointInfoLabel.AutoEllipsis = true;
			this.WaypointInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.WaypointInfoLabel.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.WaypointInfoLabel.Location = new System.Drawing.Point(3, 3);
			this.WaypointInfoLabel.Name = "WaypointInfoLabel";
			this.WaypointInfoLabel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.WaypointInfoLabel.Size = new System.Drawing.Size(290, 24);
			this.WaypointInfoLabel.TabIndex = 0;
			this.WaypointInfoLabel.Text = L.GetResourceValue("Unknown Command");
			// 
			// HeadContainer
			// 
			this.HeadContainer.Controls.Add(this.LBL_Command);
			this.HeadContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.HeadContainer.Location = new System.Drawing.Point(3, 3);
			this.HeadContainer.Name = "HeadContainer";
			this.HeadContainer.Padding = new System.Windows.Forms.Padding(3);
			this.HeadContainer.Size = new System.Drawing.Size(296, 27);
			this.HeadContainer.TabIndex = 0;
			// 
			// LBL_Command
			// 
			this.LBL_Command.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LBL_Command.Dock = System.Windows.Forms.DockStyle.Top;
			this.LBL_Command.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LBL_Command.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.LBL_Command.Image = Properties.Resources.more;
			this.LBL_Command.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.LBL_Command.Location = new System.Drawing.Point(3, 3);
			this.LBL_Command.Name = "LBL_Command";
			this.LBL_Command.Padding = new System.Windows.Forms.Padding(3);
			this.LBL_Command.Size = new System.Drawing.Size(290, 21);
			this.LBL_Command.TabIndex = 0;
			this.LBL_Command.Text = L.GetResourceValue("Waypoint");
			this.LBL_Command.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LBL_Command.Visible = false;
			// 
			// ChangeCommandMenu
			// 
			this.ChangeCommandMenu.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
			this.ChangeCommandMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.ChangeCommandMenu.Name = "ChangeCommandMenu";
			this.ChangeCommandMenu.Size = new System.Drawing.Size(61, 4);
			// 
			// WaypointListContextMenu
			// 
			this.WaypointListContextMenu.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
			this.WaypointListContextMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.WaypointListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.wpContextMoveUp,
			this.wpContextMoveDown,
			this.toolStripSeparator1,
			this.wpContextDelete,
			this.wpContextRename});
			this.WaypointListContextMenu.Name = "WaypointListContextMenu";
			this.WaypointListContextMenu.Size = new System.Drawing.Size(154, 99);
			// 
			// wpContextMoveUp
			// 
			this.wpContextMoveUp.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.wpContextMoveUp.Name = "wpContextMoveUp";
			this.wpContextMoveUp.Size = new System.Drawing.Size(153, 22);
			this.wpContextMoveUp.Text = L.GetResourceValue("Move up");
			// 
			// wpContextMoveDown
			// 
			this.wpContextMoveDown.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.wpContextMoveDown.Name = "wpContextMoveDown";
			this.wpContextMoveDown.Size = new System.Drawing.Size(153, 22);
			this.wpContextMoveDown.Text = L.GetResourceValue("Move down");
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(150, 6);
			// 
			// wpContextDelete
			// 
			this.wpContextDelete.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.wpContextDelete.Name = "wpContextDelete";
			this.wpContextDelete.Size = new System.Drawing.Size(153, 22);
			this.wpContextDelete.Text = L.GetResourceValue("Delete selected");
			// 
			// wpContextRename
			// 
			this.wpContextRename.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.wpContextRename.Name = "wpContextRename";
			this.wpContextRename.Size = new System.Drawing.Size(153, 22);
			this.wpContextRename.Text = L.GetResourceValue("Rename");
			// 
			// InfoLabelText
			// 
			this.InfoLabelText.Dock = System.Windows.Forms.DockStyle.Top;
			this.InfoLabelText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.InfoLabelText.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
			this.InfoLabelText.Location = new System.Drawing.Point(3, 116);
			this.InfoLabelText.Name = "InfoLabelText";
			this.InfoLabelText.Padding = new System.Windows.Forms.Padding(3);
			this.InfoLabelText.Size = new System.Drawing.Size(290, 80);
			this.InfoLabelText.TabIndex = 8;
			this.InfoLabelText.Text = L.GetResourceValue("Information");
			// 
			// DockWaypointManager
			// 
			this.Controls.Add(this.MainContainer);
			this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
			this.DockText = L.GetResourceValue("Waypoint manager");
			this.Name = "DockWaypointManager";
			this.SerializationKey = "DockWaypointManager";
			this.Size = new System.Drawing.Size(310, 684);
			this.MainContainer.Panel1.ResumeLayout(false);
			this.MainContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.MainContainer)).EndInit();
			this.MainContainer.ResumeLayout(false);
			this.WaypointListContainer.ResumeLayout(false);
			this.TopMenuContainer.ResumeLayout(false);
			this.WaypointParamsContainer.ResumeLayout(false);
			this.ContentPanel.ResumeLayout(false);
			this.LonContainer.ResumeLayout(false);
			this.LonContainer.PerformLayout();
			this.LatContainer.ResumeLayout(false);
			this.LatContainer.PerformLayout();
			this.HeadContainer.ResumeLayout(false);
			this.WaypointListContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
