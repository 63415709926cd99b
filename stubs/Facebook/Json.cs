// Stand-in for Facebook.MiniJSON: handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, integers as long, other numbers as double; null when not JSON.</summary>
		public static object Deserialize(string p_json)
		{
			if (p_json == null)
				return null;
			try
			{
				using (JsonDocument l_document = JsonDocument.Parse(p_json))
					return Convert(l_document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object p_object)
		{
			return JsonSerializer.Serialize(p_object);
		}

		static object Convert(JsonElement p_element)
		{
			switch (p_element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> l_object = new Dictionary<string, object>();
					foreach (JsonProperty l_property in p_element.EnumerateObject())
						l_object[l_property.Name] = Convert(l_property.Value);
					return l_object;
				case JsonValueKind.Array:
					List<object> l_array = new List<object>();
					foreach (JsonElement l_item in p_element.EnumerateArray())
						l_array.Add(Convert(l_item));
					return l_array;
				case JsonValueKind.String:
					return p_element.GetString();
				case JsonValueKind.Number:
					long l_long;
					return p_element.TryGetInt64(out l_long) ? l_long : (object)p_element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
