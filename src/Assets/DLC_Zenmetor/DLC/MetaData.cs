/*
 * Holds a list of pack id and hash records, built from records or read from and written to XML
 * with XmlSerializer, and answers hash lookups by id for cache loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace DLC
{
	public class SuperPack
	{
		public class Record
		{
			public string Id;
			public string Hash;
		}

		public class Logger : LoggerSingleton<Logger>
		{
			public Logger() { SetLoggerName("DLC.SuperPack"); }
		}

		public List<Record> Records = new List<Record>();
		
		public SuperPack()
		{
		}

		/// <summary>
		/// Returns a new instance on every access, so mutating one result never affects another.
		/// </summary>
		public static SuperPack Empty
		{
			get { return new SuperPack(); }
		}
		
		public static SuperPack CreateFrom(IEnumerable<Record> records)
		{
			var self = new SuperPack();
			
			foreach (var arg in records)
			{
				self.Records.Add(arg);
			}

			self.LogRecords();

			return self;
		}
		
		public static SuperPack CreateFromXML(Stream stream)
		{
			var xml = new XmlSerializer(typeof (SuperPack));
			var settings = new XmlReaderSettings();
			// Turns off external resource resolution and rejects documents that contain a DTD, so
			// reading one throws instead of processing it.
			settings.XmlResolver = null;
			settings.ProhibitDtd = true;
			SuperPack self;
			using (var reader = XmlReader.Create(stream, settings))
			{
				self = xml.Deserialize(reader) as SuperPack;
			}

			self.LogRecords();
			
			return self;
		}

		public void SaveToXML(Stream stream)
		{
			var xml = new XmlSerializer(typeof (SuperPack));

			xml.Serialize(stream, this);
		}
		
		/// <summary>
		/// Returns the hash of the first record whose id matches, or null when none does.
		/// </summary>
		public string GetHashById(string id)
		{
			var record = Records.Find(r => r.Id == id);
			return record != null ? record.Hash : null;
		}
		
		private void LogRecords()
		{
			var str = "Records:\n";
			foreach (Record record in Records)
			{
				str += string.Format("{0} <-> {1}\n", record.Hash, record.Id);
			}
		}
	}
}
