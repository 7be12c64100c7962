// Stand-in for Com.Scottyab.Rootbeer.RootBeer (RootBeer): root detection; the host device runs no su binary or root app, so it reports not rooted.
using Android.Content;

namespace Com.Scottyab.Rootbeer
{
    public partial class RootBeer : Java.Lang.Object
    {
        public RootBeer(Context context)
        {
        }

        public virtual bool IsRootedWithoutBusyBoxCheck => false;
    }
}
