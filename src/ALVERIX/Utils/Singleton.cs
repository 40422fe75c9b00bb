/*
 * Creates one instance per derived type T on first access to Instance, using double-checked
 * locking so concurrent first calls create only one. Creation goes through Activator with
 * nonPublic set to true, so T may keep its constructor non-public.
 */
using System;

namespace ALVERIX.Utils
{
    /// <summary>
    /// Singleton patern implementation. 
    /// For inheritance use next format
    /// MyClass : Singleton<MyClass>
    /// </summary>
    /// <typeparam name="T"> class type </typeparam>
    public abstract class Singleton<T> where T : class
    {
        #region Singleton Property

        /// <summary>
        /// Static fields are separate for each closed generic type, so each Singleton&lt;Foo&gt;
        /// holds its own instance.
        /// </summary>
        private static T instance;
        private static readonly object instanceLock = new object();

        protected Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // keeps a thread that waited on the lock from creating a second one.
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = CreateInstance();
                        }
                    }
                }

                return instance;
            }
        }

        private static T CreateInstance()
        {
            return Activator.CreateInstance(typeof(T), true) as T;
        }

        #endregion
    }
}
