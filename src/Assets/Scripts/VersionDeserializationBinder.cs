using System;
using System.Reflection;
using System.Runtime.Serialization;

// Binds the types of a profile written by another build of the game to this build's types
public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
		{
			Type type = Type.GetType(string.Format("{0}, {1}", typeName, Assembly.GetExecutingAssembly().FullName));
			if (type != null)
				return type;
		}
		return Type.GetType(typeName);
	}
}
