// Stand-in for the Unity engine: Resources.Load and the plain-text prefab loader.
//
// Prefab format (Resources/**/*.prefab):
// ```
// # comment lines start with '#'
// messageBox: messageShow
//   bg: Image
//   title: Text
//   text: Text
//   ok: Image, Button
//     Text: Text
//   !hidden: Image
// ```
// One object a line. Two spaces of indentation per level = child of the line above with one level less.
// `name[: Type, Type]` — types by simple name, looked up in every loaded assembly (game classes are in the
// global namespace; engine types in UnityEngine / UnityEngine.UI). A leading `!` on the name makes the object
// inactive (activeSelf false). Every object has a RectTransform. Field values are not set by the layout; the
// classes set their own defaults. The first line is the root; its name is the asset's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] exts = { ".prefab", ".txt", ".png", ".PNG", ".wav", ".mp3", ".ogg" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // The asset at path when it is of the type asked (a png gives a Sprite when Sprite is asked); else null.
        public static Object Load(string path, Type type)
        {
            Object o = Asset(path);
            if (o is Texture2D tex && type == typeof(Sprite))
            {
                string key = path + "#sprite";
                if (!cache.TryGetValue(key, out o))
                    cache[key] = o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        static Object Asset(string path)
        {
            if (cache.TryGetValue(path, out Object o)) return o;
            string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string file = exts.Select(e => baseName + e).FirstOrDefault(File.Exists);
            if (file == null) return null;
            string name = Path.GetFileName(path);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": o = LoadPrefab(file); break;
                case ".txt": o = new TextAsset(File.ReadAllBytes(file)) { name = name }; break;
                case ".png": o = Texture2D.FromPng(File.ReadAllBytes(file)); o.name = name; break;
                default: o = new AudioClip(name); break;
            }
            return cache[path] = o;
        }

        static GameObject LoadPrefab(string file)
        {
            var stack = new List<Transform>();
            string[] lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd();
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int depth = (line.Length - body.Length) / 2;
                if (depth > stack.Count || (depth == 0 && stack.Count > 0))
                    throw new InvalidDataException($"{file}:{n + 1}: bad indentation");
                string[] parts = body.Split(':', 2);
                string name = parts[0].Trim();
                bool inactive = name.StartsWith("!");
                GameObject go = GameObject.NewAsset(inactive ? name.Substring(1) : name);
                if (depth > 0) go.transform.SetParent(stack[depth - 1], false);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go.transform);
                if (parts.Length > 1)
                    foreach (string t in parts[1].Split(',').Select(s => s.Trim()))
                        if (t.Length > 0)
                            go.AddComponent(FindType(t) ?? throw new InvalidDataException($"{file}:{n + 1}: no component type {t}"));
                if (inactive) go.SetActive(false);
            }
            return stack.Count > 0 ? stack[0].gameObject : throw new InvalidDataException(file + ": empty");
        }

        // Component type by simple name over all loaded assemblies; a game class (global namespace) first.
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            var found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf)
                .Where(x => x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)).ToList();
            t = found.FirstOrDefault(x => x.Namespace == null) ?? found.FirstOrDefault();
            if (t != null) types[name] = t;
            return t;
        }

        static Type[] TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types; }
        }
    }
}
