/*
 * Copies a component's settings by reflection. CopyComponent adds a component of the original's
 * runtime type to another object, then CopyComponentValues copies onto it the public instance
 * fields and the readable, writable, non-indexed properties that the runtime type itself declares.
 * Members inherited from base classes are not copied. A null or destroyed source, target or
 * destination makes both methods do nothing, and CopyComponent then returns null.
 */
using System.Reflection;
using UnityEngine;

public static class CopyComponentExtentions
{
    //Copies the settings that the component's own type declares
    public static void CopyComponentValues<T>(this T source, T target) where T : Component
    {
        if (source != null && target != null)
        {
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (var field in source.GetType().GetFields(flags))
            {
                // Values are assigned as they are, so a list or other reference ends up shared by
                // both components.
                field.SetValue(target, field.GetValue(source));
            }
            foreach (var property in source.GetType().GetProperties(flags))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }
    }

    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        T copy = null;
        if (original != null && destination != null)
        {
            copy = destination.AddComponent(original.GetType()) as T;
            original.CopyComponentValues(copy);
        }
        return copy;
    }
}
