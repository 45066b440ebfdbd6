using System.Linq;

namespace Common.Utility
{
    /// <summary>
    /// One shared T per closed generic type. It is created on the first read of Instance. T can
    /// still be constructed directly elsewhere.
    /// </summary>
    public class SingletonProvider<T> where T : new()
    {

        /// <summary>
        /// There must be a private ctor to stop
        /// clients ctor'ing this class.  Padding
        /// constructor with private doesn not stop
        /// Reflection based utilities from constructing
        /// It does affect normal use though.
        /// </summary>
        private SingletonProvider()
        {
        }

        /// <summary>
        /// The accessor that clients use to ask for
        /// the instance!
        /// </summary>
        public static T Instance
        {
            get
            {
                return SingletonCreator.instance;
            }
        }

        /// <summary>
        /// Here is the actual
        /// Singleton pattern implementation
        /// </summary>
        class SingletonCreator
        {

            internal static readonly T instance;

            /// <summary>
            /// Using a static ctor we can abstract
            /// some of the lazy instantiation work.
            /// The instance is created the first time
            /// this class is accessed.
            /// </summary>
            static SingletonCreator()
            {
                // The CLR runs this static constructor once, guarded across threads. If new T()
                // throws, every later read of Instance throws TypeInitializationException.
                instance = new T();
                return;
            }
        }
    }

}
