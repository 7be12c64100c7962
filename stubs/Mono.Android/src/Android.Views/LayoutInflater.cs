// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds the views of a layout file by their class names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Inflates layout XML. A layout id leads to its file through the resource table (Resources.Register /
    /// Resources.RegisterResourceClass, filled from the app's generated Resource class); each element becomes the view class
    /// of that name (a bare name from Android.Widget/Android.Views, a dotted name matched case-blind against the loaded
    /// assemblies, else the one view class of that simple name), made with its (Context, IAttributeSet) constructor.
    /// Common attributes are applied: id (from the table's "id" entries), text, hint, orientation, visibility, sizes, margins, padding, gravity.
    /// </summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";

        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>();

        internal LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var path = Resources.Find(resource)?.Path;
            if (path == null)
            {
                throw new InflateException($"Resource ID #0x{resource:x} is not a known layout (register the app's resources first)");
            }
            var element = XDocument.Load(path).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                AddChildren(element, root);
                return root;
            }
            var view = Build(element, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Build(XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = FindViewType(name) ?? throw new InflateException($"Binary XML: error inflating class {name}");
            var attrs = new XmlAttributeSet();
            var view = Create(type, attrs);
            Apply(view, element);
            if (view is ViewGroup group)
            {
                AddChildren(element, group);
            }
            return view;
        }

        private void AddChildren(XElement element, ViewGroup group)
        {
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == "include")
                {
                    var layout = (string)child.Attribute("layout");
                    int id = Resources.FindId("layout", layout.Substring(layout.IndexOf('/') + 1), false);
                    Inflate(id, group, true);
                    continue;
                }
                var view = Build(child, group);
                group.AddView(view, view.LayoutParameters);
            }
        }

        private View Create(Type type, IAttributeSet attrs)
        {
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null)
            {
                return (View)withAttrs.Invoke(new object[] { Context, attrs });
            }
            var plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InflateException($"{type.FullName} has no (Context) constructor");
            return (View)plain.Invoke(new object[] { Context });
        }

        private void Apply(View view, XElement element)
        {
            var metrics = Context.Resources.DisplayMetrics;
            string Attr(string name) => (string)element.Attribute(XName.Get(name, AndroidNs));

            var id = Attr("id");
            if (id != null)
            {
                view.Id = id == "@android:id/content" ? Android.Resource.Id.Content : Resources.FindId("id", id.Substring(id.IndexOf('/') + 1), true);
            }
            var lp = new ViewGroup.MarginLayoutParams(Size(Attr("layout_width"), metrics), Size(Attr("layout_height"), metrics));
            int margin = Dimension(Attr("layout_margin"), metrics);
            lp.SetMargins(Dimension(Attr("layout_marginLeft") ?? Attr("layout_marginStart"), metrics, margin), Dimension(Attr("layout_marginTop"), metrics, margin),
                Dimension(Attr("layout_marginRight") ?? Attr("layout_marginEnd"), metrics, margin), Dimension(Attr("layout_marginBottom"), metrics, margin));
            view.LayoutParameters = lp;
            int padding = Dimension(Attr("padding"), metrics);
            view.SetPadding(Dimension(Attr("paddingLeft") ?? Attr("paddingStart"), metrics, padding), Dimension(Attr("paddingTop"), metrics, padding),
                Dimension(Attr("paddingRight") ?? Attr("paddingEnd"), metrics, padding), Dimension(Attr("paddingBottom"), metrics, padding));
            switch (Attr("visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            if (Attr("enabled") == "false")
            {
                view.Enabled = false;
            }
            if (Attr("focusable") == "true")
            {
                view.Focusable = true;
            }
            if (Attr("tag") != null)
            {
                view.Tag = new Android.Text.SpannableString(Attr("tag"));
            }
            if (view is Android.Widget.TextView text)
            {
                if (Attr("text") != null)
                {
                    text.Text = Attr("text");
                }
                if (Attr("hint") != null)
                {
                    text.Hint = Attr("hint");
                }
                if (Attr("gravity") != null)
                {
                    text.Gravity = Gravity(Attr("gravity"));
                }
            }
            if (view is Android.Widget.LinearLayout linear)
            {
                linear.Orientation = Attr("orientation") == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;
                if (Attr("gravity") != null)
                {
                    linear.SetGravity(Gravity(Attr("gravity")));
                }
            }
        }

        private static int Size(string value, DisplayMetrics metrics)
        {
            switch (value)
            {
                case null:
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                default:
                    return Dimension(value, metrics);
            }
        }

        private static int Dimension(string value, DisplayMetrics metrics, int fallback = 0)
        {
            if (string.IsNullOrEmpty(value))
            {
                return fallback;
            }
            var unit = new string(value.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            if (!float.TryParse(value.Substring(0, value.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            {
                return fallback;
            }
            var units = new Dictionary<string, ComplexUnitType> { { "dp", ComplexUnitType.Dip }, { "dip", ComplexUnitType.Dip }, { "sp", ComplexUnitType.Sp }, { "pt", ComplexUnitType.Pt }, { "in", ComplexUnitType.In }, { "mm", ComplexUnitType.Mm } };
            return (int)Math.Round(TypedValue.ApplyDimension(units.TryGetValue(unit, out var type) ? type : ComplexUnitType.Px, number, metrics));
        }

        private static GravityFlags Gravity(string value)
        {
            var flags = GravityFlags.NoGravity;
            foreach (var part in value.Split('|'))
            {
                var name = string.Concat(part.Trim().Split('_').Select(word => word.Length == 0 ? word : char.ToUpperInvariant(word[0]) + word.Substring(1)));
                if (Enum.TryParse(name, out GravityFlags flag))
                {
                    flags |= flag;
                }
            }
            return flags;
        }

        private static Type FindViewType(string name)
        {
            lock (ViewTypes)
            {
                if (ViewTypes.TryGetValue(name, out var cached))
                {
                    return cached;
                }
                var views = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly =>
                    {
                        try
                        {
                            return assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            return e.Types.Where(t => t != null).ToArray();
                        }
                    })
                    .Where(type => typeof(View).IsAssignableFrom(type) && !type.IsAbstract)
                    .ToList();
                Type found = null;
                if (!name.Contains('.'))
                {
                    found = views.FirstOrDefault(type => type.FullName == "Android.Widget." + name)
                        ?? views.FirstOrDefault(type => type.FullName == "Android.Views." + name);
                }
                found = found
                    ?? views.FirstOrDefault(type => string.Equals(type.FullName, name, StringComparison.OrdinalIgnoreCase))
                    ?? SingleOrNone(views.Where(type => type.Name == name.Substring(name.LastIndexOf('.') + 1)));
                ViewTypes[name] = found;
                return found;
            }
        }

        private static Type SingleOrNone(IEnumerable<Type> types)
        {
            var list = types.Take(2).ToList();
            return list.Count == 1 ? list[0] : null;
        }

        /// <summary>The attributes of one layout element, as the views' (Context, IAttributeSet) constructors take them; no view reads them.</summary>
        private sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
        }
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }
}
