/*
 * Hosts the graph layout as a plain fragment that has no logic of its own beyond inflating it.
 */
using Android.OS;
using Android.Views;
using Android.App;

namespace SelneVio.Android
{
    public class EmptyFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false for attachToRoot leaves it to the fragment manager to add the view to
            // the container.
            return inflater.Inflate(Resource.Layout.graph, container, false);
        }
    }
}
