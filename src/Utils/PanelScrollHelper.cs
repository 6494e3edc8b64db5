/*
 * Makes a click on a panel give focus to that root panel. The same happens for a click on any
 * nested Panel, GroupBox, SplitContainer, TabControl or UserControl, and on any Label inside them.
 */
using System;
using System.Linq;
using System.Windows.Forms;



namespace MELTATIX.shuitongapp.Utils
{
    class PanelScrollHelper
    {
        
        public static void InitializePanelScroll(Panel panel)
        {
            panel.Click += ((EventHandler)delegate(object obj, EventArgs arg) {

                panel.Select();
            });
            InitializePanelScroll(panel, panel);
            
        }

        private static void InitializePanelScroll(Control container, Control panelRoot)
        {
            foreach (Control ctrl in container.Controls)
            {
                // Containers get a handler and are walked recursively, while other controls such
                // as text boxes keep their own focus behaviour. Only controls present when this
                // runs are wired, and running it twice adds the handlers twice.
                if (ctrl is Panel || ctrl is GroupBox || ctrl is SplitContainer || ctrl is TabControl || ctrl is UserControl)
                {
                    ctrl.Click += ((EventHandler)delegate(object obj, EventArgs arg) {

                        panelRoot.Select();
                    });
                    InitializePanelScroll(ctrl, panelRoot);
                }
                else if (ctrl is Label)
                {
                    Label control = (Label)ctrl;
                    control.Click += ((EventHandler)delegate(object obj, EventArgs arg) {

                        panelRoot.Select();
                    });
                }
            }
        }
    }
}
