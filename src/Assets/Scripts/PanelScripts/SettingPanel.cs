/*
 * Edits the application settings: author name, program language, module relation type, and a list
 * of default fields. Data is loaded on the first Update after Start into the input controls, plus
 * one DefaultField box per field. Every change edits the cached Setting, and SaveSetting then
 * writes all of it again, with the default fields serialized as JSON. maxId supplies ids for
 * fields added here.
 */
using System.Collections.Generic;
using System.Linq;
using ItemsScripts;
using Models;
using UnityEngine;
using UnityEngine.UI;
using static ItemsScripts.DefaultField;

namespace PanelScripts
{
    public class SettingPanel : Panel
    {
        public GameObject authorNameGameObject;

        public GameObject programLanguageGameObject, moduleRelationTypeGameObject;

        public GameObject moduleFieldBoxGameObject;

        public GameObject defaultFieldBox;

        public List<GameObject> defaultFieldList;

        /// <summary>
        /// Highest default field id seen so far. OnCreateFieldClick increments it, so each new
        /// field gets an id above every loaded one.
        /// </summary>
        public int maxId;

        private Setting _setting;

        /// <summary>
        /// Set in Start so that SetData runs once on the next Update. An immediate layout rebuild
        /// follows, so the new boxes are placed in the same frame.
        /// </summary>
        private bool _setSettingDataBool = false;

        public void Start()
        {
            InitPanel();
            _setSettingDataBool = true;
        }

        public void Update()
        {
            if (_setSettingDataBool)
            {
                SetData();
                _setSettingDataBool = false;
                LayoutRebuilder.ForceRebuildLayoutImmediate(gameObject.GetComponent<RectTransform>());
            }
        }

        private void SetData()
        {
            _setting = Setting.Get();

            authorNameGameObject.GetComponent<InputField>().text = _setting.authorName ?? "";
            // Dropdown indices are taken directly from the enum values, so the option order must
            // match the enum order.
            programLanguageGameObject.GetComponent<Dropdown>().value = (int) _setting.programLanguage;
            moduleRelationTypeGameObject.GetComponent<Dropdown>().value = (int) _setting.moduleRelationType;

            foreach (FieldObject fieldObject in _setting.defaultFields)
            {
                GameObject instantiateBox = Instantiate(moduleFieldBoxGameObject, Vector3.up, Quaternion.identity);
                instantiateBox.transform.SetParent(defaultFieldBox.transform, false);
                defaultFieldList.Add(instantiateBox.GetComponent<DefaultField>().SetValue(fieldObject));
                if (maxId < fieldObject.id)
                    maxId = fieldObject.id;
            }
        }

        public void OnExitClick()
        {
            cutPanelScript.Cut(cutPanelScript.menuPanel);
        }


        /// <summary>
        /// Updates every default field with this id (none if nothing matches), and saves the whole
        /// setting either way.
        /// </summary>
        public void UpdateModuleFieldName(int moduleFieldBoxId, string newName)
        {
            for (int i = 0; i < _setting.defaultFields.Length; i++)
            {
                if (_setting.defaultFields[i].id == moduleFieldBoxId)
                    _setting.defaultFields[i].name = newName;
            }

            SaveSetting();
        }

        public void UpdateModuleFieldDescription(int moduleFieldBoxId, string newDescription)
        {
            for (int i = 0; i < _setting.defaultFields.Length; i++)
            {
                if (_setting.defaultFields[i].id == moduleFieldBoxId)
                    _setting.defaultFields[i].description = newDescription;
            }

            SaveSetting();
        }

        public void UpdateModuleFieldType(int moduleFieldBoxId, Field.TypeEnum newType)
        {
            for (int i = 0; i < _setting.defaultFields.Length; i++)
            {
                if (_setting.defaultFields[i].id == moduleFieldBoxId)
                    _setting.defaultFields[i].type = newType;
            }

            SaveSetting();
        }

        /// <summary>
        /// Removes entries with this id by rebuilding the array. The foreach keeps walking the
        /// array it started with, so reassigning defaultFields inside the loop does not disturb it.
        /// </summary>
        public void RemoveModuleFieldBox(int moduleFieldBoxId)
        {
            foreach (FieldObject fieldObject in _setting.defaultFields)
            {
                if (fieldObject.id == moduleFieldBoxId)
                {
                    List<FieldObject> fieldObjects = _setting.defaultFields.ToList();
                    fieldObjects.Remove(fieldObject);
                    _setting.defaultFields = fieldObjects.ToArray();
                }
            }

            SaveSetting();
        }

        /// <summary>
        /// Writes the author name, the enums by member name, and the default fields as JSON wrapped
        /// in FieldsObject, through a new Insert into the settings table.
        /// </summary>
        private void SaveSetting()
        {
            string fieldObjects = JsonUtility.ToJson(new FieldsObject {fieldObjects = _setting.defaultFields});
            var data = new Dictionary<string, string>
            {
                {"author_name", _setting.authorName},
                {"program_language", _setting.programLanguage.ToString()},
                {"module_relation_type", _setting.moduleRelationType.ToString()},
                {"default_fields", fieldObjects}
            };
            SqLiteHelp sqLiteHelp = GetSqLiteHelp();
            sqLiteHelp.Insert("settings", data);
            sqLiteHelp.CloseSqlConnection();
        }

        public void OnProgramLanguageGameObjectChange()
        {
            int value = programLanguageGameObject.GetComponent<Dropdown>().value;
            _setting.programLanguage = (Setting.ProgramLanguageEnum) value;
            SaveSetting();
        }

        public void OnModuleRelationTypeGameObjectChange()
        {
            int value = moduleRelationTypeGameObject.GetComponent<Dropdown>().value;
            _setting.moduleRelationType = (Setting.ModuleRelationTypeEnum) value;
            SaveSetting();
        }

        public void OnAuthorNameGameObjectChange()
        {
            string value = authorNameGameObject.GetComponent<InputField>().text;
            _setting.authorName = value;
            SaveSetting();
        }

        /// <summary>
        /// Adds a box and a blank field with id maxId + 1. Nothing is saved here, so the blank
        /// entry only reaches the database with the next edit that calls SaveSetting.
        /// </summary>
        public void OnCreateFieldClick()
        {
            GameObject newFieldBox = Instantiate(moduleFieldBoxGameObject, Vector3.up, Quaternion.identity);
            newFieldBox.transform.SetParent(defaultFieldBox.transform, false);
            maxId++;
            int fieldBoxId = maxId;
            newFieldBox.GetComponent<DefaultField>().id = fieldBoxId;
            List<FieldObject> fieldObjects = _setting.defaultFields.ToList();
            fieldObjects.Add(new FieldObject {id = fieldBoxId});
            _setting.defaultFields = fieldObjects.ToArray();
        }
    }
}
