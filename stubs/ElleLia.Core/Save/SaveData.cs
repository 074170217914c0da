// Replacement of the maker's save framework, data side: the id of a saved element and the assets
// that describe a save file (its name and version) and the database of elements.
using System;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public class SaveContainerElementRef
    {
        [SerializeField] private string _id;

        public string Id => _id;
    }

    public class SaveFileDefinitionSO : ScriptableObject
    {
        [SerializeField] private string _fileName;
        [SerializeField] private int _version;

        public string FileName => _fileName;
        public int Version => _version;
    }

    public class SaveElementsDatabaseSO : ScriptableObject { }
}
