using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ReferenceManagement;

namespace Zenmetor.ContractKiller3
{
	// The game's static data: every row of reference.xml (<ClassName id=".." field=".."/>) in one id space,
	// plus the timed override patches of reference_override.xml.
	public class Reference : IReference
	{
		private static Dictionary<string, Type> _classes;

		private readonly List<EntityRef> _entities = new List<EntityRef>();
		private readonly Dictionary<string, EntityRef> _byId = new Dictionary<string, EntityRef>();
		private readonly Dictionary<Type, IList> _lists = new Dictionary<Type, IList>();

		public PatchingSchedule patchingSchedule = new PatchingSchedule();

		public void ParseTables(Stream stream)
		{
			foreach (XmlElement row in ReadRows(stream))
			{
				Type type;
				if (!Classes.TryGetValue(row.Name, out type))
				{
					throw new FormatException("Reference: unknown class <" + row.Name + ">");
				}
				EntityRef entity = (EntityRef)Activator.CreateInstance(type);
				entity.refClass = row.Name;
				foreach (XmlAttribute attribute in row.Attributes)
				{
					try
					{
						RefUtils.Set(entity, attribute.Name, attribute.Value);
					}
					catch (Exception e)
					{
						throw new FormatException("Reference: <" + row.Name + " id=\"" + row.GetAttribute("id") + "\"> " + attribute.Name + "=\"" + attribute.Value + "\": " + e.Message, e);
					}
				}
				if (string.IsNullOrEmpty(entity.id) || _byId.ContainsKey(entity.id))
				{
					throw new FormatException("Reference: missing or repeated id '" + entity.id + "' in <" + row.Name + ">");
				}
				_entities.Add(entity);
				_byId.Add(entity.id, entity);
			}
			_lists.Clear();
		}

		public void postLoadProcess()
		{
			foreach (EntityRef entity in _entities)
			{
				entity.CacheReference(this);
			}
		}

		public void RefreshEntities()
		{
			foreach (EntityRef entity in _entities)
			{
				IOverridableRef overridable = entity as IOverridableRef;
				if (overridable != null)
				{
					overridable.Refresh();
				}
			}
		}

		// <patch id=".."><timing start=".." end=".."/><ClassName id="entity id" field="value"/>...</patch>
		public void ParsePatchingSchedule(Stream stream)
		{
			patchingSchedule = new PatchingSchedule();
			foreach (XmlElement element in ReadRows(stream))
			{
				Patch patch = new Patch();
				patch.id = element.GetAttribute("id");
				foreach (XmlElement row in element.ChildNodes.OfType<XmlElement>())
				{
					if (row.Name == "timing")
					{
						PatchTiming timing = new PatchTiming();
						RefUtils.Set(timing, "start", row.GetAttribute("start"));
						RefUtils.Set(timing, "end", row.GetAttribute("end"));
						patch.timings.Add(timing);
						continue;
					}
					string id = Get<EntityRef>(row.GetAttribute("id")).id;
					Dictionary<string, string> values;
					if (!patch.values.TryGetValue(id, out values))
					{
						patch.values[id] = values = new Dictionary<string, string>();
					}
					foreach (XmlAttribute attribute in row.Attributes)
					{
						if (attribute.Name != "id")
						{
							values[attribute.Name] = attribute.Value;
						}
					}
				}
				patchingSchedule.patches.Add(patch);
			}
		}

		public T Get<T>(string id) where T : class
		{
			T entity = Find<T>(id);
			if (entity == null)
			{
				throw new KeyNotFoundException("Reference: no " + typeof(T).Name + " with id '" + id + "'");
			}
			return entity;
		}

		public T Find<T>(string id) where T : class
		{
			EntityRef entity;
			if (id == null || !_byId.TryGetValue(id, out entity))
			{
				return null;
			}
			return entity as T;
		}

		// A copy in file order: some callers sort what they get.
		public List<T> GetAll<T>() where T : class
		{
			IList list;
			if (!_lists.TryGetValue(typeof(T), out list))
			{
				list = _entities.OfType<T>().ToList();
				_lists[typeof(T)] = list;
			}
			return new List<T>((List<T>)list);
		}

		public string GetOverrideOrDefault(string id, string propertyName, string defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		public int GetOverrideOrDefault(string id, string propertyName, int defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		public float GetOverrideOrDefault(string id, string propertyName, float defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		public bool GetOverrideOrDefault(string id, string propertyName, bool defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		public DateTime GetOverrideOrDefault(string id, string propertyName, DateTime defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		public List<string> GetOverrideOrDefault(string id, string propertyName, List<string> defaultValue)
		{
			return Override(id, propertyName, defaultValue);
		}

		// The base starts at the lowest BaseInfoRef tier; each owned tier upgrade adds its value.
		public int GetInitBaseTier(List<string> baseUpgrades)
		{
			List<BaseInfoRef> tiers = GetAll<BaseInfoRef>();
			float first = tiers.Count > 0 ? tiers.Min(t => t.tier) : 1f;
			return (int)SumBaseParameter(BaseUpgradeRef.Type.tier, first, int.MaxValue, baseUpgrades);
		}

		// A parameter starts at the CommonRef of its name (0 without one) and grows with the owned upgrades up to the tier.
		public float GetInitBaseParameter(BaseUpgradeRef.Type parameterType, int tier, List<string> baseUpgrades)
		{
			CommonRef start = Find<CommonRef>(parameterType.ToString());
			float value = start != null ? (float)RefUtils.Convert(start.value, typeof(float)) : 0f;
			return SumBaseParameter(parameterType, value, tier, baseUpgrades);
		}

		// The room-set group of the highest level whose required upgrades are all owned.
		public string GetCurrentBaseRoomSetGroupId(List<string> baseUpgrades)
		{
			BaseRoomSetGroupRef current = null;
			foreach (BaseRoomSetGroupRef group in GetAll<BaseRoomSetGroupRef>())
			{
				if ((current == null || group.level > current.level)
					&& group.GetRequiredUpgrades().All(u => u.Length == 0 || baseUpgrades.Contains(u)))
				{
					current = group;
				}
			}
			return current != null ? current.id : null;
		}

		private float SumBaseParameter(BaseUpgradeRef.Type parameterType, float start, int maxTier, List<string> baseUpgrades)
		{
			BaseUpgradeRef sum = new BaseUpgradeRef();
			sum.parameter_id = parameterType.ToString();
			sum.parameter_value = start;
			foreach (string id in baseUpgrades)
			{
				BaseUpgradeRef upgrade = Find<BaseUpgradeRef>(id);
				if (upgrade != null && upgrade.tier <= maxTier)
				{
					sum.Add(upgrade);
				}
			}
			return sum.parameter_value;
		}

		private T Override<T>(string id, string propertyName, T defaultValue)
		{
			DateTime now = DateTime.UtcNow;
			string text = null;
			foreach (Patch patch in patchingSchedule.patches)
			{
				Dictionary<string, string> values;
				string value;
				if (patch.values.TryGetValue(id, out values) && values.TryGetValue(propertyName, out value) && patch.IsActive(now))
				{
					text = value;
				}
			}
			return text == null ? defaultValue : (T)RefUtils.Convert(text, typeof(T));
		}

		private static IEnumerable<XmlElement> ReadRows(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			return document.DocumentElement.ChildNodes.OfType<XmlElement>();
		}

		private static Dictionary<string, Type> Classes
		{
			get
			{
				if (_classes == null)
				{
					_classes = typeof(EntityRef).Assembly.GetTypes()
						.Where(t => typeof(EntityRef).IsAssignableFrom(t) && !t.IsAbstract)
						.ToDictionary(t => t.Name);
				}
				return _classes;
			}
		}
	}
}
