/*
 * Copy walks an object graph by reflection and keeps a map from each visited original to its copy.
 * The map uses reference identity, so an object reached twice, or through a cycle, yields one copy
 * reached the same way. Tables and data sets use their own Copy, arrays are copied element by
 * element, and other objects are created without a constructor and filled field by field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SytaNix
{
    /// <summary>
    /// Deep copies of tokens, parsers, templates, arrays and field results. Fields marked
    /// [NonSerialized] keep the same reference, so a copied Token still walks its collection; so do
    /// objects that wrap native state (bitmaps, streams: MarshalByRefObject).
    /// </summary>
    public static class ObjectExtensions
    {
        public static T Copy<T>(this T obj)
        {
            return (T)copy(obj, new Dictionary<object, object>(new ReferenceComparer()));
        }

        public static Type GetRealType(this object obj)
        {
            return obj.GetType();
        }

        private static object copy(object obj, Dictionary<object, object> copies)
        {
            if (obj == null)
                return null;
            Type type = obj.GetType();
            // These come back unchanged: primitives, enums, strings, decimals and dates carry no
            // shared state, and types, delegates and pointers are kept as references.
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is decimal || obj is DateTime
                || obj is Type || obj is Delegate || obj is Pointer || obj is MarshalByRefObject)
                return obj;
            object done;
            if (copies.TryGetValue(obj, out done))
                return done;
            if (obj is DataTable)
                return copies[obj] = ((DataTable)obj).Copy();
            if (obj is DataSet)
                return copies[obj] = ((DataSet)obj).Copy();
            if (type.IsArray)
            {
                Array source = (Array)obj;
                Array target = (Array)source.Clone();
                copies[obj] = target;
                // Each flat position i is split into one index per dimension, last dimension
                // fastest. In a 2 by 3 array, i = 4 gives index[1] = 4 % 3 = 1, then rest 1 and
                // index[0] = 1, so [1, 1]. Adding GetLowerBound handles arrays that don't start at
                // 0.
                int[] index = new int[source.Rank];
                for (long i = 0; i < source.LongLength; i++)
                {
                    long rest = i;
                    for (int d = source.Rank - 1; d >= 0; d--)
                    {
                        int length = source.GetLength(d);
                        index[d] = (int)(rest % length) + source.GetLowerBound(d);
                        rest /= length;
                    }
                    target.SetValue(copy(source.GetValue(index), copies), index);
                }
                return target;
            }
            object result = FormatterServices.GetUninitializedObject(type);
            // Registered before its fields are copied, so a field that points back to obj gets
            // this result rather than recursing forever.
            copies[obj] = result;
            // DeclaredOnly returns a type's own fields only, so the loop climbs the base types to
            // reach private fields declared higher up.
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Event handlers belong to the original, not to its copy.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    object value = f.GetValue(obj);
                    f.SetValue(result, f.IsNotSerialized ? value : copy(value, copies));
                }
            return result;
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
