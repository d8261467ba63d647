/*
 * Looks up a method by name and binding flags, optionally walking up through base types until one
 * yields a match.
 */
using System;
using System.Reflection;

public static class ReflectionUtil
{
    public static MethodInfo GetMethod(Type TargetType, string MethodName, BindingFlags bindFlag, bool incHirechy)
    {
        MethodInfo method = TargetType.GetMethod(MethodName, bindFlag);

        if (null != method)
        {
            return method;
        }

        if (incHirechy && null != TargetType.BaseType)
        {
            return GetMethod(TargetType.BaseType, MethodName, bindFlag, incHirechy);
        }
        // Reached when hierarchy search is off or no type in the chain has the method.
        return null;
    }
}
