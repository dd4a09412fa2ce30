// Stands in for Android.Views (View, ViewGroup, LayoutInflater, Window) and Android.Views.InputMethods as the app calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
    public partial interface IViewParent { }

    /// <summary>A view: id, visibility, click, parent; Show() is its line on the console screen.</summary>
    public partial class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLayoutChangeListener { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = -1;
        public virtual ViewStates Visibility { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Width => 0;
        public int Height => 0;
        public Drawable Background { get; set; }
        public Resources Resources => Context?.Resources ?? Resources.System;
        public Android.OS.IBinder WindowToken { get; } = new Token();
        sealed class Token : Java.Lang.Object, Android.OS.IBinder { }

        public event EventHandler Click;
        IOnClickListener clickListener;
        public void SetOnClickListener(IOnClickListener l) => clickListener = l;
        public virtual bool PerformClick()
        {
            if (clickListener == null && Click == null) return false;
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
        public bool HasOnClickListeners => Click != null || clickListener != null;

        readonly List<IOnLayoutChangeListener> layoutListeners = new List<IOnLayoutChangeListener>();
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener l) { layoutListeners.Add(l); Post(() => l.OnLayoutChange(this, 0, 0, 0, 0, 0, 0, 0, 0)); }

        public bool Post(Action action) { Device.Current.Post(action); return true; }
        public bool RequestFocus() { if (Context is Android.App.Activity a) a.focus = this; return true; }
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = Drawable.FromResource(resid);
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => Find(id) as T;
        internal virtual View Find(int id) => Id == id ? this : null;
        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        /// <summary>Shown on the console: visible all the way up.</summary>
        internal bool Shown { get { for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        /// <summary>This view's text on the console screen (after its id); null shows only the id.</summary>
        internal virtual string Show() => null;
    }

    public partial class ViewGroup : View, IViewParent
    {
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2, FillParent = -1;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int RightMargin { get; set; }
        }

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        readonly List<View> children = new List<View>();
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters ??= DefaultParams();
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, -1); }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        internal override IEnumerable<View> Children => children;
        /// <summary>The layout params a child gets from this parent (Android's generated defaults).</summary>
        internal virtual LayoutParams DefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal override View Find(int id) => Id == id ? this : children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    /// <summary>Builds views from the app's embedded layout XML.</summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = AndroidStandIn.Inflater.Build(context, resource);
            if (root != null) v.LayoutParameters = root.DefaultParams();
            if (root != null && attachToRoot) { root.AddView(v); return root; }
            return v;
        }
    }

    public partial class MotionEvent : Java.Lang.Object { }
    public partial class KeyEvent : Java.Lang.Object { }

    public enum WindowFeatures { NoTitle = 1 }
    public partial class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View(null);
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        internal SoftInput SoftInputMode;
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>The soft keyboard: nothing to show or hide here.</summary>
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
