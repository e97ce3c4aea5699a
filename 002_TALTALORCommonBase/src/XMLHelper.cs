/*
 * Converts objects to and from XML byte arrays, with generic and Type-based overloads. Each method
 * catches every exception and returns a fallback instead: an empty array when serializing, and
 * default or null when deserializing. Callers can only detect failure by checking for that
 * fallback.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TALTALOR.Common.Base
{
    public static class XMLHelper
    {
        /// <summary>
        /// xml序列化
        /// </summary>
        public static byte[] Serialization<T>(T instance)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                MemoryStream ms = new MemoryStream();
                serializer.Serialize(ms, instance);
                // Only the bytes written, without the unused capacity of the internal buffer.
                return ms.ToArray();
            }
            catch (Exception)
            {                
                // Failure shows up only as this empty array, for example when XmlSerializer cannot
                // handle the type.
                return new byte[] { };
            }
        }

        /// <summary>
        /// xml实例化
        /// </summary>
        public static T Deserialization<T>(byte[] contents)
        {
            try
            {
                var deserializer = new XmlSerializer(typeof(T));
                // A null array makes the MemoryStream constructor throw into the catch; an empty
                // array from a failed Serialization cannot be parsed either, so it also ends in
                // the fallback.
                MemoryStream ms = new MemoryStream(contents);
                return (T)deserializer.Deserialize(ms);
            }
            catch (Exception)
            {               
                // For value types this is the zero value, for example 0 for int, which cannot be
                // told apart from a real result.
                return default;
            }
        }

        /// <summary>
        /// xml序列化
        /// </summary>
        public static byte[] Serialization(Type type, object instance)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                MemoryStream ms = new MemoryStream();
                serializer.Serialize(ms, instance);
                // Same bytes as the generic overload.
                return ms.ToArray();
            }
            catch (Exception)
            {
                return new byte[] { };
            }
        }

        /// <summary>
        /// xml实例化
        /// </summary>
        public static object Deserialization(Type type, byte[] contents)
        {
            try
            {
                var deserializer = new XmlSerializer(type);
                MemoryStream ms = new MemoryStream(contents);
                return deserializer.Deserialize(ms);
            }
            catch (Exception)
            {
                // Null here means failure; the caller must still cast a successful result to the
                // type.
                return null;
            }
        }
    }
}
