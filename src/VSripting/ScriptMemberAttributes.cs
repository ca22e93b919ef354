using System;

/// <summary>
/// Marks a method as callable from the scripting tool.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class ScriptMethodAttribute : Attribute
{
}

/// <summary>
/// Marks an event field as one the scripting tool can listen to.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Event, AllowMultiple = false, Inherited = true)]
public class ScriptEventAttribute : Attribute
{
}
