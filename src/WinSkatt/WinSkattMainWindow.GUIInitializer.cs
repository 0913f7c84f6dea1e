/*
 * Opens a form chosen by the clicked ribbon button's Tag, and keeps a snapshot of the ribbon's
 * tabs and groups so that groups can be removed and later put back. GUIInitializer is a lazily
 * created singleton: Initialize must run first, because it sets the ribbon reference and records
 * each tab with its groups. CollapseGroup then removes a group from the live ribbon without
 * touching the snapshot, and AddTabs rebuilds every tab from the snapshot.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.Collections.Generic;
using System.Printing;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Xml.Serialization;

namespace WinSkatt
{
    public partial class WinSkattMainWindow : RibbonWindow
    {
        private void ShowForm(object sender, EventArgs e)
        {
            string tag = (sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Tag as string;

            // Tags with no matching case fall to default and open nothing; each matching click
            // opens a new form instance.
            switch (tag)
            {
                case "Frmb420MainForm":
                    ObdeLin.Besk.frmb420.Frmb420MainForm f = new ObdeLin.Besk.frmb420.Frmb420MainForm();
                    f.Show();
                    break;
                default:
                    break;

            }
        }

        public class GUIInitializer
        {
            public Ribbon ribbonPanel;
            public List<Tab> tabList = new List<Tab>();

            /// <summary>
            /// Adds all stored tabs and their groups back to the ribbon
            /// </summary>
            public void AddTabs()
            {
                // Both the ribbon's tabs and each stored tab's items are cleared, so rebuilding
                // leaves no duplicates and restores the original group order.
                ribbonPanel.Tabs.Clear();

                for (int i = 0; i < tabList.Count; i++)
                {
                    Tab currentTab = tabList[i];
                    currentTab.tab.Items.Clear();
                    currentTab.tab.Visibility = Visibility.Visible;
                    for (int x = 0; x < currentTab.groupList.Count; x++)
                    {
                        Group currentGroup = currentTab.groupList[x];
                        currentGroup.Visibility = Visibility.Visible;
                        currentTab.tab.Items.Add(currentGroup);
                        // Items inside each group are also made visible, so anything hidden inside
                        // a group is shown again after a rebuild.
                        for (int a = 0; a < currentGroup.Items.Count; a++)
                        {
                            (currentGroup.Items[a] as FrameworkElement).Visibility = Visibility.Visible;
                        }
                    }
                }
                for (int i = 0; i < tabList.Count; i++)
                {
                    ribbonPanel.Tabs.Add(tabList[i].tab);
                }
            }

            /// <summary>
            /// Hides a group
            /// </summary>
            public void CollapseGroup(Group controlToCollapse)
            {
                // Searches the tabs in order and stops at the first tab that held the group. The
                // stored groupList is left as it is, so the next AddTabs restores the group.
                for (int i = 0; i < ribbonPanel.Tabs.Count; i++)
                {
                    if(ribbonPanel.Tabs[i].Items.Remove(controlToCollapse))
                    {
                        return;
                    }
                }
            }

            /// <summary>
            /// just a private field that holds the singleton instance...
            /// </summary>
            private static GUIInitializer instance = null;

            /// <summary>
            /// public instance to get the singleton instance. If the singleton instance is null then creates it and return it.
            /// </summary>
            public static GUIInitializer Instance
            {
                get
                {
                    // Created on first access; every later access returns the same object.
                    if (instance == null)
                    {
                        instance = new GUIInitializer();
                    }
                    return instance;
                }
            }

            /// <summary>
            /// Initializes class with all available tabs and all their groups
            /// </summary>
            public void Initialize(Ribbon target)
            {
                // Any earlier snapshot is discarded first. Call this while every group is still on
                // the ribbon, since a group removed beforehand is not recorded and AddTabs cannot
                // restore it.
                for (int i = 0; i < tabList.Count; i++)
                {
                    tabList[i].groupList.Clear();
                }
                tabList.Clear();
                ribbonPanel = target;
                for (int i = 0; i < ribbonPanel.Tabs.Count; i++)
                {
                    tabList.Add(new Tab(ribbonPanel.Tabs[i]));
                }
                
            }

            public class Tab
            {
                public ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab tab;
                public List<Group> groupList = new List<Group>();

                public Tab(ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab target)
                {
                    tab = target;
                    // Copies the tab's items at construction time, so later changes to the tab do
                    // not change this list.
                    for (int i = 0; i < tab.Items.Count; i++)
                    {
                        groupList.Add(tab.Items[i]);
                    }
                }
            }
        }
    }
}
