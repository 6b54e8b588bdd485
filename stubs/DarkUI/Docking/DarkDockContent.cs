// Stand-in for the DarkUI library: the contents a dock panel holds (tool windows and documents).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Docking
{
    public enum DarkDockArea
    {
        Document,
        Left,
        Right,
        Bottom
    }

    public class DockContentEventArgs : EventArgs
    {
    }

    public class DarkDockContent : UserControl
    {
        private string _dockText;

        public DarkDockContent()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }

        /// <summary>The caption shown on the content's tab.</summary>
        public string DockText
        {
            get { return _dockText; }
            set
            {
                _dockText = value;
                (Parent as DarkDockGroup)?.RefreshHeader();
            }
        }

        /// <summary>The region AddContent puts the content in.</summary>
        public DarkDockArea DefaultDockArea { get; set; }

        /// <summary>The key a saved layout names the content by.</summary>
        public string SerializationKey { get; set; }

        /// <summary>The panel holding the content, or null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DarkDockPanel DockPanel { get; internal set; }

        /// <summary>Takes the content out of its panel.</summary>
        public virtual void Close()
        {
            DockPanel?.RemoveContent(this);
        }

        internal void RaiseDockChanged()
        {
            OnDockChanged(EventArgs.Empty);
        }

        /// <summary>Selecting a content also brings its tab to the front.</summary>
        protected override void Select(bool directed, bool forward)
        {
            (Parent as DarkDockGroup)?.SetActive(this);
            base.Select(directed, forward);
        }
    }

    public class DarkToolWindow : DarkDockContent
    {
        public event EventHandler WindowClosed;

        public override void Close()
        {
            base.Close();
            WindowClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DarkDocument : DarkDockContent
    {
    }
}
