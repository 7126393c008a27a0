/*
 * Edits one module: its name, its description, its relations to other modules of the same project,
 * and its fields. New and UpdateSetDataBool only set flags. Update then does the work: it creates
 * the module on one frame, and on a later frame fills the inputs and spawns one relation row and
 * one field row per stored record. Edits are saved on each change, and new relations and fields
 * appear as rows straight away. Leaving, or confirming a delete, switches back to the project
 * content panel and destroys this panel's clone.
 */
using System.Collections.Generic;
using ItemsScripts;
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace PanelScripts
{
    public class ModuleContentPanel : Panel
    {
        private ModuleObject _moduleObject;
        public GameObject nameInput;
        public GameObject descriptionInput;

        public GameObject moduleRelation;
        public GameObject moduleRelationsBox;
        public List<RelationObject> moduleRelations;

        public GameObject moduleField;
        public GameObject moduleFieldBox;

        public List<Dropdown.OptionData> dropdownModuleList;
        private List<ModuleObject> _moduleObjects;

        private bool _deleteWindowShow;


        /// <summary>
        /// Pending-work flags: they are set by New or UpdateSetDataBool and cleared by Update, so
        /// the work runs on the next frame.
        /// </summary>
        private bool _createNewModuleBool, _setDataBool;
        private int _moduleId;
        private int _projectId;

        public void Start()
        {
            InitPanel();
        }

        /// <summary>
        /// New sets both flags. Update creates the module and returns on the first frame, then
        /// fills the form from that new object on the following frame.
        /// </summary>
        public void New(int projectId)
        {
            _projectId = projectId;
            _createNewModuleBool = true;
            _setDataBool = true;
        }

        public void UpdateSetDataBool(ModuleObject moduleObject)
        {
            _moduleObject = moduleObject;
            _setDataBool = true;
        }

        public void Update()
        {
            if (_createNewModuleBool)
            {
                _moduleObject = Module.New(_projectId);
                _createNewModuleBool = false;
                return;
            }
            if (_setDataBool)
            {
                SetData();
                _setDataBool = false;
            }
        }

        private void SetData()
        {
            nameInput.GetComponent<InputField>().text = _moduleObject.name;
            descriptionInput.GetComponent<InputField>().text = _moduleObject.description;
            // Index 0 is a placeholder, so module i of _moduleObjects sits at dropdown index i +
            // 1. Each relation row receives both lists.
            dropdownModuleList = new List<Dropdown.OptionData>
            {
                new Dropdown.OptionData() {text = "choose module"}
            };
            _moduleObjects = Project.GetModuleList(_moduleObject.projectId);
            _moduleObjects.ForEach(t =>
            {
                dropdownModuleList.Add(new Dropdown.OptionData() { text = t.name });
            });
            // Rows are added to the boxes without removing existing children, so each SetData call
            // adds a full set of rows.
            moduleRelations = Module.GetRelations(_moduleObject.id);
            moduleRelations.ForEach(relationObject =>
            {
                Instantiate(
                    moduleRelation,
                    Vector3.up,
                    Quaternion.identity,
                    moduleRelationsBox.transform
                ).GetComponent<ModuleRelation>().SetData(relationObject, _moduleObject.id, dropdownModuleList, _moduleObjects);
            });
            var fieldObjects = Module.GetFields(_moduleObject.id);
            fieldObjects.ForEach(fo =>
            {
                Instantiate(
                    moduleField,
                    Vector3.up,
                    Quaternion.identity,
                    moduleFieldBox.transform
                ).GetComponent<ModuleField>().SetData(fo);
            });

        }

        /// <summary>
        /// Copies both inputs into the object and saves the whole module on every call.
        /// </summary>
        public void OnChange()
        {
            _moduleObject.name = nameInput.GetComponent<InputField>().text;
            _moduleObject.description = descriptionInput.GetComponent<InputField>().text;
            Module.Save(_moduleObject);
        }

        public void OnNewRelationClick()
        {
            // The relation is created in storage before its row is shown, so the row gets a record
            // that already exists.
            var relationObject = Relation.New(_moduleObject.id, _moduleObject.projectId);
            Instantiate(
                moduleRelation,
                Vector3.up,
                Quaternion.identity,
                moduleRelationsBox.transform
            ).GetComponent<ModuleRelation>().SetData(relationObject, _moduleObject.id, dropdownModuleList, _moduleObjects);
        }

        public void OnNewFieldClick()
        {
            var fieldObject = Field.New(_moduleObject.id);
            Instantiate(
                moduleField,
                Vector3.up,
                Quaternion.identity,
                moduleFieldBox.transform
            ).GetComponent<ModuleField>().SetData(fieldObject);
        }

        public void OnExitClick()
        {
            // CutAndRelease destroys this panel's clone. The project content panel is then filled
            // with the module's project, read fresh from storage.
            var newPanel = cutPanelScript.CutAndRelease(cutPanelScript.projectContentPanel);
            var po = Project.Find(_moduleObject.projectId);
            newPanel.GetComponent<ProjectContentPanel>().SetData(po);
        }

        public void OnDeleteClick()
        {
            _deleteWindowShow = true;
        }

        /// <summary>
        /// OnGUI runs for every GUI event, so the font and window height are reapplied on each
        /// call. The confirmation window uses id 0 and a fixed 400 by 120 rectangle.
        /// </summary>
        private void OnGUI()
        {
            InitGui();
            GUI.skin.window.fixedHeight = 120;
            if (_deleteWindowShow)
            {
                GUI.Window(0, new Rect(312, 300, 400, 120), DeleteWindow, "");
            }
        }

        private void DeleteWindow(int windowId)
        {
            GUI.Label(new Rect(20, 20, 360, 40), "Delete " + _moduleObject.name + " ?");
            if (GUI.Button(new Rect(10, 70, 150, 40), "No"))
            {
                _deleteWindowShow = false;
            }
            if (GUI.Button(new Rect(240, 70, 150, 40), "Yes"))
            {
                // The module is deleted first. Its projectId, still held in _moduleObject, is then
                // used to reload the project panel.
                Module.Delete(_moduleObject);
                var newPanel = cutPanelScript.CutAndRelease(cutPanelScript.projectContentPanel);
                newPanel.GetComponent<ProjectContentPanel>().SetData(Project.Find(_moduleObject.projectId));
            }
            // A drag rectangle far larger than the window makes the whole window draggable.
            GUI.DragWindow(new Rect(0, 0, 10000, 10000));
        }
    }
}
