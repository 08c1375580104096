// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Content.ContentReader (reads the binary stream compiled content holds).
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    public sealed class ContentReader : BinaryReader
    {
        readonly List<ContentTypeReader> typeReaders;

        internal ContentReader(Stream input, List<ContentTypeReader> typeReaders)
            : base(input)
        {
            this.typeReaders = typeReaders;
        }

        public Vector2 ReadVector2() { return new Vector2(ReadSingle(), ReadSingle()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Vector4 ReadVector4() { return new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }

        // 7-bit-encoded reader index (0 = null), then the object as that reader reads it.
        public T ReadObject<T>()
        {
            int index = Read7BitEncodedInt();
            if (index == 0) return default(T);
            return (T)typeReaders[index - 1].Read(this, null);
        }

        internal object ReadRaw(Type type)
        {
            if (type == typeof(int)) return ReadInt32();
            if (type == typeof(float)) return ReadSingle();
            if (type == typeof(double)) return ReadDouble();
            if (type == typeof(bool)) return ReadBoolean();
            if (type == typeof(string)) return ReadString();
            if (type == typeof(Vector2)) return ReadVector2();
            if (type == typeof(Vector3)) return ReadVector3();
            if (type == typeof(Vector4)) return ReadVector4();
            if (type.IsEnum) return Enum.ToObject(type, ReadInt32());
            return ContentTypeReader.For(type).Read(this, null);
        }
    }
}
