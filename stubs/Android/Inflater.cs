// The host's layout inflater: builds stand-in views (or the app's custom views) from the app's embedded layout XML.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn;

static class Inflater
{
	static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
	static readonly ConcurrentDictionary<string, Type> types = new(StringComparer.OrdinalIgnoreCase);
	sealed class Attrs : Java.Lang.Object, IAttributeSet { }

	public static View Build(Context context, int layoutId)
	{
		var res = Device.Current.Res;
		using var s = res.Open(layoutId) ?? throw Resources.Table.NotFound(layoutId);
		return Make(context, XDocument.Load(s).Root, res);
	}

	static View Make(Context context, XElement e, Resources.Table res)
	{
		// Only id, background, visibility, text, hint, a password inputType, checked and max are
		// read here, and constructors get an empty attribute set; Android applies every attribute.
		// Tags such as include or merge are looked up as view class names.
		var view = Construct(Resolve(e.Name.LocalName), context);
		string a(string n) => (string)e.Attribute(A + n);
		var id = a("id");
		if (id != null && id.Contains('/')) view.Id = res.Id("Id", id[(id.IndexOf('/') + 1)..]);
		if (a("background")?.StartsWith("@drawable/") == true) view.Background = new Android.Graphics.Drawables.Drawable();
		view.Visibility = a("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
		if (view is TextView tv)
		{
			if (a("text") != null) tv.Text = res.Text(a("text"));
			tv.Hint = res.Text(a("hint"));
			if (a("inputType")?.Split('|').Any(x => x.Trim() == "textPassword") == true) tv.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
		}
		if (view is CheckBox cb && a("checked") == "true") cb.Checked = true;
		if (view is ProgressBar pb && int.TryParse(a("max"), out var max)) pb.Max = max;
		if (view is ViewGroup g) foreach (var c in e.Elements()) g.AddView(Make(context, c, res));
		return view;
	}

	// A framework short name (Android.Widget, .Views, .Webkit) or a full class name, any case.
	static Type Resolve(string name) => types.GetOrAdd(name, n =>
	{
		var asms = AppDomain.CurrentDomain.GetAssemblies();
		Type find(string full) => asms.Select(x => x.GetType(full, false, true)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
		return (n.Contains('.') ? find(n) : find("Android.Widget." + n) ?? find("Android.Views." + n) ?? find("Android.Webkit." + n))
			?? throw new InvalidOperationException("Layout names an unknown view " + (n.Contains('.') ? "class " : "") + n);
	});

	static View Construct(Type t, Context context) =>
		(View)(t.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) })?.Invoke(new object[] { context, new Attrs() })
			?? t.GetConstructor(new[] { typeof(Context) })?.Invoke(new object[] { context })
			?? throw new InvalidOperationException(t.FullName + " has no (Context[, IAttributeSet]) constructor"));
}
