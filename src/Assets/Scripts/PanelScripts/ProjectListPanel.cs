/*
 * Shows the stored projects as a list of buttons and sends the exit and new-project actions to
 * other panels. RefreshProjectList reads the projects table, clears the button container, then
 * adds one button per project.
 */
using System.Collections.Generic;
using ItemsScripts;
using Models;
using UnityEngine;

namespace PanelScripts
{
    public class ProjectListPanel : Panel
    {
        public GameObject projectButtonGameObject;

        public GameObject projectBoxGameObject;

        public List<ProjectObject> projectObjectList;

        // Start is called before the first frame update
        private void Start()
        {
            InitPanel();
        }

        public void RefreshProjectList()
        {
            SqLiteHelp sqLiteHelp = GetSqLiteHelp();
            // The rows are turned into projectObjectList before the connection is closed on the
            // next line.
            projectObjectList = Project.GetListFromSqLiteDataReader(sqLiteHelp.ReadFullTable("projects"));
            sqLiteHelp.CloseSqlConnection();
            // Old buttons are removed first so repeated refreshes don't stack duplicates; Unity's
            // Destroy takes effect at the end of the frame.
            foreach (Transform moduleBoxTransform in projectBoxGameObject.transform)
                Destroy(moduleBoxTransform.gameObject);

            foreach (ProjectObject projectObject in projectObjectList)
            {
                GameObject projectInstantiateButton =
                    Instantiate(projectButtonGameObject, Vector3.up, Quaternion.identity);
                // Passing false keeps the prefab's local transform, so the Vector3.up spawn
                // position doesn't carry over into the container.
                projectInstantiateButton.transform.SetParent(projectBoxGameObject.transform, false);
                projectInstantiateButton.GetComponent<ProjectButton>().SetValue(projectObject);
            }
        }

        public void OnExitClick()
        {
            cutPanelScript.CutAndRelease(cutPanelScript.menuPanel);
        }

        public void OnNewProjectClick()
        {
            ProjectObject projectObject = Project.New();
            cutPanelScript.Cut(cutPanelScript.projectContentPanel).GetComponent<ProjectContentPanel>().SetData(projectObject);
        }
    }
}
