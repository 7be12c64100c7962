// Stand-in for AndroidX.DrawerLayout.Widget.DrawerLayout (Xamarin.AndroidX): the layout with a sliding start drawer; it keeps whether the drawer is open and tells its listener.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout : ViewGroup
    {
        private IDrawerListener _listener;
        private View _drawer;
        private bool _open;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void SetDrawerListener(IDrawerListener listener) => _listener = listener;

        public virtual bool IsDrawerOpen(int drawerGravity) => _open;

        public virtual void OpenDrawer(int gravity) => Slide(true);

        public virtual void CloseDrawer(int gravity) => Slide(false);

        public virtual void CloseDrawer(View drawerView)
        {
            _drawer = drawerView;
            Slide(false);
        }

        private void Slide(bool open)
        {
            if (_open == open)
            {
                return;
            }

            _open = open;
            _listener?.OnDrawerSlide(_drawer, open ? 1f : 0f);
            if (open)
            {
                _listener?.OnDrawerOpened(_drawer);
            }
            else
            {
                _listener?.OnDrawerClosed(_drawer);
            }
        }

        public partial interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(View drawerView);

            void OnDrawerOpened(View drawerView);

            void OnDrawerSlide(View drawerView, float slideOffset);
        }
    }
}
