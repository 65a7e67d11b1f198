/*
 * Converts between JSON integer arrays and bool arrays. On reading, each element equal to 1
 * becomes true and every other value false, so [1,0,2] becomes [true,false,false]. On writing,
 * each element becomes 1 or 0. A JSON null reads as null, and a null value writes nothing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SoldaRex.Json
{
	/// <summary>
	/// 整数和布尔类型数组互转
	/// </summary>
	public sealed class IntArrayToBoolConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(int[]).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A JSON null yields null; an array is read as int[] below.
			if (reader.TokenType == JsonToken.Null) 
			{
				return null;
			}
			int[] items = serializer.Deserialize<int[]>(reader);
			if (items == null) 
			{
				return null;
			}
			
			bool[] result = new bool[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				result[i] = items[i] == 1;
			}
			return result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value != null) 
			{
				bool[] values = (bool[])value;
				writer.WriteStartArray();
				foreach (bool item in values) 
				{
					writer.WriteValue(item ? 1 : 0);
				}
				writer.WriteEndArray();
			}
		}
	}
}
