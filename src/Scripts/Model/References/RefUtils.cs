using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Zenmetor.ContractKiller3.Model
{
	// Reads the reference's text values: a list of records is "Field=value,Field=value;Field=value,...",
	// a list of plain values is "a,b,c"; numbers in the invariant culture, enums by name.
	public static class RefUtils
	{
		private static readonly Random _random = new Random();

		public static List<T> ReadAll<T>(string convertedList)
		{
			List<T> list = new List<T>();
			if (string.IsNullOrEmpty(convertedList))
			{
				return list;
			}
			foreach (string record in convertedList.Split(';'))
			{
				if (record.Trim().Length > 0)
				{
					list.Add((T)ReadRecord(typeof(T), record));
				}
			}
			return list;
		}

		public static int GetInt(this IReference reference, string key)
		{
			return int.Parse(GetString(reference, key), CultureInfo.InvariantCulture);
		}

		public static float GetFloat(this IReference reference, string key)
		{
			return float.Parse(GetString(reference, key), CultureInfo.InvariantCulture);
		}

		public static string GetString(this IReference reference, string key)
		{
			return reference.Get<CommonRef>(key).value;
		}

		public static string GetRandomBaseRoomSetId(this IReference reference, List<string> baseUpgrades)
		{
			string groupId = reference.GetCurrentBaseRoomSetGroupId(baseUpgrades);
			List<BaseRoomSetRef> roomSets = reference.GetAll<BaseRoomSetRef>().FindAll(s => s.group_id == groupId);
			if (roomSets.Count == 0)
			{
				return null;
			}
			return roomSets[_random.Next(roomSets.Count)].id;
		}

		internal static object Convert(string text, Type type)
		{
			if (type == typeof(string))
			{
				return text;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text.Trim());
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type itemType = type.GetGenericArguments()[0];
				bool records = !itemType.IsPrimitive && !itemType.IsEnum && itemType != typeof(string);
				IList list = (IList)Activator.CreateInstance(type);
				foreach (string item in text.Split(records ? ';' : ','))
				{
					if (item.Trim().Length > 0)
					{
						list.Add(records ? ReadRecord(itemType, item) : Convert(item.Trim(), itemType));
					}
				}
				return list;
			}
			return System.Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
		}

		internal static void Set(object target, string name, string text)
		{
			Type type = target.GetType();
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field != null)
			{
				field.SetValue(target, Convert(text, field.FieldType));
				return;
			}
			PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property == null || property.GetSetMethod() == null)
			{
				throw new FormatException(type.Name + " has no member '" + name + "'");
			}
			property.SetValue(target, Convert(text, property.PropertyType), null);
		}

		private static object ReadRecord(Type type, string record)
		{
			object item = Activator.CreateInstance(type);
			foreach (string pair in record.Split(','))
			{
				if (pair.Trim().Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				if (eq < 0)
				{
					throw new FormatException("'" + pair + "' is not Field=value in " + type.Name);
				}
				Set(item, pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim());
			}
			return item;
		}
	}
}
