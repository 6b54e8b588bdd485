/*
 * Applies localized resources to a control and all its nested controls, using each control's Name
 * as the resource key. Tool strip items are not part of the Controls collection, so for a
 * DarkToolStrip the code also walks its items and, through drop-down buttons, recursively applies
 * resources to nested menu items.
 */
namespace Localization
{

    using System.ComponentModel;
    using System.Windows.Forms;

    using DarkUI.Controls;

    public static class ComponentResourceManagerEx
    {
        
        /// <summary>
        /// Depth-first walk; only ToolStripMenuItem entries are translated, so separators and other
        /// item kinds are skipped along with anything under them.
        /// </summary>
        private static void TranslateDropDowns(ComponentResourceManager rm, ToolStripItemCollection items) {

            foreach(var item in items) {
                if(item is ToolStripMenuItem) {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    rm.ApplyResources(menuItem, menuItem.Name);

                    
                    if(menuItem.DropDownItems.Count > 0) {
                        TranslateDropDowns(rm, menuItem.DropDownItems);
                    };

                }
            }

        }

        public static void ApplyResource(this ComponentResourceManager rm, Control ctrl)
        {
            rm.ApplyResources(ctrl, ctrl.Name);
            foreach (Control c in ctrl.Controls) ApplyResource(rm, c);

            // Any exception while walking the tool strip is swallowed: the remaining items go
            // untranslated, but the call still returns normally.
            try
            {
                if (ctrl is DarkUI.Controls.DarkToolStrip)
                {
                    ToolStrip  tools= ctrl as DarkUI.Controls.DarkToolStrip;
                    foreach (ToolStripItem item in tools.Items)
                    {


                        
                        // The drop-down contents are translated before the button itself.
                        if(item is ToolStripDropDownButton) TranslateDropDowns(rm, (item as ToolStripDropDownButton).DropDownItems);
                      


                        rm.ApplyResources(item, item.Name);
                    }
                }
            }
            catch
            {

            }
        }
    }
}
