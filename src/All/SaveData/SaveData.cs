/*
 * Stores one instance of each class T as XML in the app's persistent data folder, under a file
 * named after T's type name, so Load, Save and Delete for the same T share one path. Load returns
 * null when the file is absent or its root does not cast to T. The two plain-text helpers work on
 * any path the caller gives.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets._Scripts.All.SaveData {
	public static class SaveData<T> where T : class {
		public static T Load() {
			Type type = typeof (T);
			string path = string.Format ("{0}/{1}.xml", Application.persistentDataPath, type.Name);

			if(File.Exists(path)) {
				using (var r = new FileStream(path, FileMode.Open)) {
					var sr = new XmlSerializer(type);
					// DTD processing is prohibited and no resolver is set, so the file cannot pull
					// in outside entities or definitions while it is read.
					var settings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};
					using (var reader = XmlReader.Create(r, settings)) {
						return sr.Deserialize(reader) as T;
					}
				}
			}
			return null;
		}

		public static void Save(T data) {
			Type type = typeof (T);
			string path = string.Format ("{0}/{1}.xml", Application.persistentDataPath, type.Name);

			using (var r = new FileStream(path, FileMode.Create)) {
				var sr = new XmlSerializer(type);
				sr.Serialize(r, data);
			}
		}

		public static void Delete() {
			Type type = typeof (T);
			string path = string.Format ("{0}/{1}.xml", Application.persistentDataPath, type.Name);
			File.Delete(path);
		}

		public static void WriteToFile(string data, string path) {
			using (Stream stream = new FileStream(path, FileMode.Create)) {
				var writer = new StreamWriter(stream);
				writer.WriteLine(data);
				writer.Flush();
			}
		}

		public static string ReadFromFile(string path) {
			return File.ReadAllText(path);
		}
	}
}
