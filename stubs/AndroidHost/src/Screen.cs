// Stand-in for the phone's screen: what a person sees of a window's views, as indented text (a picture by its size), and how the runner finds a view by what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace AndroidHost
{
    internal static class Screen
    {
        /// <summary>
        /// One line a visible view, indented by depth: type, #id name, its text, hint or value, and its state. A plain
        /// container around one view at most (no id, nothing shown) is left out, its child taking its place.
        /// </summary>
        public static void Print(StringBuilder text, View view, int depth)
        {
            var line = Describe(view);
            var group = view is AbsSpinner ? null : view as ViewGroup;
            if (group == null || line != view.GetType().Name || Children(group).Count() > 1)
            {
                text.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            if (view is Android.Gms.Maps.MapView map)
            {
                PrintMap(text, map.Map, depth);
            }
            if (group != null)
            {
                foreach (var child in Children(group))
                {
                    Print(text, child, depth);
                }
            }
        }

        /// <summary>A map's markers (title, snippet, position) and where its camera looks, a line each.</summary>
        private static void PrintMap(StringBuilder text, Android.Gms.Maps.GoogleMap map, int depth)
        {
            foreach (var marker in map.Markers)
            {
                text.Append(' ', depth * 2).Append($"marker \"{marker.Title}\"").Append(string.IsNullOrEmpty(marker.Snippet) ? "" : $" ({marker.Snippet})")
                    .AppendLine(FormattableString.Invariant($" at {marker.Position.Latitude:0.######},{marker.Position.Longitude:0.######}"));
            }
            var camera = map.Camera;
            if (camera != null)
            {
                text.Append(' ', depth * 2).AppendLine(camera.Bounds == null
                    ? FormattableString.Invariant($"camera on {camera.Target.Latitude:0.######},{camera.Target.Longitude:0.######} zoom {camera.Zoom}")
                    : FormattableString.Invariant($"camera on {camera.Bounds.Southwest.Latitude:0.######},{camera.Bounds.Southwest.Longitude:0.######} .. {camera.Bounds.Northeast.Latitude:0.######},{camera.Bounds.Northeast.Longitude:0.######}"));
            }
        }

        /// <summary>The visible views under <paramref name="root"/> in screen order, the root first.</summary>
        public static IEnumerable<View> Visible(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return root;
            if (root is ViewGroup group)
            {
                foreach (var view in Children(group).SelectMany(Visible))
                {
                    yield return view;
                }
            }
        }

        /// <summary>The texts a person reads in a view and the views in it, joined by " / ".</summary>
        public static string TextsOf(View view) =>
            string.Join(" / ", Visible(view).Select(v => v is TextView t ? t.Text : null).Where(t => !string.IsNullOrEmpty(t)));

        /// <summary>The id name of the view ("mainToolbar"), or null.</summary>
        public static string IdName(View view) => view.Id > 0 ? Android.Content.Res.Resources.GetResourceEntryName(view.Id) : null;

        /// <summary>What the view shows: a text view's text (dots for a password), a toolbar's title, a spinner's choice, a picker's date or time, a slider's position, an image's (or a drawing view group's) description.</summary>
        public static string Shown(View view)
        {
            switch (view)
            {
                case AbsSpinner spinner:
                    return spinner.SelectedView == null ? null : TextsOf(spinner.SelectedView);
                case DatePicker date:
                    return date.DateTime.ToString("yyyy-MM-dd");
                case TimePicker time:
                    return $"{time.Hour:00}:{time.Minute:00}";
                case SeekBar slider:
                    return slider.Progress.ToString();
                case AndroidX.AppCompat.Widget.Toolbar toolbar:
                    return toolbar.Title;
                case TextView textView when (textView.InputType & InputTypes.TextVariationPassword) == InputTypes.TextVariationPassword:
                    return new string('•', textView.Text.Length);
                case TextView textView:
                    return textView.Text;
                case ViewGroup group:
                    // a view group that draws itself (an annotated image) is seen as a picture, by its description
                    return group.WillNotDraw ? null : group.ContentDescription;
                default:
                    return view.ContentDescription;
            }
        }

        /// <summary>True for a view of the app that draws a picture itself (it overrides OnDraw), as a barcode does.</summary>
        public static bool Drawn(View view) =>
            !(view is ViewGroup || view is TextView || view is ImageView) && view.Width > 0 && view.Height > 0
            && view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(Android.Graphics.Canvas) }).DeclaringType.Assembly != typeof(View).Assembly;

        /// <summary>The visible children; a drawer (a drawer layout's child after the first) only while it is open.</summary>
        private static IEnumerable<View> Children(ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child.Visibility == ViewStates.Visible && !(group is DrawerLayout drawers && i > 0 && !drawers.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start)))
                {
                    yield return child;
                }
            }
        }

        private static string Describe(View view)
        {
            var line = new StringBuilder(view.GetType().Name);
            var id = IdName(view);
            if (id != null)
            {
                line.Append(" #").Append(id);
            }
            var shown = Shown(view);
            if (!string.IsNullOrEmpty(shown))
            {
                line.Append(view is AbsSpinner || view is DatePicker || view is TimePicker || view is SeekBar ? " value " : " ").Append('"').Append(shown).Append('"');
            }
            if (view is TextView field && !string.IsNullOrEmpty(field.Hint) && (view is EditText || string.IsNullOrEmpty(shown)))
            {
                line.Append(" hint \"").Append(field.Hint).Append('"');
            }
            if (view is EditText edit && edit.GetCompoundDrawables()[2] != null)
            {
                line.Append(" button");
            }
            if (view is Google.Android.Material.TextField.TextInputLayout layout && !string.IsNullOrEmpty(layout.Error))
            {
                line.Append(" error \"").Append(layout.Error).Append('"');
            }
            if (view is ICheckable checkable)
            {
                line.Append(checkable.Checked ? " [x]" : " [ ]");
            }
            if ((view as ImageView)?.Drawable is Android.Graphics.Drawables.BitmapDrawable image && image.Bitmap != null)
            {
                line.Append($" image {image.Bitmap.Width}x{image.Bitmap.Height}");
            }
            else if (Drawn(view))
            {
                line.Append($" image {view.Width}x{view.Height}");
            }
            if (!view.Enabled)
            {
                line.Append(" (disabled)");
            }
            if (view is DrawerLayout drawers && drawers.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
            {
                line.Append(" (drawer open)");
            }
            return line.ToString();
        }
    }
}
