// Stands in for Android.Widget (text views, buttons, images, layouts, lists, adapters, seek bars) as the app calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public enum Orientation { Vertical = 1 }

public class TextView(Context context) : View(context)
{
	public interface IOnEditorActionListener { }
	string text = "";
	public virtual string Text { get => text; set => text = value ?? ""; }
	public string Hint { get; set; }
	public InputTypes InputType { get; set; }
	public GravityFlags Gravity { get; set; }
	public Typeface Typeface { get; set; }
	public void SetText(int resid) => Text = Context.GetString(resid);
	/// <summary>
	/// Text colour here, and minimum height, text size and the editor-action listener below, are
	/// not kept, while Android applies each of them to the view.
	/// </summary>
	public void SetTextColor(Color color) { }
	public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
	public void SetMinHeight(int minHeight) { }
	public void SetTextSize(ComplexUnitType unit, float size) { }
	public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
	public void SetOnEditorActionListener(IOnEditorActionListener l) { }
	// The text as the screen shows it: a password is masked.
	internal string ShownText => InputType.HasFlag(InputTypes.TextVariationPassword) ? new string('*', Text.Length) : Text;
	internal override string Show() => "\"" + ShownText + "\"" + (Text == "" && !string.IsNullOrEmpty(Hint) ? " (" + Hint + ")" : "");
}

public class EditText(Context context) : TextView(context);
public class Button(Context context) : TextView(context);
public class CheckBox(Context context) : Button(context)
{
	public bool Checked { get; set; }
	/// <summary>
	/// Returns true even when no listener ran, while Android's compound button returns whether a
	/// click listener handled the click.
	/// </summary>
	public override bool PerformClick() { Checked = !Checked; base.PerformClick(); return true; }
	internal override string Show() => (Checked ? "[x] " : "[ ] ") + base.Show();
}

public class ImageView(Context context) : View(context)
{
	public ImageView(Context context, IAttributeSet attrs) : this(context) { }
	public Drawable Drawable { get; private set; }
	internal int resource; // the console names it for the action bar's buttons
	public void SetImageResource(int resId) { Drawable = new Drawable(); resource = resId; }
	public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
}
public class ImageButton(Context context) : ImageView(context);

public class ProgressBar(Context context) : View(context)
{
	int progress;
	/// <summary>
	/// Setting Max here leaves a larger current progress as it is, while Android lowers the
	/// progress to the new maximum.
	/// </summary>
	public int Max { get; set; } = 100;
	public virtual int Progress { get => progress; set => SetProgress(value); }
	internal virtual void SetProgress(int value) => progress = Math.Max(0, Math.Min(Max, value));
	internal override string Show() => Progress + "/" + Max;
}
public class SeekBar(Context context) : ProgressBar(context)
{
	public class ProgressChangedEventArgs : EventArgs { }
	public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
	internal override void SetProgress(int value)
	{
		int old = Progress;
		base.SetProgress(value);
		if (old != Progress) ProgressChanged?.Invoke(this, new());
	}
}

public class LinearLayout(Context context) : ViewGroup(context)
{
	public Orientation Orientation { get; set; }
	internal override ViewGroup.LayoutParams DefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
	public new class LayoutParams(int width, int height) : MarginLayoutParams(width, height);
}
public class RelativeLayout(Context context) : ViewGroup(context)
{
	internal override ViewGroup.LayoutParams DefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
	public new class LayoutParams(int width, int height) : MarginLayoutParams(width, height)
	{
		public void AddRule(LayoutRules verb) { }
		public void AddRule(LayoutRules verb, int anchor) { }
	}
}
public enum LayoutRules { LeftOf = 0, AlignParentLeft = 9, AlignParentRight = 11 }
public class FrameLayout(Context context) : ViewGroup(context)
{
	internal override ViewGroup.LayoutParams DefaultParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
}
public class ScrollView(Context context) : FrameLayout(context);

public abstract class AdapterView(Context context) : ViewGroup(context)
{
	public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
	public class ItemClickEventArgs(int position) : EventArgs { public int Position => position; }
	public IOnItemClickListener OnItemClickListener { get; set; }
	public event EventHandler<ItemClickEventArgs> ItemClick;
	internal abstract IListAdapter RawAdapter { get; }
	public bool PerformItemClick(View view, int position, long id)
	{
		if (OnItemClickListener == null && ItemClick == null) return false;
		OnItemClickListener?.OnItemClick(this, view, position, id);
		ItemClick?.Invoke(this, new(position));
		return true;
	}
	internal IEnumerable<View> Rows()
	{
		var a = RawAdapter;
		for (int i = 0; a != null && i < a.Count; i++) yield return a.GetView(i, null, this);
	}
}
public class ListView(Context context) : AdapterView(context)
{
	public IListAdapter Adapter { get; set; }
	internal override IListAdapter RawAdapter => Adapter;
	/// <summary>
	/// Ignored here, while Android scrolls the list to the given position.
	/// </summary>
	public void SetSelection(int position) { }
}

public interface IListAdapter
{
	int Count { get; }
	long GetItemId(int position);
	View GetView(int position, View convertView, ViewGroup parent);
}

// A list of items; the default row is a TextView with the item's text.
public class ArrayAdapter<T>(Context context, int resource, IList<T> objects) : Java.Lang.Object, IListAdapter
{
	readonly List<T> items = objects.ToList();
	public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>()) { }
	public Context Context => context;
	public virtual int Count => items.Count;
	public virtual T GetItem(int position) => items[position];
	public virtual long GetItemId(int position) => position;
	public void Add(T item) => items.Add(item);
	public void AddAll(ICollection collection) { foreach (T x in collection) items.Add(x); }
	public void Clear() => items.Clear();
	public virtual View GetView(int position, View convertView, ViewGroup parent)
	{
		// When resource is 0 or inflates to something other than a TextView, a bare TextView is
		// made here, while Android throws instead.
		var v = convertView as TextView ?? (resource != 0 ? LayoutInflater.FromContext(Context).Inflate(resource, parent, false) as TextView : null) ?? new TextView(Context);
		v.Text = items[position]?.ToString();
		return v;
	}
}
