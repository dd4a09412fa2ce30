// Stands in for Android.Widget (text views, buttons, images, layouts, lists, adapters, seek bars, toasts) and Android.Text input types as the app calls them.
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
using Android.Views.InputMethods;
using AndroidStandIn;

namespace Android.Text
{
    [Flags] public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90, TextFlagMultiLine = 0x20000, NumberVariationPassword = 0x10 }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
}

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public partial class TextView : View
    {
        public interface IOnEditorActionListener { bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e); }
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        string text = "";
        public virtual string Text { get => text; set => text = value ?? ""; }
        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void SetTextColor(Color color) { }
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
        public void SetMinHeight(int minHeight) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        IOnEditorActionListener editorListener;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;
        internal bool Masked => (InputType & InputTypes.TextVariationPassword) == InputTypes.TextVariationPassword;
        internal override string Show() => "\"" + (Masked ? new string('*', Text.Length) : Text) + "\"" + (Text == "" && !string.IsNullOrEmpty(Hint) ? " (" + Hint + ")" : "");
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetSelection(int index) { }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
        public override bool PerformClick() { Checked = !Checked; base.PerformClick(); return true; }
        internal override string Show() => (Checked ? "[x] " : "[ ] ") + base.Show();
    }
    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public partial class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) => Drawable = Drawable.FromResource(resId);
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
    }
    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        int progress;
        public int Max { get; set; } = 100;
        public virtual int Progress { get => progress; set => SetProgressInternal(value, false); }
        internal virtual void SetProgressInternal(int value, bool fromUser) => progress = Math.Max(0, Math.Min(Max, value));
        internal override string Show() => Progress + "/" + Max;
    }
    public abstract partial class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public partial class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public class ProgressChangedEventArgs : EventArgs
        {
            internal ProgressChangedEventArgs(int progress) { Progress = progress; }
            public int Progress { get; }
        }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        internal override void SetProgressInternal(int value, bool fromUser)
        {
            int old = Progress;
            base.SetProgressInternal(value, fromUser);
            if (old != Progress) ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress));
        }
        /// <summary>The console's `seek`: the user drags to a value.</summary>
        internal void Seek(int value) => SetProgressInternal(value, true);
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }
        internal override ViewGroup.LayoutParams DefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams DefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int anchor) { }
        }
    }
    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }
    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams DefaultParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
    }
    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract partial class AdapterView : ViewGroup
    {
        public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IOnItemClickListener OnItemClickListener { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal abstract IAdapter RawAdapter { get; }
        /// <summary>Clicks row N: builds the row from the adapter's GetView and reports it.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            if (OnItemClickListener == null && ItemClick == null) return false;
            OnItemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
        internal IEnumerable<View> Rows()
        {
            var a = RawAdapter;
            for (int i = 0; a != null && i < a.Count; i++) yield return a.GetView(i, null, this);
        }
    }
    public partial class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get; set; }
        internal override IAdapter RawAdapter => Adapter;
        public void SetSelection(int position) { }
    }

    public partial interface IAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public partial interface IListAdapter : IAdapter { }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        protected BaseAdapter() { }
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>A list of items; the default row is a TextView with the item's text.</summary>
    public partial class ArrayAdapter<T> : BaseAdapter
    {
        readonly List<T> items;
        readonly int resource;
        public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) { Context = context; this.resource = resource; items = objects.ToList(); }
        public Context Context { get; }
        public override int Count => items.Count;
        public virtual T GetItem(int position) => items[position];
        public override long GetItemId(int position) => position;
        public void Add(T item) => items.Add(item);
        public void AddAll(ICollection collection) { foreach (T x in collection) items.Add(x); }
        public void Clear() => items.Clear();
        public void Remove(T item) => items.Remove(item);
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = convertView as TextView ?? (resource != 0 ? LayoutInflater.FromContext(Context).Inflate(resource, parent, false) as TextView : null) ?? new TextView(Context);
            v.Text = items[position]?.ToString();
            return v;
        }
    }

}

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
    public partial class Typeface : Java.Lang.Object
    {
        /// <summary>As Android: a missing font asset cannot make a typeface.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            using (mgr.Open(path)) return new Typeface();
        }
    }
}

namespace Android.Content.Res
{
    public partial class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName) => Device.Current.App.GetManifestResourceStream("Assets/" + fileName) ?? throw new Java.IO.IOException(fileName);
    }
}

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
}
