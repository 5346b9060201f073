/*
 * Holds per-type options for JSON factory generation; everything is on by default except isStatic
 * and ignoreInheritedMembers.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public sealed class JsonFactoryAttribute : System.Attribute {
	public bool generate = true;
	public bool isStatic = false;
	public bool serializeFields = true;
	public bool serializeProperties = true;
	public bool ignoreInheritedMembers = false;
}
