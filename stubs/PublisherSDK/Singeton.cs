// Stand-in for the publisher SDK's Singeton<T> (ByteDance.Union; the SDK's own spelling): one lazily created T.
namespace ByteDance.Union
{
    public class Singeton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance => _instance ??= new T();
    }
}
