/*
 * Messages tool window: one read-only text box, newest line first. MainView writes the plug-in
 * report and its own lines into MessagesBox; a timer adds the vehicle's messages
 * (CurrentState.GetMessages() of the active connection) that have not been shown yet.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;
using Localization;
using torsaFen.Mavlink;

namespace torsaFen.Forms.Docking
{
    public class DockMessages : DarkToolWindow
    {
        public DarkTextBox MessagesBox;

        private readonly Timer refreshTimer = new Timer { Interval = 500 };
        private readonly LanguageProvider L = new LanguageProvider(typeof(DockMessages));

        // The message list last read, how many of its lines are shown and the newest of them.
        private List<string> shownList;
        private int shownCount;
        private string lastShown;

        public DockMessages()
        {
            MessagesBox = new DarkTextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Name = "MessagesBox"
            };
            Controls.Add(MessagesBox);
            DefaultDockArea = DarkDockArea.Left;
            DockText = L.GetResourceValue("Messages");
            Name = "DockMessages";
            SerializationKey = "DockMessages";
            Size = new Size(325, 250);

            refreshTimer.Tick += (s, e) => ShowNewMessages();
            refreshTimer.Start();
        }

        private void ShowNewMessages()
        {
            MAVConnection connection = MainView.MavConnection;
            if (connection == null)
                return;
            List<string> list = connection.CurrentState.GetMessages();
            if (list == null)
                return;

            // The receive thread adds to the list unlocked: a copy that fails is tried again on the next tick.
            string[] messages;
            try
            {
                messages = list.ToArray();
            }
            catch (System.ArgumentException)
            {
                return;
            }

            int start = 0;
            if (list == shownList && lastShown != null)
            {
                if (shownCount <= messages.Length && messages[shownCount - 1] == lastShown)
                    start = shownCount;
                else // older lines were dropped or the list was cleared
                    start = System.Array.LastIndexOf(messages, lastShown) + 1;
            }
            shownList = list;
            if (start >= messages.Length)
                return;

            var text = new StringBuilder();
            for (int i = messages.Length - 1; i >= start; i--)
                text.Append(messages[i]).Append("\r\n");
            MessagesBox.Text = MessagesBox.Text.Insert(0, text.ToString());
            shownCount = messages.Length;
            lastShown = messages[messages.Length - 1];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                refreshTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
