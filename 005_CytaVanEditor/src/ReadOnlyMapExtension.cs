/*
 * Builds one of three map types from a sequence by first creating a Dictionary with LINQ
 * ToDictionary and then passing it to the map's constructor. Each map type has two overloads: one
 * uses the elements themselves as values, and the other also turns each element into the stored
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CytaVan.Editor.Utilities;

namespace CytaVan.Editor {
    public static class ReadOnlyMapExtension {
        /// <summary>
        /// The dictionary is complete before the map exists, so a duplicate key throws
        /// ArgumentException and a null key throws ArgumentNullException. For example, keys 1, 2, 1
        /// fail at the third element and no map is returned.
        /// </summary>
        public static ReadOnlyMap<KeyType, ValueType> ToReadOnlyMap<KeyType, ValueType>(this IEnumerable<ValueType> source, Func<ValueType, KeyType> keySelector) {
            return new ReadOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector));
        }
        /// <summary>
        /// Both selectors run once per element in order, so n items give n entries whose values
        /// come from elementSelector.
        /// </summary>
        public static ReadOnlyMap<KeyType, ValueType> ToReadOnlyMap<SourceType, KeyType, ValueType>(this IEnumerable<SourceType> source, Func<SourceType, KeyType> keySelector, Func<SourceType, ValueType> elementSelector) {
            return new ReadOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector, elementSelector));
        }
        public static ExpandOnlyMap<KeyType, ValueType> ToExpandOnlyMap<KeyType, ValueType>(this IEnumerable<ValueType> source, Func<ValueType, KeyType> keySelector) {
            return new ExpandOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector));
        }
        public static ExpandOnlyMap<KeyType, ValueType> ToExpandOnlyMap<SourceType, KeyType, ValueType>(this IEnumerable<SourceType> source, Func<SourceType, KeyType> keySelector, Func<SourceType, ValueType> elementSelector) {
            return new ExpandOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector, elementSelector));
        }
        public static UpdateOnlyMap<KeyType, ValueType> ToUpdateOnlyMap<KeyType, ValueType>(this IEnumerable<ValueType> source, Func<ValueType, KeyType> keySelector) {
            return new UpdateOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector));
        }
        public static UpdateOnlyMap<KeyType, ValueType> ToUpdateOnlyMap<SourceType, KeyType, ValueType>(this IEnumerable<SourceType> source, Func<SourceType, KeyType> keySelector, Func<SourceType, ValueType> elementSelector) {
            return new UpdateOnlyMap<KeyType, ValueType>(source.ToDictionary(keySelector, elementSelector));
        }
    }
}
