using System;
using Newtonsoft.Json;

namespace Garlarel
{
    /// <summary>
    /// Конвертер из json в тип ряда. Понимает строковые и числовые данные о типе ряда.
    /// </summary>
    public class RowTypeConverter : JsonConverter
    {
        /// <summary>
        /// Writes the same strings that ReadJson accepts; XMY is written as "X-Y", which is not a
        /// valid enum name.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch ((RowType)value)
            {
                case RowType.Y:
                    writer.WriteValue("Y");
                    break;
                case RowType.X:
                    writer.WriteValue("X");
                    break;
                case RowType.XY:
                    writer.WriteValue("XY");
                    break;
                case RowType.XMY:
                    writer.WriteValue("X-Y");
                    break;
                case RowType.Proc:
                    writer.WriteValue("Proc");
                    break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var value = reader.Value?.ToString();
            if (value == "X-Y")
            {
                return RowType.XMY;
            }

            // Case-insensitive name or number parse; this throws on unknown text or a null token.
            return Enum.Parse(typeof(RowType), value, true);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }
}
