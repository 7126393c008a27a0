/*
 * Switches which UI panel is visible. Each panel prefab is cloned once under the scene object
 * named "Canvas", and the clones are kept in a list so that later requests reuse them by name. Cut
 * hides the current clone and keeps it for reuse, while CutAndRelease destroys it first. Both then
 * show the requested panel and return its clone, which callers use to pass data to the new panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutPanel : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject projectListPanel;
    public GameObject settingPanel;
    public GameObject projectContentPanel;
    public GameObject moduleContentPanel;

    /// <summary>
    /// The clone shown last. It is null until Start shows the menu, and again after that clone is
    /// hidden or released.
    /// </summary>
    private GameObject _currentPanel;
    private List<GameObject> _panelList;

    private void Start()
    {
        _panelList = new List<GameObject>();
        Show(menuPanel);
    }

    private GameObject CreatePanel(GameObject panelGameObject)
    {
        // The clone starts inactive. Because SetParent is called with worldPositionStays false,
        // Vector3.up is kept as its local position under the Canvas.
        var newGameObject = Instantiate(panelGameObject, Vector3.up, Quaternion.identity);
        newGameObject.SetActive(false);
        newGameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        _panelList.Add(newGameObject);
        return newGameObject;
    }

    private GameObject Show(GameObject panel)
    {
        foreach (var thisPanel in _panelList)
        {
            // Matching relies on Unity naming a copy as the prefab name plus "(Clone)", so prefab
            // "SettingPanel" matches clone "SettingPanel(Clone)". A renamed clone is not found and
            // would be cloned again.
            if (thisPanel.name == panel.name + "(Clone)")
            {
                SetActiveTrue(thisPanel);
                return thisPanel;
            }
        }

        var newPanel = CreatePanel(panel);
        SetActiveTrue(newPanel);
        return newPanel;
    }

    private void SetActiveTrue(GameObject panel)
    {
        panel.SetActive(true);
        _currentPanel = panel;
        // The project list reloads each time its panel is shown, including when a kept clone is
        // reused.
        if (panel.name == "ProjectListPanel(Clone)")
        {
            panel.GetComponent<PanelScripts.ProjectListPanel>().RefreshProjectList();
        }
    }

    private void Hidden(GameObject panel)
    {
        panel.SetActive(false);
        if (_currentPanel == panel)
        {
            _currentPanel = null;
        }
    }

    private void HiddenAndRelease(GameObject panel)
    {
        panel.SetActive(false);
        // Dropping the clone from the list makes the next Show of the same prefab build a fresh
        // clone.
        _panelList.Remove(panel);
        if (_currentPanel == panel)
        {
            _currentPanel = null;
        }
        Destroy(panel);
    }

    public GameObject Cut(GameObject panel)
    {
        if (_currentPanel != null)
        {
            Hidden(_currentPanel);
        }
        return Show(panel);
    }

    public GameObject CutAndRelease(GameObject panel)
    {
        if (_currentPanel != null)
        {
            HiddenAndRelease(_currentPanel);
        }
        return Show(panel);
    }
}
