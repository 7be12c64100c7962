// Stand-in for AndroidX.RecyclerView.Widget (Xamarin.AndroidX): the end of a RecyclerView layout pass, told to its layout manager with the state of the pass.
namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            _layout?.OnLayoutCompleted(new State(_adapter?.ItemCount ?? 0));
        }

        public partial class State : Java.Lang.Object
        {
            internal State(int itemCount)
            {
                ItemCount = itemCount;
            }

            /// <summary>The number of items laid out.</summary>
            public int ItemCount { get; }
        }

        public abstract partial class LayoutManager
        {
            public virtual void OnLayoutCompleted(State state)
            {
            }
        }
    }
}
