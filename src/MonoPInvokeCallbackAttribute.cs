/*
 * Attribute taking a type argument that it does not store; it acts only as a marker.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
