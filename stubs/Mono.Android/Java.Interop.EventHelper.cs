// Stand-in for Mono.Android's Java.Interop.EventHelper: the glue behind a bound C# event over a Java
// listener setter. The first handler creates the implementor and hands it to the setter; later
// handlers chain onto it; when the last one goes, the listener is unset and the implementor freed.
using System;

namespace Java.Interop
{
    public static partial class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
            {
                return;
            }
            remove(impl);
            if (empty(impl))
            {
                unsetListener(impl);
                implementor = null;
                impl.Dispose();
            }
        }
    }
}
