// Stand-in for the engine's PowerLanguage library: a pair of values.
namespace PowerLanguage
{
    public class Pair<T1, T2>
    {
        public Pair() { }

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }
        public T2 Second { get; set; }
    }

    /// <summary>Two values of one type, e.g. the first and last row of a range.</summary>
    public class Pair<T> : Pair<T, T> { }

    /// <summary>The engine's command ids (the program names none of them).</summary>
    public enum CommandID { }
}
