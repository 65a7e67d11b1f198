using System;
using UnityEngine;

/// <summary>
/// Only valid on fields; it carries a display name and a dirty flag for inspector drawing.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PropertyInspectorAttribute : PropertyAttribute
{
    public PropertyInspectorAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
    public bool IsDirty { get; set; }
}
