/*
 * Clones an object by XML-serializing it into a memory stream and then deserializing a new
 * instance from that stream.
 */
using System.IO;
using System.Xml.Serialization;

namespace TALTALOR.Common.Base
{
    public class DeepCopy
    {


        public static T DeepCopyObject<T>(T obj)
        {

            T result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                xs.Serialize(memoryStream, obj);
                // Serialize leaves the position at the end of the stream, so without this rewind
                // Deserialize would find no XML to read.
                memoryStream.Seek(0, SeekOrigin.Begin);
                result = (T)xs.Deserialize(memoryStream);
                memoryStream.Dispose();
                memoryStream.Close();
            }
            return result;

        }
    }
}
