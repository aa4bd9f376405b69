/*
 * Gives each derived type T one shared instance, created during Singleton<T>'s type
 * initialisation.
 */
namespace SelneVio.Platform.Helpers
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        private static readonly T _instance = new T();

        public static T Instance => _instance;

        protected Singleton()
        {
        }
    }
}
