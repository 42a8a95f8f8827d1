// Stand-in for Unity's editor serialization (UnityEditor): a property found by its field's name
// holds a new value until ApplyModifiedProperties writes it to the target's field.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    public class SerializedObject
    {
        readonly Object target;
        readonly Dictionary<string, SerializedProperty> properties = new Dictionary<string, SerializedProperty>();

        public SerializedObject(Object obj)
        {
            target = obj;
        }

        public SerializedProperty FindProperty(string propertyPath)
        {
            if (!properties.TryGetValue(propertyPath, out var property))
            {
                var field = target.GetType().GetField(propertyPath, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                property = properties[propertyPath] = new SerializedProperty { field = field, floatValue = (float)field.GetValue(target) };
            }
            return property;
        }

        public void ApplyModifiedProperties()
        {
            foreach (var property in properties.Values)
                property.field.SetValue(target, property.floatValue);
        }
    }

    public class SerializedProperty
    {
        internal FieldInfo field;
        public float floatValue;
    }
}
