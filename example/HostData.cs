/*
 * Holds the data the host runs on and reads it from a JSON file with Json.NET. IntDateConverter
 * reads and writes each IntDate as a yyyymmdd integer. When Load gets a null path, it returns the
 * defaults set on the properties without reading any file.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace PayHost
{
    /// <summary>
    /// The data file the host reads (JSON): what the Pay program would have in its database.
    /// </summary>
    public partial class HostData
    {
        /// <summary>
        /// The defaults apply only when the JSON leaves a property out or no file is read.
        /// </summary>
        public BEKaisha Kaisha { get; set; } = new BEKaisha { Nendo = 2026 };
        public BEKaisha ZennenKaisha { get; set; }
        public List<BESikyubi> Sikyubi { get; set; } = new List<BESikyubi>();
        public List<BEShainInformation> Shain { get; set; } = new List<BEShainInformation>();
        /// <summary>計算済みの支給回（ShikyukaiIndex の名前）。</summary>
        public List<string> Keisanzumi { get; set; } = new List<string>();
        /// <summary>承認済みの支給回（ShikyukaiIndex の名前）。</summary>
        public List<string> Shoninzumi { get; set; } = new List<string>();

        public static HostData Load(string path)
        {
            // ObjectCreationHandling.Replace makes the JSON's lists and objects replace the
            // initialized defaults, instead of being appended to or merged into them. With a null
            // path nothing is read and every default stays.
            return path == null ? new HostData() : JsonConvert.DeserializeObject<HostData>(File.ReadAllText(path),
                new JsonSerializerSettings
                {
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    Converters = { new IntDateConverter() },
                });
        }
    }

    /// <summary>An IntDate is written as the number yyyymmdd.</summary>
    public class IntDateConverter : JsonConverter<IntDate>
    {
        public override IntDate ReadJson(JsonReader reader, System.Type objectType, IntDate existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Convert.ToInt32 accepts a JSON number or a numeric string. A JSON null gives 0, so
            // it becomes IntDate(0).
            return new IntDate(System.Convert.ToInt32(reader.Value));
        }

        public override void WriteJson(JsonWriter writer, IntDate value, JsonSerializer serializer)
        {
            // Writes the stored integer back unchanged, so reading and writing round-trip.
            writer.WriteValue(value.Value);
        }
    }
}
