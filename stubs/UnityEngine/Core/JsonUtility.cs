// Stand-in for UnityEngine: JsonUtility (serialized fields, nested [Serializable] classes, arrays, lists, enums).
using System;
using System.Collections;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// A ScriptableObject type is created and filled here; Unity's FromJson refuses types
			// derived from UnityEngine.Object and leaves them to FromJsonOverwrite.
			var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Runtime.Create(type, null);
			FromJsonOverwrite(json, o);
			return o;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				Fill(objectToOverwrite, doc.RootElement);
		}
		static void Fill(object target, JsonElement e)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			foreach (var f in Runtime.Fields(target.GetType(), true))
				if (e.TryGetProperty(f.Name, out var v)) f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
		}
		static object Read(JsonElement v, Type t, object existing)
		{
			var k = v.ValueKind;
			if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : k == JsonValueKind.Null ? null : v.GetRawText();
			if (t.IsEnum) return k == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
			if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.Number && v.GetDouble() != 0;
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (k == JsonValueKind.String) return Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
				return k == JsonValueKind.Number ? Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture) : existing;
			}
			if (typeof(Object).IsAssignableFrom(t)) return existing;
			if (k == JsonValueKind.Array)
			{
				var et = t.IsArray ? t.GetElementType() : Runtime.IsList(t) ? t.GetGenericArguments()[0] : null;
				if (et == null) return existing;
				var list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(et));
				foreach (var x in v.EnumerateArray()) list.Add(Read(x, et, null));
				if (!t.IsArray) return list;
				var arr = Array.CreateInstance(et, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			if (k != JsonValueKind.Object) return existing;
			var o = existing ?? Runtime.Create(t, null);
			Fill(o, v);
			return o;
		}
	}
}
