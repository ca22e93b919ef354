/*
 * Marks a class for the scripting tools. It may appear once per class and is inherited by
 * subclasses; it has no data.
 */
using System;

namespace VSripting
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ToolScriptAttribute : System.Attribute
    {
    }
}
