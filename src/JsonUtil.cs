using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
namespace PaintDotNet.SetupDownloader
{
    internal static class JsonUtil
    {
        /// <summary>
        /// Reads one JSON object from the stream's current position; the stream is left open.
        /// </summary>
        public static JObject LoadJsonFromStream(Stream stream)
        {
            using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            using (JsonTextReader jsonReader = new JsonTextReader(streamReader))
            {
                return JObject.Load(jsonReader);
            }
        }
    }
}
