using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Marks a field or property; the mark does not carry over to overriding members.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
public sealed class JsonNonSerializedAttribute : System.Attribute
{
}
