/*
 * Settings-panel row that edits one default field. SetValue fills the description and name inputs
 * and the type dropdown from a FieldObject and keeps only its id. Each edit or delete handler then
 * reports the new value, keyed by that id, to the SettingPanel found under the Canvas.
 */
using Models;
using PanelScripts;
using UnityEngine;
using UnityEngine.UI;

namespace ItemsScripts
{
    /// <summary>
    /// 默认字段，提供设置面板中默认字段设置交互
    /// </summary>
    public class DefaultField: BasicItem
    {
        public int id; // 字段ID
        public GameObject descriptionGameObject;
        public GameObject nameGameObject;
        public GameObject typeGameObject;

        public void Start()
        {
            InitItem();
        }
        
        /// <summary>
        /// 添加默认字段
        /// </summary>
        /// <param name="fieldObject"></param>
        /// <returns></returns>
        public GameObject SetValue(FieldObject fieldObject)
        {
            id = fieldObject.id;
            descriptionGameObject.GetComponent<InputField>().text = fieldObject.description;
            nameGameObject.GetComponent<InputField>().text = fieldObject.name;
            // The dropdown's options must follow the order of Field.TypeEnum, because the enum is
            // shown by its integer index here and cast back in OnTypeChange.
            typeGameObject.GetComponent<Dropdown>().value = ((int) fieldObject.type);
            return this.gameObject;
        }
        
        /// <summary>
        /// 删除默认字段
        /// </summary>
        public void OnDeleteClick()
        {
            // The panel is told to drop the entry before this row's GameObject is destroyed.
            FindTransform("SettingPanel").GetComponent<SettingPanel>().RemoveModuleFieldBox(id);
            Destroy(this.gameObject);
        }
        
        /// <summary>
        /// 修改默认字段描述，传递
        /// </summary>
        public void OnDescriptionChange()
        {
            // SettingPanel is looked up on every edit rather than cached, so whichever
            // SettingPanel(Clone) is under the Canvas at that moment receives the update.
            SettingPanel settingPanel = FindTransform("SettingPanel").GetComponent<SettingPanel>();
            string value = descriptionGameObject.GetComponent<InputField>().text;
            settingPanel.UpdateModuleFieldDescription(id, value);
        }
        
        /// <summary>
        /// 修改默认字段名称，传递
        /// </summary>
        public void OnNameChange()
        {
            SettingPanel settingPanel = FindTransform("SettingPanel").GetComponent<SettingPanel>();
            string value = nameGameObject.GetComponent<InputField>().text;
            settingPanel.UpdateModuleFieldName(id, value);
        }
        
        /// <summary>
        /// 修改默认字段类型，传递
        /// </summary>
        public void OnTypeChange()
        {
            SettingPanel settingPanel = FindTransform("SettingPanel").GetComponent<SettingPanel>();
            Field.TypeEnum value = ((Field.TypeEnum)typeGameObject.GetComponent<Dropdown>().value);
            settingPanel.UpdateModuleFieldType(id, value);
        }
    }
}
