/*
 * Shows one project: its editable name and source path, a build-mode dropdown, and a diagram where
 * modules are grouped into link boxes by their relations and joined by lines. SetData rebuilds the
 * diagram from the database, with GetLevelBox assigning each module a group and a level, and
 * Update redraws the lines every frame. A build runs Main.StartBuild on a separate thread that
 * only sets flags. Update, on the main thread, turns those flags and the queued textObjects into
 * UI changes.
 */
using System.Collections.Generic;
using System.Threading;
using Build.Laravel;
using ItemsScripts;
using Mono.Data.Sqlite;
using Build;
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace PanelScripts
{
    public class ProjectContentPanel : Panel
    {
        public int id;

        public ProjectObject projectObject;

        public GameObject nameGameObject;

        /// <summary>
        /// Set by the Delete button. While it is true, OnGUI draws the confirmation window.
        /// </summary>
        private bool _deleteWindowShow = false;

        /**
     * 模块关系 开始
     */
        public GameObject moduleLinkBox;

        /// <summary>
        /// Parent of every link box and line. SetData destroys all of its children before
        /// rebuilding.
        /// </summary>
        public GameObject moduleLinkBoxContainer;

        public GameObject moduleLevelBox;

        /// <summary>
        /// Prefab for a connector line, which Update positions, rotates and stretches.
        /// </summary>
        public GameObject lineGameObject;

        /// <summary>
        /// Link boxes created so far, looked up by their ModuleLinkBox id in GetLinkGameObject.
        /// </summary>
        private List<GameObject> _linkGameObjects;

        private List<GameObject> _moduleButtons;

        /// <summary>
        /// One entry per relation that has a target module, pairing the two buttons with the line
        /// between them.
        /// </summary>
        private List<LinePosition> _linePositions;

        /**
     * 模块关系 结束
     */
        public enum BuildEnum
        {
            /// <summary>
            /// Dropdown index 0 is full build and index 1 is incremental build. Values are cast
            /// directly to and from the dropdown index.
            /// </summary>
            FullBuild,
            IncrementBuild
        }

        public GameObject buildDropdown;

        public GameObject srcInputPanel;

        public GameObject srcInputGameObject;

        public GameObject buildMessagePanel;

        public GameObject buildMessageBox;

        /// <summary>
        /// Build messages waiting to be shown. Update drains and empties this list each frame.
        /// </summary>
        public List<TextObject> textObjects;

        public GameObject completeButtonGameObject;

        /// <summary>
        /// Set on the build thread and consumed by Update, which shows the complete button and then
        /// clears the flag.
        /// </summary>
        private bool _completeShowBool = false;

        /// <summary>
        /// Set on the build thread after a DirectoryError. Update then reopens the source path
        /// panel.
        /// </summary>
        private bool _srcInputPanelBool = false;

        public GameObject buildMessageVertical;

        private Scrollbar _buildMessageVerticalScrollbar;

        public GameObject infoTextGameObject, warmTextGameObject, successTextGameObject, dangerTextGameObject;

        /// <summary>
        /// Builder for the current run, created in StartBuild and used by the worker thread.
        /// </summary>
        private Main _build;

        /// <summary>
        /// Caches the scrollbar and creates the message list, which must exist before Update drains
        /// it.
        /// </summary>
        public void Start()
        {
            InitPanel();
            _buildMessageVerticalScrollbar = buildMessageVertical.GetComponent<Scrollbar>();
            textObjects = new List<TextObject>();
        }

        public void SetData(ProjectObject initProjectObject)
        {
            // Removes the old link boxes and lines; Unity destroys them at the end of the frame.
            // The lists are then reset so nothing still refers to them.
            foreach (Transform moduleBoxTransform in moduleLinkBoxContainer.transform)
                Destroy(moduleBoxTransform.gameObject);
            
            _linkGameObjects = new List<GameObject>();
            _moduleButtons = new List<GameObject>();
            _linePositions = new List<LinePosition>();

            projectObject = initProjectObject;
            id = projectObject.id;
            nameGameObject.GetComponent<InputField>().text = projectObject.name;

            // A project with no source path starts on full build, whose path panel asks for one.
            // Otherwise the dropdown starts on incremental build.
            if (string.IsNullOrEmpty(projectObject.src))
            {
                buildDropdown.GetComponent<Dropdown>().value = (int) BuildEnum.FullBuild;
            }
            else
            {
                buildDropdown.GetComponent<Dropdown>().value = (int) BuildEnum.IncrementBuild;
            }

            List<ModulePosition> levelModule = GetLevelBox();

            // Each module's button goes into the link box of its group, and that box is created on
            // first use.
            foreach (ModulePosition modulePosition in levelModule)
            {
                GameObject moduleLinkGameObject = GetLinkGameObject(modulePosition.link);
                GameObject moduleButton = moduleLinkGameObject.GetComponent<ModuleLinkBox>().PutModuleButton(modulePosition);
                _moduleButtons.Add(moduleButton);
            }

            SqLiteHelp sqLiteHelp = new SqLiteHelp();

            // Lines are drawn only for relations that name a target module (aimModuleId not 0).
            // Both ends are found among the buttons just created, by module id, so this must run
            // after the button loop.
            foreach(RelationObject relationObject in Relation.GetListFromSqLiteDataReader(sqLiteHelp.ReadSpecificData("relations", "project_id", projectObject.id.ToString()),0))
            {
                if (relationObject.aimModuleId != 0)
                    _linePositions.Add(new LinePosition
                    {
                        StartGameObject = _moduleButtons.Find(t => t.GetComponent<ModuleButton>().modulePosition.id == relationObject.moduleId),
                        EndGameObject = _moduleButtons.Find(t=>t.GetComponent<ModuleButton>().modulePosition.id == relationObject.aimModuleId),
                        Line = Instantiate(lineGameObject, Vector3.up, Quaternion.identity, moduleLinkBoxContainer.transform)
                    });
            }

            sqLiteHelp.CloseSqlConnection();
        }

        /// <summary>
        /// Gives every module of the project a group (link) and a level. Each module starts alone
        /// in its own group at level 1. Each relation of a module then either pulls the module into
        /// its target's group, or pulls an ungrouped target into the module's group, shifting the
        /// level by GetLevelVariation. A relation between two already-grouped modules changes
        /// nothing. Finally, levels are raised per group until none is below 1.
        /// </summary>
        private List<ModulePosition> GetLevelBox()
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            List<ModuleObject> allModuleObject = Project.GetModuleList(projectObject.id);
            List<ModulePosition> modulePositions = new List<ModulePosition>();

            foreach (ModuleObject moduleObject in allModuleObject)
            {
                var modulePosition = new ModulePosition
                {
                    id = moduleObject.id,
                    name = moduleObject.name,
                    description = moduleObject.description,
                    link = moduleObject.id,
                    level = 1,
                    independent = true
                };
                modulePositions.Add(modulePosition);
            }

            modulePositions.ForEach(mp =>
            {
                foreach (RelationObject relationObject in Relation.GetListFromSqLiteDataReader(
                    sqLiteHelp.ReadSpecificData("relations", "module_id", mp.id.ToString()), mp.id))
                {
                    ModulePosition aimModulePosition = modulePositions.Find(t => t.id == relationObject.aimModuleId);
                    if (aimModulePosition != null)
                    {
                        // Example: module A (id 1) has a HasMany relation to B (id 2), and both
                        // are ungrouped. A takes link 2 and level 1 + (-1) = 0, and B is marked
                        // grouped. The final loop finds A at 0 and raises both modules, giving A
                        // level 1 and B level 2.
                        if (mp.independent)
                        {
                            mp.independent = false;
                            mp.link = aimModulePosition.link;
                            mp.level = aimModulePosition.level + GetLevelVariation(relationObject.type);
                            if (aimModulePosition.independent)
                            {
                                modulePositions.ForEach(it =>
                                {
                                    if (it.id == aimModulePosition.id)
                                        it.independent = false;
                                });
                            }
                        }
                        else if (aimModulePosition.independent)
                        {
                            // Here mp is already grouped but the target is not, so the target
                            // joins mp's group with the level step applied in reverse. For
                            // example, a BelongsTo target ends up one level below mp.
                            modulePositions.ForEach(it =>
                            {
                                if (it.id == aimModulePosition.id)
                                {
                                    it.independent = false;
                                    it.link = mp.link;
                                    it.level = mp.level - GetLevelVariation(relationObject.type);
                                }
                            });
                        }
                    }
                }
            });

            sqLiteHelp.CloseSqlConnection();

            // While any module is below level 1, every module sharing its link is raised by one,
            // which keeps the group's relative levels. For example, levels 0 and 1 in one group
            // become 1 and 2.
            ModulePosition addModulePosition = modulePositions.Find(t => t.level < 1);
            while (addModulePosition != null)
            {
                modulePositions.ForEach(t =>
                {
                    if (t.link == addModulePosition.link)
                        t.level++;
                });
                addModulePosition = modulePositions.Find(t => t.level < 1);
            }

            return modulePositions;
        }

        /// <summary>
        /// Level step from a relation's target to its source. BelongsTo puts the source one level
        /// higher than the target, HasMany and HasOne one level lower, and every other type on the
        /// same level.
        /// </summary>
        private int GetLevelVariation(Relation.TypeEnum type)
        {
            switch (type)
            {
                case Relation.TypeEnum.BelongsTo:
                    return 1;
                case Relation.TypeEnum.HasMany:
                    return -1;
                case Relation.TypeEnum.BelongsToMany:
                    return 0;
                case Relation.TypeEnum.HasOne:
                    return -1;
                case Relation.TypeEnum.HasOneThrough:
                    return 0;
                case Relation.TypeEnum.HasManyThrough:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the link box for linkId. On the first request for that id it creates the box
        /// under the container and registers it, so each group gets one box.
        /// </summary>
        private GameObject GetLinkGameObject(int linkId)
        {
            GameObject moduleLinkGameObject = _linkGameObjects.Find(t =>
                t.GetComponent<ModuleLinkBox>().id == linkId
            );
            if (moduleLinkGameObject == null)
            {
                moduleLinkGameObject = Instantiate(moduleLinkBox, Vector3.up, Quaternion.identity);
                moduleLinkGameObject.transform.SetParent(moduleLinkBoxContainer.transform, false);
                moduleLinkGameObject.GetComponent<ModuleLinkBox>().id = linkId;
                _linkGameObjects.Add(moduleLinkGameObject);
            }

            return moduleLinkGameObject;
        }

        public void OnExitClick()
        {
            cutPanelScript.CutAndRelease(cutPanelScript.projectListPanel);
        }

        /// <summary>
        /// Each edit to the name field is written straight to the project record.
        /// </summary>
        public void OnNameChanged()
        {
            projectObject.name = nameGameObject.GetComponent<InputField>().text;
            Project.Update(projectObject);
        }

        /// <summary>
        /// Saves the source path on every change, in the same way as the name field.
        /// </summary>
        public void OnSrcChanged()
        {
            projectObject.src = srcInputGameObject.GetComponent<InputField>().text;
            Project.Update(projectObject);
        }

        public void OnDeleteClick()
        {
            _deleteWindowShow = true;
        }

        /// <summary>
        /// Draws the delete confirmation as an IMGUI window on each GUI pass while the flag is set.
        /// The fixed height matches the 120-pixel window rect.
        /// </summary>
        private void OnGUI()
        {
            InitGui();
            GUI.skin.window.fixedHeight = 120;
            if (_deleteWindowShow)
                GUI.Window(0, new Rect(312, 300, 400, 120), DeleteWindow, "");
        }

        /// <summary>
        /// Runs on the main thread each frame. It repositions every relation line, shows queued
        /// build messages, then applies the flags set by the build thread.
        /// </summary>
        private void Update()
        {
            _linePositions.ForEach(t =>
            {
                Vector3 start;
                Vector3 end;
                int startLevel = t.StartGameObject.GetComponent<ModuleButton>().modulePosition.level;
                int endLevel = t.EndGameObject.GetComponent<ModuleButton>().modulePosition.level;
                // The offsets attach the line to the button edges. When the start level is lower,
                // the line runs from the start's right side (+125) to the end's left side (-125);
                // equal levels join both right sides (+135); a higher start level mirrors the
                // first case.
                if (startLevel < endLevel)
                {
                    start = t.StartGameObject.transform.position + new Vector3(125,0);
                    end = t.EndGameObject.transform.position + new Vector3(-125,0);
                }
                else if (startLevel == endLevel)
                {
                    start = t.StartGameObject.transform.position + new Vector3(135,0);
                    end = t.EndGameObject.transform.position + new Vector3(135,0);
                }
                else
                {
                    start = t.StartGameObject.transform.position + new Vector3(-125,0);
                    end = t.EndGameObject.transform.position + new Vector3(125,0);
                }
                // The line sits at start, its right axis points toward end, and its width becomes
                // the distance between the two points, with a fixed height of 25.
                t.Line.transform.position = start;
                Vector3 rotate = (end - t.Line.transform.position).normalized;
                t.Line.transform.right = rotate;
                t.Line.GetComponent<RectTransform>().sizeDelta = new Vector2((end - start).magnitude, 25);
            });

            // Messages are shown in order, each using the prefab for its type (unknown types use
            // the info prefab). The scrollbar is reset to 0 after each message.
            while (textObjects.Count > 0)
            {
                TextObject textObject = textObjects[0];
                GameObject textGameObject;
                switch (textObject.typeEnum)
                {
                    case TextObject.TypeEnum.Info:
                        textGameObject = infoTextGameObject;
                        break;
                    case TextObject.TypeEnum.Warm:
                        textGameObject = warmTextGameObject;
                        break;
                    case TextObject.TypeEnum.Success:
                        textGameObject = successTextGameObject;
                        break;
                    case TextObject.TypeEnum.Danger:
                        textGameObject = dangerTextGameObject;
                        break;
                    default:
                        textGameObject = infoTextGameObject;
                        break;
                }
                GameObject newTextObject = Instantiate(textGameObject, Vector3.up, Quaternion.identity,
                    buildMessageBox.transform);
                newTextObject.GetComponent<Text>().text = textObject.text;
                _buildMessageVerticalScrollbar.value = 0;
                
                textObjects.Remove(textObject);
            }

            if (_completeShowBool)
            {
                completeButtonGameObject.SetActive(true);
                _completeShowBool = false;
            }

            if (_srcInputPanelBool)
            {
                srcInputPanel.SetActive(true);
                _srcInputPanelBool = false;
            }
        }

        /// <summary>
        /// Yes deletes the project and returns to the project list, while No only hides the window.
        /// The whole window area acts as a drag handle.
        /// </summary>
        private void DeleteWindow(int windowId)
        {
            GUI.Label(new Rect(20, 20, 360, 40), "Delete " + projectObject.name + " ?");
            if (GUI.Button(new Rect(10, 70, 150, 40), "No"))
            {
                _deleteWindowShow = false;
            }

            if (GUI.Button(new Rect(240, 70, 150, 40), "Yes"))
            {
                Project.Delete(projectObject);

                cutPanelScript.CutAndRelease(cutPanelScript.projectListPanel);
            }

            GUI.DragWindow(new Rect(0, 0, 10000, 10000));
        }

        /// <summary>
        /// Full build first shows the source path panel, whose confirm button calls
        /// OnFullBuildClick. Incremental build starts at once.
        /// </summary>
        public void OnBuildClick()
        {
            BuildEnum value = (BuildEnum) buildDropdown.GetComponent<Dropdown>().value;
            switch (value)
            {
                case BuildEnum.FullBuild:
                    srcInputPanel.SetActive(true);
                    break;
                case BuildEnum.IncrementBuild:
                    StartBuild(false);
                    break;
                default:
                    break;
            }
        }

        public void OnFullBuildClick()
        {
            StartBuild(true);
        }

        /// <summary>
        /// Hides the path panel, shows an emptied message panel, and runs Main.StartBuild on a new
        /// thread so the UI keeps updating during the build. A new Main is created for each build.
        /// </summary>
        private void StartBuild(bool fullBuild = false)
        {
            srcInputPanel.SetActive(false);
            buildMessagePanel.SetActive(true);
            
            foreach (Transform moduleBoxTransform in buildMessageBox.transform)
                Destroy(moduleBoxTransform.gameObject);
            
            _build = new Main();
            _build.Init(projectObject.id,fullBuild);
            new Thread(new ThreadStart(ThreadBuildProject)).Start();
        }

        /// <summary>
        /// Runs on the worker thread and only sets flags. Success and OsError both reveal the
        /// complete button, DirectoryError reopens the source path panel, and other results leave
        /// the panels as they are.
        /// </summary>
        private void ThreadBuildProject()
        {
            switch (_build.StartBuild())
            {
                case Main.ResponseStatusEnum.Success:
                    _completeShowBool = true;
                    break;
                case Main.ResponseStatusEnum.OsError:
                    _completeShowBool = true;
                    break;
                case Main.ResponseStatusEnum.DirectoryError:
                    _srcInputPanelBool = true;
                    break;
                default:
                    break;
            }
        }

        public void OnFullCancelClick()
        {
            srcInputPanel.SetActive(false);
            buildMessagePanel.SetActive(false);
        }

        public void OnCompleteClick()
        {
            completeButtonGameObject.SetActive(false);
            buildMessagePanel.SetActive(false);
            // Switching the dropdown to incremental means the next build click skips the path
            // panel.
            buildDropdown.GetComponent<Dropdown>().value = (int) BuildEnum.IncrementBuild;
        }

        public void OnCreateModuleClick()
        {
            // Switches to the module editor and starts a new module for this project.
            cutPanelScript.Cut(cutPanelScript.moduleContentPanel).GetComponent<ModuleContentPanel>().New(projectObject.id);
        }
    }
}
