// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Content.ContentTypeReader and ContentTypeReader<T>
// (the base of the project's own readers), plus XNA's built-in reader for List<T>.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Xna.Framework.Content
{
    public abstract class ContentTypeReader
    {
        static readonly Dictionary<Type, ContentTypeReader> found = new Dictionary<Type, ContentTypeReader>();

        protected internal abstract object Read(ContentReader input, object existingInstance);

        // The reader for a type: XNA's list reader for List<T>, else the project's ContentTypeReader<T>
        // found by reflection (the type's own assembly first, then every loaded assembly).
        internal static ContentTypeReader For(Type type)
        {
            lock (found)
            {
                ContentTypeReader reader;
                if (found.TryGetValue(type, out reader)) return reader;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    reader = (ContentTypeReader)Activator.CreateInstance(typeof(ListReader<>).MakeGenericType(type.GetGenericArguments()));
                else
                {
                    // Unlike XNA, which creates the readers named in a compiled asset's header,
                    // this stub finds a reader by scanning assemblies for a concrete
                    // ContentTypeReader<T> subclass with a public parameterless constructor whose
                    // T is exactly the requested type; the type's own assembly is searched first.
                    List<Assembly> assemblies = new List<Assembly>();
                    assemblies.Add(type.Assembly);
                    assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
                    foreach (Assembly assembly in assemblies)
                    {
                        foreach (Type candidate in TypesOf(assembly))
                        {
                            if (candidate.IsAbstract || candidate.IsGenericTypeDefinition || candidate.GetConstructor(Type.EmptyTypes) == null) continue;
                            for (Type t = candidate.BaseType; t != null; t = t.BaseType)
                                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ContentTypeReader<>) && t.GetGenericArguments()[0] == type)
                                    reader = (ContentTypeReader)Activator.CreateInstance(candidate);
                            if (reader != null) break;
                        }
                        if (reader != null) break;
                    }
                }
                if (reader == null) throw new ContentLoadException("No ContentTypeReader found for " + type.FullName + ".");
                found[type] = reader;
                return reader;
            }
        }

        static Type[] TypesOf(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected ContentTypeReader() { }

        protected internal override object Read(ContentReader input, object existingInstance)
        {
            return Read(input, existingInstance == null ? default(T) : (T)existingInstance);
        }

        protected internal abstract T Read(ContentReader input, T existingInstance);
    }

    // XNA's built-in List<T> reader: Int32 count, then each element (reference types through ReadObject).
    internal sealed class ListReader<T> : ContentTypeReader<List<T>>
    {
        protected internal override List<T> Read(ContentReader input, List<T> existingInstance)
        {
            int count = input.ReadInt32();
            List<T> list = existingInstance ?? new List<T>(count);
            for (int i = 0; i < count; i++)
                list.Add(typeof(T).IsValueType ? (T)input.ReadRaw(typeof(T)) : input.ReadObject<T>());
            return list;
        }
    }
}
