using System.Text.Encodings.Web;
using System.Text.Json;

namespace GALREVAN.Communication.Entities
{
    public static class JsonSerializerOptionConstants
    {
        /// <summary>
        /// For reading JSON.
        /// </summary>
        public static readonly JsonSerializerOptions DefaultOption = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// For writing JSON: leaves non-ASCII text unescaped, so that a text search finds it.
        /// </summary>
        public static readonly JsonSerializerOptions JavaScriptEncoderOption = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }
}
