// Stand-in for the Unity engine: JsonUtility over public and [SerializeField] fields (nested [Serializable] classes, arrays, lists).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					WriteObject(writer, obj, 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			// Unity's FromJson does not support types derived from UnityEngine.Object such as
			// ScriptableObject, but this stub builds one through ScriptableObject.CreateInstance
			// and fills its fields, so such calls succeed here.
			object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Create(type);
			FromJsonOverwrite(json, target);
			return target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON must represent an object type.");
				}
				ReadFields(doc.RootElement, objectToOverwrite);
			}
		}

		private static object Create(Type type)
		{
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(ValueType); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSupported(f.FieldType))
					{
						yield return f;
					}
				}
			}
		}

		private static bool IsSupported(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSupported(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSupported(type.GetGenericArguments()[0]);
			}
			if (typeof(Object).IsAssignableFrom(type) || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type))
			{
				return false;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine";
		}

		private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
		{
			if (obj is ISerializationCallbackReceiver receiver)
			{
				receiver.OnBeforeSerialize();
			}
			writer.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.FieldType, f.GetValue(obj), depth);
			}
			writer.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
		{
			if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? "");
			}
			else if (type == typeof(bool))
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (type == typeof(float))
			{
				writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type == typeof(double))
			{
				writer.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type == typeof(char))
			{
				writer.WriteNumberValue((char)value);
			}
			else if (type.IsPrimitive || type == typeof(decimal))
			{
				writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value is IEnumerable items && depth < 10)
				{
					foreach (object item in items)
					{
						WriteValue(writer, element, item ?? Create(element), depth + 1);
					}
				}
				writer.WriteEndArray();
			}
			else if (depth >= 10)
			{
				writer.WriteStartObject();
				writer.WriteEndObject();
			}
			else
			{
				WriteObject(writer, value ?? Create(type), depth + 1);
			}
		}

		private static void ReadFields(JsonElement element, object target)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (element.TryGetProperty(f.Name, out JsonElement value))
				{
					f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
				}
			}
			if (target is ISerializationCallbackReceiver receiver)
			{
				receiver.OnAfterDeserialize();
			}
		}

		private static object ReadValue(JsonElement value, Type type, object existing)
		{
			if (type == typeof(string))
			{
				return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Null ? existing : value.GetRawText();
			}
			if (type == typeof(bool))
			{
				return value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0);
			}
			if (type.IsEnum)
			{
				if (value.ValueKind == JsonValueKind.String)
				{
					return Enum.TryParse(type, value.GetString(), true, out object parsed) ? parsed : existing;
				}
				return value.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, value.GetInt64()) : existing;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (value.ValueKind == JsonValueKind.Number)
				{
					if (type == typeof(char))
					{
						return (char)value.GetInt32();
					}
					if (type == typeof(float) || type == typeof(double))
					{
						return Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
					}
					return Convert.ChangeType(decimal.Parse(value.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				}
				if (value.ValueKind == JsonValueKind.String && double.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
				{
					return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
				}
				return existing;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (value.ValueKind != JsonValueKind.Array)
				{
					return existing;
				}
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in value.EnumerateArray())
				{
					list.Add(ReadValue(item, element, null));
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					return array;
				}
				return list;
			}
			if (value.ValueKind != JsonValueKind.Object)
			{
				return existing;
			}
			object target = existing ?? Create(type);
			ReadFields(value, target);
			return target;
		}
	}
}
