/*
 * Row that edits one relation of a module. SetData shows the relation type and the target module
 * in two dropdowns. OnChange reads them back into the RelationObject and saves it through
 * Relation, except when no target is chosen or the edit only restates the stored row from the
 * other side. Index 0 of the module dropdown means no target, so index n maps to _moduleObjects[n
 * - 1]; GetIndexOfModule and OnChange both follow this.
 */
using System.Collections.Generic;
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace ItemsScripts
{
    /// <summary>
    /// 模型关系，提供模型关系交互
    /// </summary>
    public class ModuleRelation : BasicItem
    {
        public RelationObject relationObject;
        public GameObject relationTypeGameObject;
        public GameObject moduleListGameObject;
        private List<ModuleObject> _moduleObjects;

        /// <summary>
        /// 设置组件数据
        /// </summary>
        /// <param name="newRelationObject"></param>
        /// <param name="moduleId"></param>
        /// <param name="dropdownModuleList"></param>
        /// <param name="moduleObjects"></param>
        public void SetData(
            RelationObject newRelationObject,
            int moduleId,
            List<Dropdown.OptionData> dropdownModuleList,
            List<ModuleObject> moduleObjects
        )
        {
            relationObject = newRelationObject;
            _moduleObjects = moduleObjects;
            int indexOfModule = GetIndexOfModule(relationObject.aimModuleId);
            int indexOfRelation = (int)relationObject.type;
            relationTypeGameObject.GetComponent<Dropdown>().value = indexOfRelation;
            
            Dropdown dropdown = moduleListGameObject.GetComponent<Dropdown>();
            dropdown.options = dropdownModuleList;
            // The options are replaced before value is set, so the index refers to the new list.
            dropdown.value = indexOfModule;
        }

        /// <summary>
        /// 查询模型在列表中的排序
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        private int GetIndexOfModule(int moduleId)
        {
            int index = 0;
            int indexOfModule = 0;
            _moduleObjects.ForEach((t) =>
                {
                    index++;
                    if (t.id == moduleId)
                    {
                        // index counts from 1, so a match at list position 0 gives 1, and no match
                        // leaves 0, the no-target entry.
                        indexOfModule = index;
                    }
                }
            );
            return indexOfModule;
        }

        /// <summary>
        /// 当模型关系修改时，确保修改信息是一致的
        ///
        /// 反关系是确保另一个模型也是正确的关系
        ///
        /// 请参考模型的关系对应
        /// </summary>
        public void OnChange()
        {
            relationObject.type = (Relation.TypeEnum) relationTypeGameObject.GetComponent<Dropdown>().value;
            int indexOfModule = moduleListGameObject.GetComponent<Dropdown>().value;
            int moduleId = indexOfModule > 0 ? _moduleObjects[indexOfModule - 1].id : 0;
            // type and aimModuleId are written to the object even when the method returns early
            // below.
            relationObject.aimModuleId = moduleId;
            // 没有选中时直接返回
            if (moduleId == 0)
            {
                return;
            }
            
            RelationObject backupRelationShip = Relation.Find(relationObject.id);
            // 反向关系时，类型有变化才保存
            if (relationObject.aimModuleId == backupRelationShip.moduleId)
            {
                if (Relation.InversionTypeEnum(backupRelationShip.type) != relationObject.type)
                {
                    Relation.Save(relationObject);
                }
            }
            else
            {
                // 直接保存
                Relation.Save(relationObject);
            }
        }

        /// <summary>
        /// 当模型关系删除时，传递给后台删除操作
        /// </summary>
        public void OnDeleteClick()
        {
            Relation.Delete(relationObject);
            Destroy(this.gameObject);
        }
    }
}
