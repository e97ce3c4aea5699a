/*
 * Builds an object from a type name using reflection and its parameterless constructor.
 */
using System;

namespace TALTALOR.Common.Base
{
    public class ObjCreator
    {
        public static object CreateObject(string className)
        {
            Type _type = Type.GetType(className);
            return Activator.CreateInstance(_type);
        }
    }
}
