// Stand-in for a person at the phone: the runner's commands (look, tap, type, choose, open the menu, press back, scan), each done on the UI thread as the touch screen and keys would do it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace AndroidHost
{
    public sealed partial class Host
    {
        private const string Usage = "commands: screen | tap <id, text or label> [n] | press <field> | type <id, hint or label> <text> | choose <id or label> <item> | set <id, label or type> <value> | menu | pick <option> | back | home | resume | wait [seconds] | quit\n"
            + "  scan [symbology] <text> | reader [name] | trigger <barcode> | bluetooth <name> <address> [bonded] | connect <address> | card <number> <MM/YY> <cvv> [name] | save <view> <file>\n"
            + "  printer <address>\n"
            + "  photo <image file> | file <file> | draw <view> <x,y ...> | sign <id or description>\n"
            + "  gps <latitude> <longitude> | motion <kind> [stop] | address <latitude> <longitude> <number, street, city, state, postcode, country> | nfc [blank | <text>] | say <words>\n"
            + "  openid approve <user>|deny|end | open <link> | launch <activity>\n"
            + "  push <type> <text> [<actionData>] | push token | network wifi|mobile|none [proxy <host>:<port>]\n"
            + "(quote a name with spaces: type \"Customer Name\" Acme; type Name \"\" empties the field)";

        /// <summary>android.R.id.home: the toolbar's menu (drawer) button.</summary>
        private const int HomeItemId = 16908332;

        /// <summary>True once the person quit.</summary>
        public bool Quit { get; private set; }

        /// <summary>Does one command and returns what the person sees afterwards (the screen, once the app has settled).</summary>
        public string Run(string command)
        {
            var verb = Split(command.Trim(), out string rest);
            string refused = null;
            try
            {
                switch (verb)
                {
                    case "help":
                        return Usage + Environment.NewLine;
                    case "quit":
                        Quit = true;
                        return string.Empty;
                    case "screen":
                        return Ui.Invoke(ScreenText);
                    case "wait":
                        // that much time passes on the phone, the app running as it does (delayed work, timers, alarms)
                        if (!double.TryParse(rest.Length == 0 ? "0" : rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
                        {
                            return "wait takes a number of seconds" + Environment.NewLine;
                        }
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    case "home":
                        Ui.Invoke(() => { MoveTo(_stack.Last(), 1); return 0; });
                        break;
                    case "resume":
                        Ui.Invoke(() => { MoveTo(_stack.Last(), 3); return 0; });
                        break;
                    case "tap":
                        refused = Ui.Invoke(() => Tap(rest));
                        break;
                    case "press":
                        refused = Ui.Invoke(() => Press(Unquote(rest)));
                        break;
                    case "type":
                        var field = Split(rest, out string text);
                        refused = Ui.Invoke(() => Type(field, Unquote(text)));
                        break;
                    case "set":
                        var control = Split(rest, out string value);
                        refused = Ui.Invoke(() => Set(control, value));
                        break;
                    case "choose":
                        var list = Split(rest, out string item);
                        refused = Ui.Invoke(() => Choose(list, Unquote(item)));
                        break;
                    case "menu":
                        refused = Ui.Invoke(OpenMenu);
                        break;
                    case "pick":
                        refused = Ui.Invoke(() => OpenMenu() ?? Tap(rest, Drawer()?.GetChildAt(1)));
                        break;
                    case "back":
                        Ui.Invoke(() => { Back(); return 0; });
                        break;
                    case "scan":
                        refused = Scan(rest);
                        break;
                    case "photo":
                        refused = Ui.Invoke(() => Photo(rest));
                        break;
                    case "file":
                        refused = Ui.Invoke(() => PickFile(rest));
                        break;
                    case "draw":
                        var canvas = Split(rest, out string points);
                        refused = Ui.Invoke(() => Draw(canvas, points));
                        break;
                    case "reader":
                        refused = Reader(rest);
                        break;
                    case "trigger":
                        refused = Trigger(rest);
                        break;
                    case "bluetooth":
                        refused = Bluetooth(rest);
                        break;
                    case "printer":
                        refused = Printer(rest);
                        break;
                    case "connect":
                        refused = Connect(rest);
                        break;
                    case "card":
                        refused = Card(rest);
                        break;
                    case "save":
                        refused = Ui.Invoke(() => Save(rest));
                        break;
                    case "sign":
                        refused = Ui.Invoke(() => Sign(Unquote(rest)));
                        break;
                    case "gps":
                        refused = Ui.Invoke(() => Gps(rest));
                        break;
                    case "motion":
                        refused = Ui.Invoke(() => Motion(rest));
                        break;
                    case "address":
                        refused = Address(rest);
                        break;
                    case "nfc":
                        refused = Ui.Invoke(() => Nfc(rest));
                        break;
                    case "say":
                        refused = Ui.Invoke(() => Say(rest));
                        break;
                    case "openid":
                        refused = Ui.Invoke(() => OpenId(rest));
                        break;
                    case "open":
                        Ui.Invoke(() => { StartActivity(Application.Context, Link(rest), -1); return 0; });
                        break;
                    case "launch":
                        refused = Ui.Invoke(() => LaunchExported(rest));
                        break;
                    case "push":
                        refused = Push(rest);
                        break;
                    case "network":
                        refused = Ui.Invoke(() => Network(rest));
                        break;
                    default:
                        return $"unknown command \"{verb}\"; {Usage}{Environment.NewLine}";
                }
            }
            catch (Exception e)
            {
                Crash(e);
            }
            if (refused != null)
            {
                return refused + Environment.NewLine;
            }
            bool settled = Ui.WaitIdle(Timeout);
            return (settled ? string.Empty : $"(the app is still busy after {Timeout.TotalSeconds} s)" + Environment.NewLine) + Ui.Invoke(ScreenText);
        }

        /// <summary>The first word of <paramref name="line"/> (or a "quoted name"), and the rest.</summary>
        private static string Split(string line, out string rest)
        {
            int end = line.StartsWith("\"") ? line.IndexOf('"', 1) : line.IndexOf(' ');
            string first = end < 0 ? line.Trim('"') : line.Substring(line.StartsWith("\"") ? 1 : 0, end - (line.StartsWith("\"") ? 1 : 0));
            rest = end < 0 ? string.Empty : line.Substring(end + 1).Trim();
            return first;
        }

        /// <summary>The text without the quotes around it ("" is the empty text).</summary>
        private static string Unquote(string text) => text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;

        private string ScreenText()
        {
            var text = new StringBuilder();
            var top = _stack.LastOrDefault();
            if (top == null)
            {
                text.AppendLine("(no activity on screen: the app has closed)");
            }
            else
            {
                var title = top is AndroidX.AppCompat.App.AppCompatActivity compat && compat.SupportActionBar != null ? compat.SupportActionBar.Title : top.Title;
                // the window's background: the theme's colour, as the app paints it
                var background = top.Window.Background is Android.Graphics.Drawables.ColorDrawable paint ? $" background #{paint.Color.ToArgb() & 0xFFFFFF:X6}" : string.Empty;
                text.AppendLine($"== {top.GetType().Name}: {title} =={background}");
                if (top.Window.ContentView != null)
                {
                    Screen.Print(text, top.Window.ContentView, 1);
                }
                foreach (var dialog in OpenDialogs())
                {
                    text.AppendLine("-- dialog --");
                    Screen.Print(text, dialog.Window.ContentView, 1);
                }
                if (Waiting != null)
                {
                    text.AppendLine($"-- the {ResolveActivity(Waiting.Intent).ClassName} is open over the app (back leaves it) --");
                }
                var drawer = Drawer();
                if (drawer != null && !drawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
                {
                    var options = Screen.Visible(drawer.GetChildAt(1)).OfType<AdapterView>().FirstOrDefault();
                    var rows = options == null ? new List<View>() : Enumerable.Range(0, options.ChildCount).Select(options.GetChildAt).ToList();
                    if (rows.Count > 0)
                    {
                        text.AppendLine("menu (closed): " + string.Join(" | ", rows.Select(Screen.TextsOf)));
                    }
                }
            }
            TakeNews(text);
            return text.ToString();
        }

        /// <summary>The views a tap can reach: the top dialog's, or else the activity's (with its drawer while open).</summary>
        private List<View> Reachable()
        {
            var dialog = OpenDialogs().LastOrDefault();
            var root = dialog != null ? dialog.Window.ContentView : _stack.LastOrDefault()?.Window.ContentView;
            return Screen.Visible(root).ToList();
        }

        /// <summary>
        /// The first view named by its id, else by the text it shows (exactly, then in any case), else by its description.
        /// A label names the <paramref name="position"/>th control that stands beside it (in its row: a group of three views at most).
        /// </summary>
        private static View Find(List<View> views, string name, int position = 1)
        {
            var view = views.FirstOrDefault(v => Screen.IdName(v) == name)
                ?? views.FirstOrDefault(v => Screen.Shown(v)?.Trim() == name)
                ?? views.FirstOrDefault(v => string.Equals(Screen.Shown(v)?.Trim(), name, StringComparison.OrdinalIgnoreCase))
                ?? views.FirstOrDefault(v => v.ContentDescription == name);
            var beside = IsLabel(view) && view.Parent is ViewGroup row && row.ChildCount <= 3
                ? Enumerable.Range(0, row.ChildCount).Select(row.GetChildAt).Where(v => v.Visibility == ViewStates.Visible && !IsLabel(v)).ElementAtOrDefault(position - 1)
                : null;
            return beside ?? (position == 1 ? view : null);
        }

        /// <summary>A text that takes no tap itself.</summary>
        private static bool IsLabel(View view) => view is TextView && !(view is EditText) && !(view is Button) && !view.Clickable;

        /// <summary>Taps a view by its name, or (tap "row text" n) the nth control beside a label, as the answers of a checklist row.</summary>
        private string Tap(string name, View within = null)
        {
            var numbered = System.Text.RegularExpressions.Regex.Match(name, "^\"(.+)\" +([0-9]+)$");
            int position = numbered.Success ? int.Parse(numbered.Groups[2].Value) : 1;
            name = numbered.Success ? numbered.Groups[1].Value : Unquote(name);
            var view = Find(within == null ? Reachable() : Screen.Visible(within).ToList(), name, position);
            var marker = view == null ? Reachable().OfType<Android.Gms.Maps.MapView>().SelectMany(m => m.Map.Markers.Select(k => (m.Map, k))).FirstOrDefault(m => m.k.Title == name) : default;
            if (marker.k != null)
            {
                // a tap on the marker opens its info window; a tap on the window is what the app listens for
                marker.Map.TapInfoWindow(marker.k);
                return null;
            }
            if (view == null)
            {
                return $"nothing on screen is \"{name}\"" + (position > 1 ? $" with {position} controls beside it" : string.Empty);
            }
            Tap(view);
            return null;
        }

        /// <summary>
        /// A finger on the view: the touch goes to the view, then up through its parents until one takes it (a list takes
        /// it as a tap on its row); a disabled view takes it and does nothing.
        /// </summary>
        private void Tap(View target)
        {
            float x = target.Width / 2f, y = target.Height / 2f;
            for (var view = target; view != null; view = view.Parent as View)
            {
                if (!view.Enabled)
                {
                    Note($"(\"{Screen.Shown(target)}\" is disabled: the tap did nothing)");
                    return;
                }
                if (view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0)))
                {
                    view.DispatchTouchEvent(MotionEvent.Obtain(0, 1, MotionEventActions.Up, x, y, 0));
                    return;
                }
                if (view.Parent is AdapterView list && !(list is AbsSpinner))
                {
                    int position = list.IndexOfChild(view);
                    list.PerformItemClick(view, position, list.Adapter?.GetItemId(position) ?? position);
                    return;
                }
                x += view.Left;
                y += view.Top;
            }
            Note($"(\"{Screen.Shown(target)}\" is not a button: the tap did nothing)");
        }

        /// <summary>Types into a text field found by its id, its hint, or the label before it: the field takes the focus and its text is replaced.</summary>
        private string Type(string name, string text)
        {
            var field = Field(name);
            if (field == null)
            {
                return $"no text field on screen is \"{name}\"";
            }
            if (!field.Enabled)
            {
                return $"the field \"{name}\" is disabled";
            }
            field.RequestFocus();
            field.Text = text;
            field.SetSelection(field.Text.Length);
            return null;
        }

        /// <summary>The text field named by its id, its hint, or the label before it; null when none is on screen.</summary>
        private EditText Field(string name)
        {
            var views = Reachable();
            int at = views.FindIndex(v => Screen.IdName(v) == name || (v is EditText e && e.Hint == name) || Screen.Shown(v)?.Trim() == name);
            if (at < 0)
            {
                at = views.FindIndex(v => string.Equals(Screen.Shown(v)?.Trim(), name, StringComparison.OrdinalIgnoreCase)
                    || (v is EditText e && string.Equals(e.Hint, name, StringComparison.OrdinalIgnoreCase)));
            }
            return at < 0 ? null : views.Skip(at).OfType<EditText>().FirstOrDefault();
        }

        /// <summary>
        /// A finger on the button a text field draws at its end (its end compound drawable, as a text box with a button has),
        /// named as type names the field. The app reads where on the screen the finger is (RawX), so the touch carries that too.
        /// </summary>
        private string Press(string name)
        {
            var field = Field(name);
            var button = field?.GetCompoundDrawables()[2];
            if (button == null)
            {
                return field == null ? $"no text field on screen is \"{name}\"" : $"the field \"{name}\" has no button";
            }
            float left = 0, top = 0;
            for (View view = field; view != null; view = view.Parent as View)
            {
                left += view.Left;
                top += view.Top;
            }
            float x = field.Width - field.PaddingRight - button.Bounds.Width() / 2f, y = field.Height / 2f;
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                var touch = MotionEvent.Obtain(0, (long)action, action, left + x, top + y, 0);
                touch.OffsetLocation(-left, -top);
                field.DispatchTouchEvent(touch);
            }
            return null;
        }

        /// <summary>Chooses an item: of a spinner (it opens and the item is picked), of a list (its row is tapped), else the view showing it inside the named one.</summary>
        private string Choose(string name, string item)
        {
            var target = Find(Reachable(), name);
            if (target == null)
            {
                return $"nothing on screen is \"{name}\"";
            }
            if (target is AbsSpinner spinner && spinner.Adapter != null)
            {
                // the rows of its drop-down list, as the spinner opens it
                int position = Enumerable.Range(0, spinner.Adapter.Count).FirstOrDefault(i => string.Equals(Screen.TextsOf(spinner.Adapter is ISpinnerAdapter rows
                    ? rows.GetDropDownView(i, null, spinner) : spinner.Adapter.GetView(i, null, spinner)), item, StringComparison.OrdinalIgnoreCase), -1);
                if (position < 0)
                {
                    return $"\"{name}\" has no item \"{item}\"";
                }
                spinner.PerformClick();
                spinner.SetSelection(position);
                return null;
            }
            return Tap(item, target) == null ? null : $"\"{name}\" has no item \"{item}\"";
        }

        /// <summary>Sets a date picker (yyyy-MM-dd), a time picker (HH:mm) or a slider (a number), named as tap names a view or by its type.</summary>
        private string Set(string name, string value)
        {
            var views = Reachable();
            var target = Find(views, name) ?? views.FirstOrDefault(v => v.GetType().Name == name);
            switch (target)
            {
                case null:
                    return $"nothing on screen is \"{name}\"";
                case DatePicker date when DateTime.TryParseExact(value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var day):
                    date.UpdateDate(day.Year, day.Month - 1, day.Day);
                    return null;
                case TimePicker time when DateTime.TryParseExact(value, "HH:mm", null, System.Globalization.DateTimeStyles.None, out var at):
                    time.Hour = at.Hour;
                    time.Minute = at.Minute;
                    return null;
                case SeekBar slider when int.TryParse(value, out int progress):
                    slider.SetProgress(progress, true);
                    return null;
                default:
                    return $"\"{name}\" is not a date picker (yyyy-MM-dd), time picker (HH:mm) or slider (a number) that takes \"{value}\"";
            }
        }

        private DrawerLayout Drawer() => Screen.Visible(_stack.LastOrDefault()?.Window.ContentView).OfType<DrawerLayout>().FirstOrDefault();

        /// <summary>A tap on the toolbar's menu button; the app opens its drawer.</summary>
        private string OpenMenu()
        {
            var drawer = Drawer();
            if (drawer == null)
            {
                return "this screen has no menu";
            }
            if (!drawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
            {
                _stack.Last().OnOptionsItemSelected(new Menu().Add(0, HomeItemId, 0, "menu"));
            }
            return drawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start) ? null : "the menu did not open";
        }

        /// <summary>The back key: the program the app waits on is left (the app gets Canceled), else the top dialog takes it, else the activity.</summary>
        private void Back()
        {
            var dialog = OpenDialogs().LastOrDefault();
            if (Waiting != null)
            {
                Answer(Result.Canceled, null);
            }
            else if (dialog != null)
            {
                dialog.OnBackPressed();
            }
            else
            {
                _stack.LastOrDefault()?.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
            }
        }

        /// <summary>The symbologies a camera scanner tells apart, by the names the app's configuration gives them, QR code first.</summary>
        private static readonly (string Name, Android.Gms.Vision.Barcodes.BarcodeFormat Vision, ZXing.BarcodeFormat ZXing)[] Symbologies =
        {
            ("QR", Android.Gms.Vision.Barcodes.BarcodeFormat.QrCode, ZXing.BarcodeFormat.QR_CODE),
            ("Code128", Android.Gms.Vision.Barcodes.BarcodeFormat.Code128, ZXing.BarcodeFormat.CODE_128),
            ("Code39", Android.Gms.Vision.Barcodes.BarcodeFormat.Code39, ZXing.BarcodeFormat.CODE_39),
            ("Code93", Android.Gms.Vision.Barcodes.BarcodeFormat.Code93, ZXing.BarcodeFormat.CODE_93),
            ("DataMatrix", Android.Gms.Vision.Barcodes.BarcodeFormat.DataMatrix, ZXing.BarcodeFormat.DATA_MATRIX),
            ("EAN13", Android.Gms.Vision.Barcodes.BarcodeFormat.Ean13, ZXing.BarcodeFormat.EAN_13),
            ("EAN8", Android.Gms.Vision.Barcodes.BarcodeFormat.Ean8, ZXing.BarcodeFormat.EAN_8),
            ("I2Of5", Android.Gms.Vision.Barcodes.BarcodeFormat.Itf, ZXing.BarcodeFormat.ITF),
            ("UPCE", Android.Gms.Vision.Barcodes.BarcodeFormat.UpcE, ZXing.BarcodeFormat.UPC_E),
            ("PDF417", Android.Gms.Vision.Barcodes.BarcodeFormat.Pdf417, ZXing.BarcodeFormat.PDF_417),
            ("Aztec", Android.Gms.Vision.Barcodes.BarcodeFormat.Aztec, ZXing.BarcodeFormat.AZTEC),
        };

        /// <summary>
        /// A barcode or QR code held before the camera, <c>scan [symbology] text</c>: the camera scanner the app has open (Play
        /// services vision, ZXing's scanner screen or a page's ZXing view) reads it, off the UI thread as a camera does, when it
        /// reads that symbology. Without one, the barcode is shown as each symbology in turn until a scanner takes it.
        /// </summary>
        private static string Scan(string line)
        {
            var name = Split(line, out string text);
            var named = Symbologies.Where(s => text.Length > 0 && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            var tried = named.Count > 0 ? named : Symbologies.ToList();
            text = named.Count > 0 ? text : line;
            if (tried.Any(s => Android.Gms.Vision.CameraSource.Scan(text, s.Vision) || ZXing.Mobile.MobileBarcodeScanner.Input(text, s.ZXing)))
            {
                return null;
            }
            return named.Count > 0 ? $"no open camera scanner reads {named[0].Name}" : "no camera scanner is open";
        }
    }
}
