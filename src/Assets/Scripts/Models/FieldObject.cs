/*
 * Serializable data holders for one field row and for arrays or lists of them. FieldsObject wraps
 * an array because JsonUtility cannot serialize a bare top-level array.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    [System.Serializable]
    public class FieldObject
    {
        public int id;
        public int moduleId;
        public string name;
        public string description;
        public Field.TypeEnum type;

        public Field.BuildEnum build;

        public DateTime createdAt;
        public DateTime updatedAt;
    }

    [System.Serializable]
    public class FieldsObject
    {
        public FieldObject[] fieldObjects;
    }

    [System.Serializable]
    public class FieldCollection
    {
        public List<FieldObject> fieldObjects;
    }
}
