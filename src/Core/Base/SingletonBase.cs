/*
 * Lazy singleton base. The first read of instance builds T with its parameterless constructor and
 * calls Init once, and later reads return that same object. instanceExists checks for the object
 * without creating it, and Reset is left to each subclass.
 */
namespace Core.Base
{
    public abstract class SingletonBase<T> where T : SingletonBase<T>,new() 
    {
        protected abstract void Init();
        public abstract void Reset();

        private static T _instance;
        public static T instance
        {
            get
            {
                if(_instance != null)
                    return _instance;

                _instance = new T();
                _instance.Init();
                return _instance;
            }

            protected set { }
        }

        public static bool instanceExists
        {
            get { return _instance != null; }
        }
    }
}
