/*
 * Fills fields marked with AutoBind on a component by finding objects with the same name under its
 * GameObject. GetFields picks the marked fields of a supported type. TraverseChild walks the
 * hierarchy depth-first and reports each descendant's slash-separated path. Bind matches each
 * field to the first descendant whose name equals the field name, then assigns the GameObject,
 * Transform or component found at that path through reflection. Problems are reported through
 * Debuger.LogError rather than thrown, so a field that finds no match keeps its current value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class AutoBind : Attribute
{
    /// <summary>
    /// Marks a field with no extra data, so the field name alone decides which child it binds to.
    /// </summary>
    public AutoBind()
    {
    }

    // Some fields also give their path and kind; Bind matches fields by name and type.
    public AutoBind(string path, AutoBindAttribute.eBindType bindType = AutoBindAttribute.eBindType.GAME_OBJECT)
    {
    }

    /// <summary>
    /// Holds one field's pending binding: path stays null until TraverseChild finds a matching
    /// child, and a non-null path makes any later match a duplicate.
    /// </summary>
    public class AutoBindField
    {
        public string fieldName;
        public Type fieldType;
        public string path;
    }

    /// <summary>
    /// Returns a map from field name to type for every instance field, public or not, that carries
    /// AutoBind and is a GameObject, Transform or Component subclass; other marked fields are
    /// logged and left out.
    /// </summary>
    public static Dictionary<string, Type> GetFields(Type type)
    {
        Dictionary<string, Type> binds = new Dictionary<string, Type>();
        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            foreach (var attr in field.GetCustomAttributes(true))
            {
                var attrBind = attr as AutoBind;
                if (attrBind != null)
                {
                    string fieldName = field.Name;
                    if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform) || field.FieldType.IsSubclassOf(typeof(Component)))
                    {
                        binds.Add(fieldName, field.FieldType);
                    }
                    else
                    {
                       Debuger.LogError("Can Process Type " + field.FieldType);
                    }
                }
            }
        }
        return binds;
    }

    /// <summary>
    /// Visits descendants depth-first and passes each one's path relative to the root and its own
    /// name; a child Button under Panel gives "Panel/Button" and "Button".
    /// </summary>
    private static void TraverseChild(Transform go, string path, Action<string, string> callback)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            string name = string.IsNullOrEmpty(path) ? child.name : path + "/" + child.name;
            callback(name, child.name);
            // A child whose name starts with an underscore is still reported, but its descendants
            // are not visited, so no field can bind to anything inside it.
            if (!child.name.StartsWith("_"))
            {
                TraverseChild(child, name, callback);
            }
        }
    }

    /// <summary>
    /// Uses the static type T, so fields declared only on a subclass of T are not seen when the
    /// component is passed as T.
    /// </summary>
    public static void Bind<T>(T go) where T:Component
    {
        Bind(typeof(T), go.gameObject);
    }

    public static void Bind(Type type, GameObject go)
    {
        Dictionary<string, AutoBindField> fieldBinds = new Dictionary<string, AutoBindField>();

        foreach (var item in GetFields(type))
        {
            fieldBinds.Add(item.Key, new AutoBindField(){ fieldName = item.Key, fieldType = item.Value});
        }

        // Only the first descendant with a given name is kept; the path is recorded rather than
        // the Transform, and it is resolved again below.
        TraverseChild(go.transform, string.Empty, (path, name) =>
        {
            if (fieldBinds.ContainsKey(name))
            {
                AutoBindField bindField = fieldBinds[name];
                if (bindField.path != null)
                {
                    Debuger.LogError("Duplicate AutoBind Item : " + name);
                }
                else
                {
                    bindField.path = path;
                }
            }
        });

        foreach (var item in fieldBinds)
        {
            // Fields that matched no descendant are logged and skipped, keeping their current
            // value.
            if (string.IsNullOrEmpty(item.Value.path))
            {
                Debuger.LogError("Cannot Found " + item.Key);
                continue;
            }

            Transform target = go.transform.Find(item.Value.path);
            if (target != null)
            {
                // The fields are written on the component of this type that GetComponent returns
                // from the root, which is the first such component if there are several.
                Component comp = go.GetComponent(type);
                FieldInfo field = type.GetField(item.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                if (item.Value.fieldType == typeof(GameObject))
                {
                    field.SetValue(comp, target.gameObject);
                }
                else if (item.Value.fieldType == typeof(Transform))
                {
                    field.SetValue(comp, target);
                }
                else if (item.Value.fieldType.IsSubclassOf(typeof(Component)))
                {
                    Component tmpComp = target.GetComponent(item.Value.fieldType);
                    // A missing component is logged, and the field is still set, to null.
                    if (tmpComp == null)
                    {
                        Debuger.LogError("Can't Get Component " + item.Value.fieldType + " On " + item.Value.path);
                    }
                    field.SetValue(comp, tmpComp);
                }
            }
        }
    }
}
