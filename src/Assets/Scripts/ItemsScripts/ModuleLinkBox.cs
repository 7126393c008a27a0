/*
 * Lays module buttons out by level. ModuleLinkBox creates ModuleLevelBox children on demand, each
 * tagged with its level number, and places each new ModuleButton inside the box whose id matches
 * the module's level.
 */
using System.Collections.Generic;
using Build;
using PanelScripts;
using UnityEngine;

namespace ItemsScripts
{
    public class ModuleLevelBox : MonoBehaviour
    {
        public int id;
    }
    public class ModuleLinkBox: MonoBehaviour
    {
        public int id;
        public int maxLevel;
        public GameObject moduleLevelBox;
        public GameObject moduleButton;
        
        // 排序用切层
        public List<GameObject> moduleLevelBoxGameObjects;

        public GameObject PutModuleButton(PanelScripts.ModulePosition modulePosition)
        {
            // Boxes are added up to the requested level. For example, maxLevel 0 and level 2
            // create boxes 1 and 2, and later calls for level 1 or 2 reuse them.
            while (maxLevel < modulePosition.level)
            {
                maxLevel++;
                GameObject obj = Instantiate(
                    moduleLevelBox,
                    Vector3.up,  
                    Quaternion.identity  
                );
                obj.transform.SetParent(this.transform, false);
                obj.GetComponent<ModuleLevelBox>().id = maxLevel;
                moduleLevelBoxGameObjects.Add(obj);
            }

            // A level that has no box, such as 0 or below when maxLevel starts at 0, makes Find
            // return null here.
            GameObject parentBox = moduleLevelBoxGameObjects.Find((t) => t.GetComponent<ModuleLevelBox>().id == modulePosition.level);
            GameObject returnGameObject = Instantiate(
                moduleButton,
                Vector3.up,  
                Quaternion.identity  
            );
            returnGameObject.transform.SetParent(parentBox.transform, false);
            returnGameObject.GetComponent<ModuleButton>().SetValue(modulePosition);
            return returnGameObject;
        }
    }
}
