/*
 * Round-trips one model with Json.NET, once through JSON text and once through BSON bytes, and
 * logs a field of each result to show the data came back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Bson;

namespace RenleRa.Json.Examples
{
    public class JNSimpleObjectSample
    {
        public void Sample()
        {
            JNSimpleObjectModel model = new JNSimpleObjectModel()
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int>() { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass
            };


            // By default Json.NET writes the model's public get/set properties, so the list and
            // the enum go out along with the scalar values.
            string rawJsonValue = JsonConvert.SerializeObject(model);

            JNSimpleObjectModel model2 = JsonConvert.DeserializeObject<JNSimpleObjectModel>(rawJsonValue);
            UnityEngine.Debug.Log(model2.IntList.Count);
        }

     
    }

    public class JNBsonSample
    {
        public void Sample()
        {
            JNSimpleObjectModel model = new JNSimpleObjectModel()
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int>() { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass
            };

            byte[] rawValue = new byte[] { };
            
            using (MemoryStream ms = new MemoryStream())
            {
                using (BsonWriter writer = new BsonWriter(ms))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(writer, model);
                }

                // ToArray is read after the writer's using block has disposed it, so everything
                // written is in the stream; a MemoryStream still returns its bytes after being
                // closed.
                rawValue = ms.ToArray();
                // BSON is binary, so it is logged as Base64 text.
                string b64Base = System.Convert.ToBase64String(rawValue);
                UnityEngine.Debug.Log(b64Base);
            }

            JNSimpleObjectModel model2;
            // Reading uses a fresh stream over the saved bytes, positioned at the start.
            using (MemoryStream ms = new MemoryStream(rawValue))
            using (BsonReader reader = new BsonReader(ms))
            {
                JsonSerializer serializer = new JsonSerializer();
                model2 = serializer.Deserialize<JNSimpleObjectModel>(reader);
            }

            if (model2 != null)
            {
                UnityEngine.Debug.Log(model2.StringValue);
            }

        }
    }

    /// <summary>
    /// Plain data holder whose public properties make up the serialized document.
    /// </summary>
    public class JNSimpleObjectModel
    {
        public int IntValue { get; set; }
        public float FloatValue { get; set; }
        public string StringValue { get; set; }
        public List<int> IntList { get; set; }
        public JNObjectType ObjectType { get; set; }
    }

    public class JNSubClassModel : JNSimpleObjectModel
    {
        public string SubClassStringValue { get; set; }
    }
}
