/*
 * Menu buttons that switch, through the shared panel switcher, to the project list or the settings
 * panel, keeping the menu clone for reuse.
 */
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace PanelScripts
{
    public class MenuPanel : Panel
    {
        public void Start()
        {
            InitPanel();
        }

        public void OnProjectListClick()
        {
            cutPanelScript.Cut(cutPanelScript.projectListPanel);
        }

        public void OnSettingClick()
        {
            cutPanelScript.Cut(cutPanelScript.settingPanel);
        }
    }
}
