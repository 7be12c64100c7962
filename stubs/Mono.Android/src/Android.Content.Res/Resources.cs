// Stand-in for Android.Content.Res (Mono.Android): Resources with the app's resource table, AssetManager, Configuration, ColorStateList.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources. Android compiles them into a table; here the table is filled by the app build or the runner:
    /// <see cref="RegisterResourceClass"/> takes the generated Resource class and the Resources folder (each constant by
    /// its kind and name, the file behind it, and the booleans of values/*.xml), <see cref="Register"/> adds one entry.
    /// Unknown names give 0; unknown drawables a blank placeholder.
    /// </summary>
    public partial class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<int, Entry> ById = new Dictionary<int, Entry>();

        private static readonly Dictionary<string, int> ByName = new Dictionary<string, int>();

        /// <summary>The values of values/*.xml, by kind and name ("bool/isRTL", "string/app_name").</summary>
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        private static int _nextId = 0x7f100000;

        public Resources(AssetManager assets, DisplayMetrics metrics, Configuration config)
        {
            Assets = assets;
            DisplayMetrics = metrics;
            Configuration = config;
        }

        protected Resources(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Assets = AssetManager.Shared;
            DisplayMetrics = Shared.DisplayMetrics;
            Configuration = Shared.Configuration;
        }

        /// <summary>The app's resources (every context shares them).</summary>
        public static Resources Shared { get; } = new Resources(AssetManager.Shared, new DisplayMetrics(), new Configuration());

        /// <summary>The framework's resources: the same table, where framework ids may be registered under package "android".</summary>
        public static Resources System => Shared;

        public AssetManager Assets { get; }

        public DisplayMetrics DisplayMetrics { get; }

        public Configuration Configuration { get; }

        public static void Register(string type, string name, int id, string path = null)
        {
            lock (ById)
            {
                ById[id] = new Entry(type, name, path);
                ByName[type + "/" + name] = id;
            }
        }

        /// <summary>Registers every constant of the generated Resource class (nested classes Layout, Id, Drawable...) with its file in <paramref name="resourceDirectory"/>.</summary>
        public static void RegisterResourceClass(Type resourceClass, string resourceDirectory)
        {
            var folders = resourceDirectory != null && Directory.Exists(resourceDirectory) ? Directory.GetDirectories(resourceDirectory) : new string[0];
            foreach (var kind in resourceClass.GetNestedTypes())
            {
                var type = TypeName(kind.Name);
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var file = folders.Where(folder => IsFolderOf(folder, type))
                        .SelectMany(folder => Directory.GetFiles(folder, field.Name + ".*"))
                        .FirstOrDefault();
                    Register(type, field.Name, (int)field.GetValue(null), file);
                }
            }
            foreach (var values in folders.Where(folder => IsFolderOf(folder, "values")).SelectMany(folder => Directory.GetFiles(folder, "*.xml")))
            {
                foreach (var element in XDocument.Load(values).Root.Elements().Where(e => e.Name.LocalName == "bool" || e.Name.LocalName == "string"))
                {
                    lock (ById)
                    {
                        Values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element.Value.Trim();
                    }
                }
            }
        }

        /// <summary>The id of a named resource ("id"/"content", "layout"/"main"...), registering a new one when asked to.</summary>
        internal static int FindId(string type, string name, bool create)
        {
            lock (ById)
            {
                if (ByName.TryGetValue(type + "/" + name, out int id))
                {
                    return id;
                }
                if (!create)
                {
                    return 0;
                }
                id = _nextId++;
                ById[id] = new Entry(type, name, null);
                ByName[type + "/" + name] = id;
                return id;
            }
        }

        internal static Entry Find(int id)
        {
            lock (ById)
            {
                return ById.TryGetValue(id, out var entry) ? entry : null;
            }
        }

        /// <summary>The name of a registered id ("mainToolbar"), or null.</summary>
        public static string GetResourceEntryName(int id) => Find(id)?.Name;

        public int GetIdentifier(string name, string defType, string defPackage) => FindId(defType, name, false);

        public bool GetBoolean(int id) => string.Equals(Value(id), "true", StringComparison.OrdinalIgnoreCase);

        public string GetString(int id) => Value(id) ?? throw new NotFoundException($"String resource ID #0x{id:x}");

        private static string Value(int id)
        {
            var entry = Find(id);
            lock (ById)
            {
                return entry != null && Values.TryGetValue(entry.Type + "/" + entry.Name, out var value) ? value : null;
            }
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        /// <summary>The drawable behind the id: its image decoded, or a blank placeholder (for XML drawables and missing art).</summary>
        public virtual Drawable GetDrawable(int id)
        {
            var bitmap = Android.Graphics.BitmapFactory.DecodeResource(this, id);
            return new BitmapDrawable(this, bitmap);
        }

        public virtual Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public Theme NewTheme() => new Theme();

        private static string TypeName(string kind)
        {
            switch (kind)
            {
                case "Attribute":
                    return "attr";
                case "Boolean":
                    return "bool";
                default:
                    return kind.ToLowerInvariant();
            }
        }

        private static bool IsFolderOf(string folder, string type)
        {
            var name = global::System.IO.Path.GetFileName(folder);
            return name == type || name.StartsWith(type + "-", StringComparison.Ordinal);
        }

        internal sealed class Entry
        {
            public Entry(string type, string name, string path)
            {
                Type = type;
                Name = name;
                Path = path;
            }

            public string Type { get; }

            public string Name { get; }

            public string Path { get; }
        }

        /// <summary>The theme's attribute values: the action bar's height, as a Material theme gives it.</summary>
        public partial class Theme : Java.Lang.Object
        {
            internal Theme()
            {
            }

            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                if (Find(resid)?.Name == "actionBarSize")
                {
                    outValue.Type = TypedValue.TypeDimension;
                    outValue.Data = TypedValue.Dimension(56, ComplexUnitType.Dip);
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>The app's assets: files below <see cref="Directory"/> (the runner sets it to the app's Assets folder).</summary>
    public sealed partial class AssetManager : Java.Lang.Object
    {
        private AssetManager()
        {
        }

        internal static AssetManager Shared { get; } = new AssetManager();

        public static string Directory { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName) => new FileStream(System.IO.Path.Combine(Directory, fileName), FileMode.Open, FileAccess.Read);
    }

    public enum Orientation
    {
        Portrait = 1,
    }

    public partial class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    /// <summary>Colours by view state: the first state set that matches gives the colour.</summary>
    public partial class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] _states;

        private readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            _states = states;
            _colors = colors;
        }

        public int DefaultColor => _colors.Length == 0 ? 0 : _colors[_colors.Length - 1];

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < _states.Length; i++)
            {
                if (StateSet.StateSetMatches(_states[i], stateSet))
                {
                    return _colors[i];
                }
            }
            return defaultColor;
        }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }
}
