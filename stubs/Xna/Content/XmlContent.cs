// Stand-in for XNA 3.1's content pipeline, for data assets: reads `<name>.xml` in XNA's XML content format
// (XnaContent/Asset, one element per public field, vectors as space-separated numbers, list entries as Item
// elements), writes the binary stream compiled content holds (fields in declaration order) and reads it back
// through the project's own ContentTypeReader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Content
{
    internal static class XmlContent
    {
        /// <summary>
        /// XNA loads only compiled .xnb files at run time; this stub parses the XML asset when it
        /// is loaded, writes it to an in-memory binary stream and reads that stream back through
        /// the matching readers.
        /// </summary>
        internal static object Load(string xmlPath, string assetName, Type requested)
        {
            XElement asset = XDocument.Load(xmlPath).Root.Element("Asset");
            if (asset == null) throw new ContentLoadException("Error loading \"" + assetName + "\". No Asset element.");
            Type type = FindType((string)asset.Attribute("Type")) ?? requested;
            object value = Parse(asset, type);

            List<ContentTypeReader> readers = new List<ContentTypeReader>();
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
                WriteObject(writer, readers, value, type);
            stream.Position = 0;
            using (ContentReader reader = new ContentReader(stream, readers))
                return reader.ReadObject<object>();
        }

        static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null) return type;
            }
            return Type.GetType(name);
        }

        static FieldInfo[] Fields(Type type)
        {
            // Only public instance fields, ordered by declaration, are serialized here; XNA's
            // serializer also covers public read-write properties and fields marked with
            // ContentSerializer.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
        }

        // XML element -> object. Elements missing from the XML keep the value of a fresh instance.
        static object Parse(XElement element, Type type)
        {
            if ((string)element.Attribute("Null") == "true") return null;
            string text = element.Value.Trim();
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return element.Value;
            if (type == typeof(int)) return int.Parse(text, inv);
            if (type == typeof(float)) return float.Parse(text, inv);
            if (type == typeof(double)) return double.Parse(text, inv);
            if (type == typeof(bool)) return System.Xml.XmlConvert.ToBoolean(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4))
            {
                float[] f = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, inv)).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                return new Vector4(f[0], f[1], f[2], f[3]);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (XElement item in element.Elements("Item"))
                    list.Add(Parse(item, type.GetGenericArguments()[0]));
                return list;
            }
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in Fields(type))
            {
                XElement child = element.Element(field.Name);
                if (child != null) field.SetValue(value, Parse(child, field.FieldType));
            }
            return value;
        }

        static void WriteObject(BinaryWriter writer, List<ContentTypeReader> readers, object value, Type type)
        {
            if (value == null) { writer.Write7BitEncodedInt(0); return; }
            ContentTypeReader reader = ContentTypeReader.For(type);
            int index = readers.IndexOf(reader);
            if (index < 0) { readers.Add(reader); index = readers.Count - 1; }
            writer.Write7BitEncodedInt(index + 1);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)value;
                writer.Write(list.Count);
                foreach (object item in list)
                {
                    if (itemType.IsValueType) Write(writer, readers, item, itemType);
                    else WriteObject(writer, readers, item, itemType);
                }
            }
            else
            {
                foreach (FieldInfo field in Fields(type))
                    Write(writer, readers, field.GetValue(value), field.FieldType);
            }
        }

        static void Write(BinaryWriter writer, List<ContentTypeReader> readers, object value, Type type)
        {
            if (type == typeof(int)) writer.Write((int)value);
            else if (type == typeof(float)) writer.Write((float)value);
            else if (type == typeof(double)) writer.Write((double)value);
            else if (type == typeof(bool)) writer.Write((bool)value);
            else if (type == typeof(string)) writer.Write((string)value ?? "");
            else if (type.IsEnum) writer.Write(Convert.ToInt32(value));
            else if (type == typeof(Vector2)) { Vector2 v = (Vector2)value; writer.Write(v.X); writer.Write(v.Y); }
            else if (type == typeof(Vector3)) { Vector3 v = (Vector3)value; writer.Write(v.X); writer.Write(v.Y); writer.Write(v.Z); }
            else if (type == typeof(Vector4)) { Vector4 v = (Vector4)value; writer.Write(v.X); writer.Write(v.Y); writer.Write(v.Z); writer.Write(v.W); }
            else WriteObject(writer, readers, value, type);
        }
    }
}
