/*
 * Button for one module on the project panel. SetValue stores the module's position data, loads
 * its ModuleObject and shows the description; a click switches to the module content panel and
 * hands it that module.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ItemsScripts
{
    /// <summary>
    /// 模型按钮，提供项目面板上模型按钮的交互
    /// </summary>
    public class ModuleButton: BasicItem
    {
        public GameObject nameText;
        public PanelScripts.ModulePosition modulePosition;
        public Models.ModuleObject moduleObject;

        public void Start()
        {
            InitItem();
        }
        
        /// <summary>
        /// 设置组件样式，图形数据用
        /// </summary>
        /// <param name="setModulePosition"></param>
        public void SetValue(PanelScripts.ModulePosition setModulePosition)
        {
            modulePosition = setModulePosition;
            // Module.Find returns an empty ModuleObject, without a query, when the position id is
            // 0.
            moduleObject = Models.Module.Find(modulePosition.id);
            nameText.GetComponent<Text>().text = modulePosition.description;
        }

        /// <summary>
        /// 按钮被点击时的动作，会切入至模型编辑面板，并且更新相关信息
        /// </summary>
        public void OnButtonClick()
        {
            // cutPanelScript is set in Start through InitItem, so a click is handled only after
            // Start has run.
            cutPanelScript.Cut(cutPanelScript.moduleContentPanel)
                .GetComponent<PanelScripts.ModuleContentPanel>().UpdateSetDataBool(moduleObject);
        }
    }
}
