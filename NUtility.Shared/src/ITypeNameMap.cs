/*
 * Resolves a Type from an assembly name and a type name.
 */
using System;

namespace NUtility.Shared
{
    public interface ITypeNameMap
    {
        Type Get(string assemblyName, string typeName);
    }
}
