using System;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    /// <summary>
    /// The one instance of a tool, settings or service class that the suite's commands, tools and extensions share
    /// (<c>XtSingleton&lt;T&gt;.Instance</c>); written from its callers, no file of the first commit holds it.
    /// The instance is made on first use, through the class's own parameterless constructor.
    /// </summary>
    public static class XtSingleton<T> where T : class
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
