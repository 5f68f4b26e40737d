using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Utilities
{
    /// <summary>
    /// Conversions and comparisons of values whose type is known only at run time, and copies of
    /// collections and dictionaries. A copy may change the declared item types: each key and value is
    /// cast to the target type (by reference), or cloned through ICloneable where the name says so.
    /// </summary>
    public static class TypeHelperFunctions
    {
        /// <summary>
        /// Converts a numeric, boolean or enum value to the given type; null stays null.
        /// </summary>
        public static IComparable ConvertNumericIComparable(Type type, IComparable value)
        {
            if ((value == null) || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return (IComparable)Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            return (IComparable)Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Compares two values after converting both to the given type; null sorts first.
        /// </summary>
        public static int CompareNumericIComparable(Type type, IComparable a, IComparable b)
        {
            a = ConvertNumericIComparable(type, a);
            b = ConvertNumericIComparable(type, b);
            if (a == null)
                return (b == null) ? 0 : -1;
            return a.CompareTo(b);
        }

        /// <summary>
        /// Index of the value closest to values[index] changed by percentage_change, a fraction:
        /// 0.05 looks for the value 5% above it.
        /// </summary>
        public static int GetClosestIndexPercentageChange(IList<IComparable> values, int index, double percentage_change)
        {
            double target = Convert.ToDouble(values[index]) * (1.0 + percentage_change);
            int closest = index;
            for (int i = 0; i < values.Count; i++)
            {
                if (Math.Abs(Convert.ToDouble(values[i]) - target) < Math.Abs(Convert.ToDouble(values[closest]) - target))
                    closest = i;
            }
            return closest;
        }

        /// <summary>
        /// All values of an enum, in declaration order.
        /// </summary>
        public static List<T> GetList<T>()
        {
            return new List<T>((T[])Enum.GetValues(typeof(T)));
        }

        public static bool CompareArrays<T>(T[] a, T[] b)
        {
            if ((a == null) || (b == null))
                return a == b;
            return a.SequenceEqual(b);
        }

        public static bool CompareDictionaries<TKey, TValue>(IDictionary<TKey, TValue> a, IDictionary<TKey, TValue> b)
        {
            if ((a == null) || (b == null))
                return a == b;
            if (a.Count != b.Count)
                return false;
            foreach (KeyValuePair<TKey, TValue> kvp in a)
            {
                TValue other;
                if (!b.TryGetValue(kvp.Key, out other) || !EqualityComparer<TValue>.Default.Equals(kvp.Value, other))
                    return false;
            }
            return true;
        }

        public static List<TOut> CopyCollection<TOut, TIn>(IEnumerable<TIn> source)
        {
            return source.Select(_Cast<TIn, TOut>).ToList();
        }

        public static List<T> CloneCollection<T>(IEnumerable<T> source)
        {
            return source.Select(_Clone).ToList();
        }

        public static List<TOut> CloneCollection<TOut, TIn>(IEnumerable<TIn> source)
        {
            return source.Select(item => _Cast<TIn, TOut>(_Clone(item))).ToList();
        }

        public static Dictionary<TKey, TValue> CopyDictionaryByRef<TKey, TValue>(this IDictionary<TKey, TValue> source)
        {
            return _CopyDictionary<Dictionary<TKey, TValue>, TKey, TKey, TValue, TValue>(source, _Cast<TKey, TKey>, _Cast<TValue, TValue>);
        }

        public static TDict CopyDictionaryByRef<TDict, TKey, TValue>(this IDictionary<TKey, TValue> source)
            where TDict : IDictionary<TKey, TValue>, new()
        {
            return _CopyDictionary<TDict, TKey, TKey, TValue, TValue>(source, _Cast<TKey, TKey>, _Cast<TValue, TValue>);
        }

        public static TDict CopyDictionaryByRef<TDict, TKey, TValueOut, TValueIn>(this IDictionary<TKey, TValueIn> source)
            where TDict : IDictionary<TKey, TValueOut>, new()
        {
            return _CopyDictionary<TDict, TKey, TKey, TValueOut, TValueIn>(source, _Cast<TKey, TKey>, _Cast<TValueIn, TValueOut>);
        }

        public static TDict CopyDictionaryByRef<TDict, TKeyOut, TKeyIn, TValueOut, TValueIn>(this IDictionary<TKeyIn, TValueIn> source)
            where TDict : IDictionary<TKeyOut, TValueOut>, new()
        {
            return _CopyDictionary<TDict, TKeyOut, TKeyIn, TValueOut, TValueIn>(source, _Cast<TKeyIn, TKeyOut>, _Cast<TValueIn, TValueOut>);
        }

        public static TDict CopyDictionary<TDict, TKey, TValue>(IDictionary<TKey, TValue> source)
            where TDict : IDictionary<TKey, TValue>, new()
        {
            return CopyDictionaryByRef<TDict, TKey, TValue>(source);
        }

        public static TDict CopyDictionaryCloneableValues<TDict, TKey, TValue>(IDictionary<TKey, TValue> source)
            where TDict : IDictionary<TKey, TValue>, new()
        {
            return _CopyDictionary<TDict, TKey, TKey, TValue, TValue>(source, _Cast<TKey, TKey>, _Clone);
        }

        public static TDict CopyDictionaryCloneableKeysValues<TDict, TKey, TValue>(IDictionary<TKey, TValue> source)
            where TDict : IDictionary<TKey, TValue>, new()
        {
            return _CopyDictionary<TDict, TKey, TKey, TValue, TValue>(source, _Clone, _Clone);
        }

        private static TDict _CopyDictionary<TDict, TKeyOut, TKeyIn, TValueOut, TValueIn>(IDictionary<TKeyIn, TValueIn> source,
            Func<TKeyIn, TKeyOut> copy_key, Func<TValueIn, TValueOut> copy_value)
            where TDict : IDictionary<TKeyOut, TValueOut>, new()
        {
            TDict copy = new TDict();
            foreach (KeyValuePair<TKeyIn, TValueIn> kvp in source)
            {
                copy.Add(copy_key(kvp.Key), copy_value(kvp.Value));
            }
            return copy;
        }

        private static TOut _Cast<TIn, TOut>(TIn item)
        {
            return (TOut)(object)item;
        }

        // Null items stay null; any other item must implement ICloneable.
        private static T _Clone<T>(T item)
        {
            object o = item;
            return (o == null) ? item : (T)((ICloneable)o).Clone();
        }
    }
}
