// Stand-in for Mono.Android: members the app calls that the stand-in's areas do not hold yet
// (partial declarations only; the lead moves each into the file of its area).
namespace Java.Lang
{
    public partial class Object
    {
        /// <summary>As in Mono.Android: a string is passed where a Java object is asked for (format arguments).</summary>
        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public partial class Throwable
    {
        public void PrintStackTrace() => System.Console.Error.WriteLine(ToString());
    }
}
