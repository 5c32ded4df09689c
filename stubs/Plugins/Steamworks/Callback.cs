// Stand-in for Steamworks.NET's Callback<T>: a handler registered for one kind of Steam callback,
// called from SteamAPI.RunCallbacks for each such callback the stand-ins post.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static List<Callback<T>> registered = new List<Callback<T>>();
        DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>();
            callback.func = func;
            registered.Add(callback);
            return callback;
        }

        internal static void Post(T param)
        {
            SteamAPI.pending.Enqueue(() =>
            {
                foreach (Callback<T> callback in registered.ToArray())
                {
                    callback.func(param);
                }
            });
        }
    }
}
