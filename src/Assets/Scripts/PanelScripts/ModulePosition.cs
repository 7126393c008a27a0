/*
 * Layout record for one module button: its link group, its level, and whether it is still
 * ungrouped.
 */
namespace PanelScripts
{
    [System.Serializable]
    public class ModulePosition
    {
        public int id;
        public string name;
        public string description;
        public int link;
        public int level;
        public bool independent;
    }
}
