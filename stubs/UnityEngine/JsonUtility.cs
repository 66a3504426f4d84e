// Stand-in for Unity's JsonUtility (UnityEngine): Unity's serializer rules over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

// IsNotSerialized and TypeAttributes.Serializable are marked obsolete (BinaryFormatter), but they are exactly [NonSerialized] and [Serializable].
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>
	/// Writes and reads objects as JSON by Unity's serializer rules. SerializationRules picks the
	/// fields Unity would keep, from base class to derived class in declaration order, and caches
	/// them per type. JsonUtility walks those fields, writing through a small indenting writer and
	/// reading from System.Text.Json elements. On reading, a value whose JSON kind does not fit its
	/// field is skipped, so the field keeps what it held.
	/// </summary>
	internal static class SerializationRules
	{
		static readonly ConcurrentDictionary<Type, List<FieldInfo>> fieldCache = new ConcurrentDictionary<Type, List<FieldInfo>>();
		static readonly ConcurrentDictionary<Type, bool> typeCache = new ConcurrentDictionary<Type, bool>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static List<FieldInfo> Fields(Type t)
		{
			if (t == null) throw new ArgumentNullException("t");
			return fieldCache.GetOrAdd(t, CollectFields);
		}

		static List<FieldInfo> CollectFields(Type t)
		{
			var chain = new List<Type>();
			for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
			var result = new List<FieldInfo>();
			var hidden = new List<FieldInfo>();
			foreach (var type in chain)
			{
				// Fields of the engine's own Object classes (Object, Component, MonoBehaviour...) are not user data.
				if (IsEngineNamespace(type) && IsUnityObject(type)) continue;
				var declared = type.GetFields(Declared);
				Array.Sort(declared, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
				foreach (var f in declared)
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !IsSerializableType(f.FieldType)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) result.Add(f);
					else hidden.Add(f);
				}
			}
			// Engine value types (Rect, Keyframe...) and AnimationCurve serialize their native state even if the stand-in keeps it private.
			if (result.Count == 0 && IsEngineNamespace(t) && (t.IsValueType || t == typeof(AnimationCurve))) return hidden;
			return result;
		}

		public static bool IsSerializableType(Type t)
		{
			if (t == null) return false;
			return typeCache.GetOrAdd(t, ComputeSerializable);
		}

		static bool ComputeSerializable(Type t)
		{
			if (t.IsByRef || t.IsPointer || t.ContainsGenericParameters) return false;
			if (IsPrimitive(t) || t == typeof(string) || t.IsEnum) return true;
			if (IsUnityObject(t)) return true;
			if (t.IsArray)
			{
				if (!t.IsSZArray) return false;
				var e = t.GetElementType();
				return !IsListOrArray(e) && IsSerializableType(e);
			}
			if (IsList(t))
			{
				var e = t.GetGenericArguments()[0];
				return !IsListOrArray(e) && IsSerializableType(e);
			}
			return IsSerializableClass(t);
		}

		public static bool IsSerializableClass(Type t)
		{
			if (t == null || t.IsByRef || t.IsPointer || t.IsArray || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters) return false;
			if (IsPrimitive(t) || t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object)) return false;
			if (IsUnityObject(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t == typeof(AnimationCurve)) return true;
			if (t.IsValueType && IsEngineNamespace(t)) return true;
			if ((t.Attributes & TypeAttributes.Serializable) == 0) return false;
			// The base library marks Dictionary, Nullable, DateTime, Guid... [Serializable]; Unity serializes none of them.
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal)))) return false;
			return true;
		}

		internal static bool IsPrimitive(Type t)
		{
			return t == typeof(bool) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint)
				|| t == typeof(long) || t == typeof(ulong) || t == typeof(float) || t == typeof(double) || t == typeof(char);
		}

		internal static bool IsUnityObject(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }
		internal static bool IsEngineNamespace(Type t) { return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal)); }
		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		internal static bool IsListOrArray(Type t) { return t.IsArray || IsList(t); }
		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		internal static object CreateInstance(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}

	public static class JsonUtility
	{
		const int MaxDepth = 10;
		static readonly object Skip = new object();
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var type = obj.GetType();
			if (SerializationRules.IsUnityObject(type) && SerializationRules.IsEngineNamespace(type)) throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
			var w = new Writer(prettyPrint);
			WriteObject(w, obj, type, 0);
			return w.ToString();
		}

		public static T FromJson<T>(string json)
		{
			var o = FromJson(json, typeof(T));
			return o == null ? default(T) : (T)o;
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (type == null) throw new ArgumentNullException("type");
			if (type.IsAbstract || type.IsInterface || SerializationRules.IsUnityObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			using (var doc = Parse(json))
			{
				var target = SerializationRules.CreateInstance(type);
				ReadObject(doc.RootElement, target, type);
				return target;
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
			var type = objectToOverwrite.GetType();
			if (SerializationRules.IsUnityObject(type) && SerializationRules.IsEngineNamespace(type)) throw new ArgumentException("Engine types cannot be overwritten from JSON outside of the Editor.");
			using (var doc = Parse(json)) ReadObject(doc.RootElement, objectToOverwrite, type);
		}

		static JsonDocument Parse(string json)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { MaxDepth = 1024 }); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			if (doc.RootElement.ValueKind != JsonValueKind.Object)
			{
				doc.Dispose();
				throw new ArgumentException("JSON must represent an object type.");
			}
			return doc;
		}

		// Writing

		static void WriteObject(Writer w, object obj, Type type, int depth)
		{
			w.BeginObject();
			if (depth <= MaxDepth)
			{
				var receiver = obj as ISerializationCallbackReceiver;
				if (receiver != null) receiver.OnBeforeSerialize();
				foreach (var f in SerializationRules.Fields(type))
				{
					w.Name(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			}
			w.EndObject();
		}

		static void WriteValue(Writer w, object v, Type t, int depth)
		{
			if (t == typeof(string)) w.String((string)v ?? "");
			else if (t == typeof(bool)) w.Raw((bool)v ? "true" : "false");
			else if (t == typeof(float)) WriteReal(w, (float)v, ((float)v).ToString("R", Inv));
			else if (t == typeof(double)) WriteReal(w, (double)v, ((double)v).ToString("R", Inv));
			else if (t == typeof(char)) w.Raw(((int)(char)v).ToString(Inv));
			else if (t.IsEnum) w.Raw(Enum.GetUnderlyingType(t) == typeof(ulong) ? Convert.ToUInt64(v).ToString(Inv) : Convert.ToInt64(v).ToString(Inv));
			else if (SerializationRules.IsPrimitive(t)) w.Raw(((IFormattable)v).ToString(null, Inv));
			else if (SerializationRules.IsUnityObject(t))
			{
				w.BeginObject();
				w.Name("instanceID");
				// Every object reference is written with instance id 0 in this stub, unlike Unity,
				// which writes the referenced object's real instance id.
				w.Raw("0");
				w.EndObject();
			}
			else if (SerializationRules.IsListOrArray(t))
			{
				w.BeginArray();
				if (v != null)
				{
					var et = SerializationRules.ElementType(t);
					foreach (var item in (IList)v)
					{
						w.Separator();
						WriteValue(w, item, et, depth);
					}
				}
				w.EndArray();
			}
			else WriteObject(w, v ?? SerializationRules.CreateInstance(t), t, depth + 1);
		}

		static void WriteReal(Writer w, double d, string text)
		{
			// JSON has no NaN/Infinity; write them as strings, which the reader accepts back.
			if (double.IsNaN(d)) w.String("NaN");
			else if (double.IsPositiveInfinity(d)) w.String("Infinity");
			else if (double.IsNegativeInfinity(d)) w.String("-Infinity");
			else w.Raw(text);
		}

		sealed class Writer
		{
			readonly StringBuilder sb = new StringBuilder();
			readonly bool pretty;
			int indent;
			bool first = true;

			public Writer(bool pretty) { this.pretty = pretty; }
			public override string ToString() { return sb.ToString(); }
			void Newline() { sb.Append('\n').Append(' ', indent * 4); }
			public void BeginObject() { sb.Append('{'); indent++; first = true; }
			public void EndObject() { End('}'); }
			public void BeginArray() { sb.Append('['); indent++; first = true; }
			public void EndArray() { End(']'); }
			public void Raw(string s) { sb.Append(s); }
			public void Name(string name) { Separator(); String(name); sb.Append(pretty ? ": " : ":"); }

			void End(char c)
			{
				indent--;
				if (!first && pretty) Newline();
				sb.Append(c);
				first = false;
			}

			public void Separator()
			{
				if (!first) sb.Append(',');
				if (pretty) Newline();
				first = false;
			}

			public void String(string s)
			{
				sb.Append('"');
				for (var i = 0; i < s.Length; i++)
				{
					var c = s[i];
					switch (c)
					{
						case '"': sb.Append("\\\""); break;
						case '\\': sb.Append("\\\\"); break;
						case '\n': sb.Append("\\n"); break;
						case '\r': sb.Append("\\r"); break;
						case '\t': sb.Append("\\t"); break;
						case '\b': sb.Append("\\b"); break;
						case '\f': sb.Append("\\f"); break;
						default:
							if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
							else sb.Append(LoneSurrogate(s, i) ? '\uFFFD' : c);
							break;
					}
				}
				sb.Append('"');
			}

			static bool LoneSurrogate(string s, int i)
			{
				var c = s[i];
				if (char.IsHighSurrogate(c)) return i + 1 >= s.Length || !char.IsLowSurrogate(s[i + 1]);
				if (char.IsLowSurrogate(c)) return i == 0 || !char.IsHighSurrogate(s[i - 1]);
				return false;
			}
		}

		// Reading

		static void ReadObject(JsonElement e, object target, Type type)
		{
			foreach (var f in SerializationRules.Fields(type))
			{
				JsonElement v;
				if (!e.TryGetProperty(f.Name, out v)) continue;
				var value = ReadValue(v, f.FieldType, f.GetValue(target));
				if (value != Skip) f.SetValue(target, value);
			}
			var receiver = target as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnAfterDeserialize();
		}

		static object ReadValue(JsonElement e, Type t, object existing)
		{
			var kind = e.ValueKind;
			if (t == typeof(string))
			{
				if (kind == JsonValueKind.String) return e.GetString();
				if (kind == JsonValueKind.Number || kind == JsonValueKind.True || kind == JsonValueKind.False) return e.GetRawText();
				return Skip;
			}
			if (t == typeof(bool))
			{
				if (kind == JsonValueKind.True) return true;
				if (kind == JsonValueKind.False) return false;
				if (kind == JsonValueKind.Number) return e.GetDouble() != 0;
				bool b;
				if (kind == JsonValueKind.String && bool.TryParse(e.GetString(), out b)) return b;
				return Skip;
			}
			if (t == typeof(float) || t == typeof(double))
			{
				double d;
				if (kind == JsonValueKind.Number)
				{
					float f;
					if (t == typeof(float) && e.TryGetSingle(out f)) return f;
					d = e.GetDouble();
				}
				else if (kind == JsonValueKind.String)
				{
					var s = e.GetString();
					if (s == "NaN") d = double.NaN;
					else if (s == "Infinity") d = double.PositiveInfinity;
					else if (s == "-Infinity") d = double.NegativeInfinity;
					else if (!double.TryParse(s, NumberStyles.Float, Inv, out d)) return Skip;
				}
				else return Skip;
				return t == typeof(float) ? (object)(float)d : d;
			}
			if (t == typeof(char))
			{
				if (kind == JsonValueKind.Number) return (char)(int)ReadInteger(e, typeof(int));
				if (kind == JsonValueKind.String) { var s = e.GetString(); return s.Length > 0 ? s[0] : '\0'; }
				return Skip;
			}
			if (t.IsEnum)
			{
				if (kind == JsonValueKind.Number) return Enum.ToObject(t, ReadInteger(e, Enum.GetUnderlyingType(t)));
				object r;
				if (kind == JsonValueKind.String && Enum.TryParse(t, e.GetString(), true, out r)) return r;
				return Skip;
			}
			if (SerializationRules.IsPrimitive(t))
			{
				if (kind == JsonValueKind.Number) return ReadInteger(e, t);
				if (kind == JsonValueKind.String)
				{
					double d;
					if (double.TryParse(e.GetString(), NumberStyles.Float, Inv, out d)) return CastInteger(ClampToLong(d), t);
				}
				return Skip;
			}
			if (SerializationRules.IsUnityObject(t)) return Skip;
			if (SerializationRules.IsListOrArray(t))
			{
				var et = SerializationRules.ElementType(t);
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				if (kind == JsonValueKind.Array)
				{
					foreach (var item in e.EnumerateArray())
					{
						var v = ReadValue(item, et, null);
						list.Add(v != Skip ? v : et.IsValueType ? Activator.CreateInstance(et) : null);
					}
				}
				else if (kind != JsonValueKind.Null) return Skip;
				if (!t.IsArray) return list;
				var arr = Array.CreateInstance(et, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			if (SerializationRules.IsSerializableClass(t))
			{
				if (kind == JsonValueKind.Object)
				{
					var target = existing ?? SerializationRules.CreateInstance(t);
					ReadObject(e, target, t);
					return target;
				}
				if (kind == JsonValueKind.Null) return existing ?? SerializationRules.CreateInstance(t);
			}
			return Skip;
		}

		static object ReadInteger(JsonElement e, Type t)
		{
			long l;
			ulong u;
			if (e.TryGetInt64(out l)) return CastInteger(l, t);
			if (e.TryGetUInt64(out u)) return t == typeof(ulong) ? u : CastInteger(unchecked((long)u), t);
			var d = Math.Truncate(e.GetDouble());
			if (t == typeof(ulong) && d >= 0) return d >= ulong.MaxValue ? ulong.MaxValue : (ulong)d;
			return CastInteger(ClampToLong(d), t);
		}

		static long ClampToLong(double d)
		{
			d = Math.Truncate(d);
			return double.IsNaN(d) ? 0 : d >= long.MaxValue ? long.MaxValue : d <= long.MinValue ? long.MinValue : (long)d;
		}

		static object CastInteger(long v, Type t)
		{
			unchecked
			{
				switch (Type.GetTypeCode(t))
				{
					case TypeCode.SByte: return (sbyte)v;
					case TypeCode.Byte: return (byte)v;
					case TypeCode.Int16: return (short)v;
					case TypeCode.UInt16: return (ushort)v;
					case TypeCode.Int32: return (int)v;
					case TypeCode.UInt32: return (uint)v;
					case TypeCode.UInt64: return (ulong)v;
					case TypeCode.Char: return (char)v;
					default: return v;
				}
			}
		}
	}
}
