using System;

// This attribute can only be applied to static methods because non-static
// methods cannot be called from unmanaged code using a delegate. The
// MonoPInvokeCallback attribute avoids the need to explicitly create a
// delegate using the method which incurs a small extra runtime cost in
// situations where you'd otherwise create a delegate just for the purpose
// of passing a function pointer to IL2CPP.
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// The delegate type argument is not stored; only the attribute's presence on a static callback
    /// method matters.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
