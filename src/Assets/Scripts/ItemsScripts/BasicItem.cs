/*
 * Base for the list-item scripts: InitItem caches the scene's CutPanel component, and
 * FindTransform locates instantiated panels under the Canvas.
 */
using UnityEngine;

namespace ItemsScripts
{
    /// <summary>
    /// 基础项，提供基础方法，如查询待切入面板等。
    /// </summary>
    public class BasicItem: MonoBehaviour
    {
        public GameObject cutPanel;
        public CutPanel cutPanelScript;

        protected void InitItem()
        {
            cutPanel = GameObject.Find("CutPanelScript");
            cutPanelScript = cutPanel.GetComponent<CutPanel>();
        }

        protected Transform FindTransform(string transformPath)
        {
            // Instantiate names its copies with a (Clone) suffix, so callers pass only the prefab
            // name.
            return GameObject.Find("Canvas").transform.Find(transformPath + "(Clone)");
        }
    }
}
