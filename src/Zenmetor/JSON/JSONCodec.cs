// The maker's JSON codec, handing on to Newtonsoft.Json with Unity's field rule: public fields and
// [SerializeField] private ones (plus field-named "_x" properties); subclasses keep their type name.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Zenmetor.JSON
{
	public static class JSONCodec
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			SerializationBinder = new GameTypesBinder(),
			TypeNameHandling = TypeNameHandling.Auto,
			TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
			Converters = new List<JsonConverter> { new StringEnumConverter() },
		};

		public static string Encode(object obj)
		{
			return Encode(obj, false);
		}

		public static string Encode(object obj, bool pretty)
		{
			return JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, settings);
		}

		public static T Decode<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				var names = new HashSet<string>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					var declared = new List<MemberInfo>();
					foreach (FieldInfo f in t.GetFields(flags))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
						{
							continue;
						}
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && names.Add(f.Name))
						{
							declared.Add(f);
						}
					}
					foreach (PropertyInfo p in t.GetProperties(flags))
					{
						// a property named like a field took that field's place and keeps its key
						if (p.Name.StartsWith("_") && p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && names.Add(p.Name))
						{
							declared.Add(p);
						}
					}
					members.InsertRange(0, declared);
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}

		class GameTypesBinder : DefaultSerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = typeof(JSONCodec).Assembly.GetType(typeName);
				if (type == null)
				{
					throw new JsonSerializationException("Type not allowed in JSON: " + typeName);
				}
				return type;
			}
		}
	}
}
