/*
 * Base for the panels. InitPanel finds the object named "CutPanelScript" and its CutPanel
 * component so subclasses can switch panels. InitGui sets the immediate-mode label and button
 * font. GetSqLiteHelp returns a newly opened database helper.
 */
using UnityEngine;

namespace PanelScripts
{
    public class Panel : MonoBehaviour
    {
        public GameObject cutPanel;
        public CutPanel cutPanelScript;
        public Font customerFont;

        protected void InitPanel()
        {
            cutPanel = GameObject.Find("CutPanelScript");
            cutPanelScript = cutPanel.GetComponent<CutPanel>();
        }
        
        protected void InitGui()
        {
            GUI.skin.label.font = customerFont;
            GUI.skin.label.fontSize = 24;
            GUI.skin.button.font = customerFont;
            GUI.skin.button.fontSize = 24;
        }

        protected SqLiteHelp GetSqLiteHelp()
        {
            return new SqLiteHelp();
        }
    }
}
