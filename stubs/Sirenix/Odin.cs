// Stand-in for Odin Inspector and Serializer: the serialized asset base class and its attribute.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : ScriptableObject { }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OdinSerialize : Attribute { }
}
