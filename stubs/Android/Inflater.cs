// The host's layout inflater: builds stand-in views (or the app's custom views) from the app's embedded layout XML.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    static class Inflater
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        sealed class Attrs : Java.Lang.Object, IAttributeSet { }

        public static View Build(Context context, int layoutId)
        {
            var res = Device.Current.Res;
            using var s = res.Open(layoutId, out _) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x"));
            return Make(context, XDocument.Load(s).Root, res);
        }

        static View Make(Context context, XElement e, Resources.Table res)
        {
            var view = (View)Construct(Resolve(e.Name.LocalName), context);
            string a(string n) => (string)e.Attribute(A + n);
            var id = a("id");
            if (id != null && id.Contains('/')) view.Id = res.Id("Id", id.Substring(id.IndexOf('/') + 1));
            if (a("background")?.StartsWith("@drawable/") == true) view.SetBackgroundResource(res.Id("Drawable", a("background").Substring(10)));
            view.Visibility = a("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if (view is TextView tv)
            {
                if (a("text") != null) tv.Text = res.Text(a("text"));
                if (a("hint") != null) tv.Hint = res.Text(a("hint"));
                if (a("inputType")?.Split('|').Any(x => x.Trim() == "textPassword") == true) tv.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            }
            if (view is CompoundButton cb && a("checked") == "true") cb.Checked = true;
            if (view is ProgressBar pb && int.TryParse(a("max"), out var max)) pb.Max = max;
            if (view is LinearLayout ll && a("orientation") == "vertical") ll.Orientation = Orientation.Vertical;
            if (view is ViewGroup g)
                foreach (var c in e.Elements()) g.AddView(Make(context, c, res));
            return view;
        }

        static Type Resolve(string name) => types.GetOrAdd(name, n =>
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            Type find(string full) => asms.Select(x => x.GetType(full, false, true)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            if (n.Contains('.'))
                return find(n) ?? find(string.Concat(n.Split('.').Select(p => p.Length > 0 ? char.ToUpperInvariant(p[0]) + p.Substring(1) : p)))
                    ?? throw new InvalidOperationException("Layout names an unknown view class " + n);
            return find("Android.Widget." + n) ?? find("Android.Views." + n) ?? find("Android.Webkit." + n)
                ?? throw new InvalidOperationException("Layout names an unknown view " + n);
        });

        static object Construct(Type t, Context context)
        {
            var c2 = t.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (c2 != null) return c2.Invoke(new object[] { context, new Attrs() });
            return t.GetConstructor(new[] { typeof(Context) })?.Invoke(new object[] { context })
                ?? throw new InvalidOperationException(t.FullName + " has no (Context[, IAttributeSet]) constructor");
        }
    }
}
