/*
 * One editable row for a module's field. SetData shows a FieldObject in two inputs and a type
 * dropdown. OnChange writes all three values back into that same object and saves it, and
 * OnDeleteClick deletes the field and removes the row.
 */
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace ItemsScripts
{
    /// <summary>
    /// 模型字段，提供模型字段交互
    /// </summary>
    public class ModuleField: BasicItem
    {
        public Models.FieldObject fieldObject;
        public GameObject descriptionGameObject;
        public GameObject nameGameObject;
        public GameObject typeGameObject;

        public void Start()
        {
            InitItem();
        }
        
        /// <summary>
        /// 创建预览时设置初始数据
        /// </summary>
        /// <param name="initFieldObject"></param>
        public void SetData(Models.FieldObject initFieldObject)
        {
            // The object is kept by reference, so OnChange edits and saves this same instance.
            fieldObject = initFieldObject;
            descriptionGameObject.GetComponent<InputField>().text = fieldObject.description;
            nameGameObject.GetComponent<InputField>().text = fieldObject.name;
            typeGameObject.GetComponent<Dropdown>().value = ((int) fieldObject.type);
        }

        /// <summary>
        /// 保存单行模型字段
        /// </summary>
        public void OnChange()
        {
            fieldObject.description = descriptionGameObject.GetComponent<InputField>().text;
            fieldObject.name = nameGameObject.GetComponent<InputField>().text;
            // The dropdown index is cast straight to Field.TypeEnum, so its options must keep the
            // enum's order.
            fieldObject.type = ((Field.TypeEnum)typeGameObject.GetComponent<Dropdown>().value);
            Models.Field.Save(fieldObject);
        }

        /// <summary>
        /// 删除单行模型字段
        /// </summary>
        public void OnDeleteClick()
        {
            Models.Field.Delete(fieldObject);
            Destroy(this.gameObject);
        }
    }
}
