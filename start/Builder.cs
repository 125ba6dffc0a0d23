// The start's helpers for building scenes and prefabs as the Unity editor would have saved them:
// objects with their components, the Inspector fields that link them, and blank placeholders for
// the art and texts the scene would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class B
{
    private static readonly Assembly GameAssembly = typeof(GameController_CS).Assembly;

    /// <summary>A world object.</summary>
    public static GameObject Go(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>A UI object, with a RectTransform.</summary>
    public static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }
    public static T Go<T>(string name, Transform parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button wired in the Inspector to the given handler.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        var go = Ui(name, parent, typeof(Image), typeof(Button));
        var b = go.GetComponent<Button>();
        b.targetGraphic = go.GetComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (label != null) Text("Text", go.transform, label);
        return b;
    }

    /// <summary>Sets an Inspector field, private ones included.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

    private static FieldInfo Field(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }

    /// <summary>
    /// Gives every Inspector field left empty under these roots what the scene would hold there:
    /// a blank sprite, clip or material, an empty text, and for a field that points at another
    /// object, a child object named after the field with that component. Links between the scene's
    /// objects are set by the builders before this runs.
    /// </summary>
    public static void Fill(params GameObject[] roots)
    {
        var queue = new Queue<Component>(roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)));
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            if (c == null || c.GetType().Assembly != GameAssembly) continue;
            foreach (var created in FillFields(c, c)) foreach (var cc in created.GetComponentsInChildren<Component>(true)) queue.Enqueue(cc);
        }
    }

    private static IEnumerable<GameObject> FillFields(object target, Component owner)
    {
        var created = new List<GameObject>();
        for (var t = target.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) continue;
                var value = f.GetValue(target);
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                var filled = Placeholder(f, owner, created);
                if (filled != null) f.SetValue(target, filled);
            }
        return created;
    }

    private static object Placeholder(FieldInfo f, Component owner, List<GameObject> created)
    {
        var type = f.FieldType;
        string name = f.Name.TrimStart('_');
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (type == typeof(Sprite)) return Sprite.Blank(name);
        if (type == typeof(AudioClip)) return AudioClip.Blank(name);
        if (type == typeof(Material)) return new Material((Shader)null) { name = name };
        if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
        if (type == typeof(GameObject)) { var g = Child(name, owner); created.Add(g); return g; }
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(Camera)) return null;
        if (type.Assembly == GameAssembly) return null;
        if (typeof(Transform).IsAssignableFrom(type)) { var g = Child(name, owner); created.Add(g); return g.transform; }
        // A body, collider, animator or audio source the object has is its own; images, texts and
        // the rest are children of their own.
        var own = owner.GetComponent(type);
        if (own != null && (own is Rigidbody2D || own is Collider2D || own is Animator || own is AudioSource)) return own;
        var child = Child(name, owner);
        created.Add(child);
        var c = child.AddComponent(type);
        if (c is Button b) b.targetGraphic = child.GetComponent<Image>() ?? child.AddComponent<Image>();
        return c;
    }

    private static GameObject Child(string name, Component owner)
    {
        return owner.transform is RectTransform ? Ui(name, owner.transform) : Go(name, owner.transform);
    }
}
