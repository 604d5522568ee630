using System;

namespace OsaSimulator.Debug
{
    // ---------------------------------------------------------------
    /// <summary>
    /// The ArgMethodInvoker delegate.
    /// </summary>
    /// <param name="o">The 'object'.</param>
    public delegate void ArgMethodInvoker(Object o);
}

namespace OsaSimulator.UI
{
    /// <summary>
    /// The StringMethodInvoker delegate.
    /// </summary>
    /// <param name="s">The 'string'.</param>
    public delegate void StringMethodInvoker(string s);

    /// <summary>
    /// The StringBoolMethodInvoker delegate.
    /// </summary>
    /// <param name="s">The 'string'.</param>
    /// <param name="b">The 'boolean'.</param>
    public delegate void StringBoolMethodInvoker(string s, bool b);
}
// ---------------------------------------------------------------
