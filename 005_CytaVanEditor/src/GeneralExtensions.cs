/*
 * Static extension helpers for sequences, lists, dictionaries, strings, streams, null checks and
 * XML lookups. Most helpers are thin wrappers over LINQ or Regex. Several overloads take a params
 * array or a Func and forward to a more general sibling, so changing the general one changes all
 * of them. The XML helpers share the private MakeXName, which resolves "prefix:name" strings
 * against the namespaces in scope at the element. Missing XML children or attributes come back as
 * a shared sentinel element or an empty string instead of null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Label = System.Windows.Controls.Label;

namespace CytaVan.Editor {
	public static class GeneralExtensions {
		/// <summary>
		/// Every TypeCode except Empty, Object and DBNull: the primitives plus Decimal, DateTime
		/// and String. Built once, on first use, by parsing each enum name back into its value.
		/// In() uses this set to choose between Contains and an explicit Equals scan; enums report
		/// their underlying integer code, so they land in this set too.
		/// </summary>
		private static readonly Lazy<TypeCode[]> regulatedTypeCodes =
			new Lazy<TypeCode[]>(() => Enum.GetNames(typeof(TypeCode)).Select(item => (TypeCode)Enum.Parse(typeof(TypeCode), item)).Except(new[] { TypeCode.Empty, TypeCode.Object, TypeCode.DBNull }).ToArray());
		[System.Diagnostics.DebuggerStepThrough]
		public static void ForEach<ElementType>(this IEnumerable<ElementType> sequence, Action<ElementType> action) {
			// A null action makes the call a no-op; the sequence is not enumerated.
			if(action == null)
				return;

			foreach(ElementType item in sequence)
				action.Invoke(item);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static void ForEach<ElementType>(this IEnumerable<ElementType> sequence, Action<ElementType, uint> action) {
			if(action == null)
				return;

			// The index is zero-based and counts every element, in enumeration order.
			uint index = 0;
			foreach(ElementType item in sequence)
				action.Invoke(item, index++);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static void ForEachIf<ElementType>(this IEnumerable<ElementType> sequence, Predicate<ElementType> condition, Action<ElementType> action) {
			if(action == null)
				return;

			// With no condition every element passes, so the call falls through to the plain
			// ForEach.
			if(condition != null)
				foreach(ElementType item in sequence) {
					if(!condition.Invoke(item))
						continue;

					action.Invoke(item);
				}
			else
				ForEach<ElementType>(sequence, action);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static void ForEachIf<ElementType>(this IEnumerable<ElementType> sequence, Func<ElementType, uint, bool> condition, Action<ElementType, uint> action) {
			if(action == null)
				return;

			if(condition != null) {
				// The index advances for every element, matched or not, so the action receives the
				// element's original position. For example, [a, b, c] with a condition that
				// accepts only c gives action(c, 2).
				uint index = 0;
				foreach(ElementType item in sequence) {
					if(condition.Invoke(item, index))
						action.Invoke(item, index);

					index += 1;
				}
			} else
				ForEach<ElementType>(sequence, action);
		}
		public static int IndexOf<ElementType>(this IEnumerable<ElementType> sequence, ElementType target) {
			// For an IList the list's own IndexOf decides equality. Other sequences are scanned
			// with item.Equals, which needs non-null elements.
			var list = sequence as IList<ElementType>;
			if(list != null)
				return list.IndexOf(target);

			int index = 0;
			foreach(ElementType item in sequence) {
				if(item.Equals(target))
					return index;

				index += 1;
			}
			return -1;
		}
		public static int IndexOf<ElementType>(this IEnumerable<ElementType> sequence, ElementType target, Func<ElementType, ElementType, bool> equalityComparer) {
			// A null comparer falls back to the element's Equals, so a null element would throw in
			// that case.
			if(equalityComparer == null)
				equalityComparer = (lhs, rhs) => lhs.Equals(rhs);

			int index = 0;
			foreach(ElementType item in sequence) {
				if(equalityComparer.Invoke(item, target))
					return index;

				index += 1;
			}
			return -1;
		}
		public static int IndexOf<ElementType, TargetType>(this IEnumerable<ElementType> sequence, TargetType target, Func<ElementType, TargetType> comparisonSelector) where TargetType:IEquatable<TargetType> {
			// Without a selector there is nothing to compare, so -1 (not found) is returned
			// instead of throwing.
			if(comparisonSelector == null)
				return -1;

			int index = 0;
			foreach(ElementType item in sequence) {
				// The target's IEquatable Equals is called on each projected key. For example,
				// target "b" with selector p => p.Name finds the first element whose Name is "b".
				if(target.Equals(comparisonSelector.Invoke(item)))
					return index;

				index += 1;
			}
			return -1;
		}
		public static int IndexOf<ElementType>(this IEnumerable<ElementType> sequence, Predicate<ElementType> condition) {
			// A null condition matches anything, so any non-empty sequence yields 0 and an empty
			// one yields -1.
			if(condition == null)
				condition = _ => true;

			int index = 0;
			foreach(ElementType item in sequence) {
				if(condition.Invoke(item))
					return index;

				index += 1;
			}
			return -1;
		}
		public static int IndexOf(this IEnumerable sequence, object target) {
			// Same approach as the generic overload, for untyped sequences such as IList or
			// ItemCollection.
			var list = sequence as IList;
			if(list != null)
				return list.IndexOf(target);

			int index = 0;
			foreach(object item in sequence) {
				if(item.Equals(target))
					return index;

				index += 1;
			}
			return -1;
		}
		public static int IndexOf(this IEnumerable sequence, object target, Func<object, object, bool> equalityComparer) {
			if(equalityComparer == null)
				equalityComparer = (object lhs, object rhs) => lhs.Equals(rhs);

			int index = 0;
			foreach(object item in sequence) {
				if(equalityComparer.Invoke(item, target))
					return index;

				index += 1;
			}
			return -1;
		}
		public static IEnumerable<ResultType> Zip<FirstType, SecondType, ThirdType, ResultType>(this IEnumerable<FirstType> _1, IEnumerable<SecondType> _2, IEnumerable<ThirdType> _3, Func<FirstType, SecondType, ThirdType, ResultType> resultSelector, bool asLongest = false) {
			// Each input is counted first to fix the result length: the shortest count by default,
			// the longest when asLongest is set. With counts 3, 5 and 4, the result has 3 items,
			// or 5 with asLongest; in that case index 3 passes default for the first input.
			int[] counts = { _1.Count(), _2.Count(), _3.Count() };
			int amount = asLongest ? counts.Max() : counts.Min();
			var results = new List<ResultType>(amount);

			for(int index = 0; index < amount; index++)
				results.Add(resultSelector(_1.ElementAtOrDefault(index), _2.ElementAtOrDefault(index), _3.ElementAtOrDefault(index)));

			// The result is materialized, so resultSelector runs for every index before this
			// method returns.
			return results.ToArray();
		}
		public static IEnumerable<ResultType> Zip<FirstType, SecondType, ThirdType, FourthType, ResultType>(this IEnumerable<FirstType> _1, IEnumerable<SecondType> _2, IEnumerable<ThirdType> _3, IEnumerable<FourthType> _4, Func<FirstType, SecondType, ThirdType, FourthType, ResultType> resultSelector, bool asLongest = false) {
			int[] counts = { _1.Count(), _2.Count(), _3.Count(), _4.Count() };
			int amount = asLongest ? counts.Max() : counts.Min();
			var results = new List<ResultType>(amount);

			for(int index = 0; index < amount; index++)
				results.Add(resultSelector(_1.ElementAtOrDefault(index), _2.ElementAtOrDefault(index), _3.ElementAtOrDefault(index), _4.ElementAtOrDefault(index)));

			return results.ToArray();
		}
		public static bool In<ItemType>(this ItemType item, IEnumerable<ItemType> candidates) {
			// For types outside the set (classes, structs, nullables), each candidate is compared
			// with item.Equals, so item must be non-null there. Types inside the set use Contains
			// with default equality.
			if(!regulatedTypeCodes.Value.Contains(Type.GetTypeCode(typeof(ItemType))))
				return candidates.Any(candidate => item.Equals(candidate));

			return candidates.Contains(item);
		}
		public static bool In<ItemType>(this ItemType item, params ItemType[] candidates) {
			return item.In((IEnumerable<ItemType>)candidates);
		}
		public static bool InEach<ItemType>(this IEnumerable<ItemType> sequence, IEnumerable<ItemType> candidates) {
			// True when the two sequences share at least one element, compared with default
			// equality.
			return sequence.Intersect(candidates).Any();
		}
		public static bool InEach<ItemType>(this IEnumerable<ItemType> sequence, params ItemType[] candidates) {
			return sequence.InEach((IEnumerable<ItemType>)candidates);
		}
		public static IEnumerable<ResultType> SelectNotDefault<ItemType, ResultType>(this IEnumerable<ItemType> source, Func<ItemType, ResultType> selector) {
			// Drops results that are null or equal to default(ResultType). For example, an int
			// selector that returns 0 loses that element, and a string selector that returns null
			// loses it too.
			return source.Select(item => new { item, result = selector(item) }).Where(a => a.result != null && !a.result.Equals(default(ResultType))).Select(a => a.result);
		}
		public static IEnumerable<ElementType> FormerUnique<ElementType, KeyType>(this IEnumerable<ElementType> sequence, Func<ElementType, KeyType> keySelector, IEqualityComparer<KeyType> comparer = null) {
			// The comparer applies only to keys; when keySelector is null, Distinct compares whole
			// elements with their default equality and ignores the comparer.
			if(comparer == null)
				comparer = EqualityComparer<KeyType>.Default;
			if(keySelector == null)
				return sequence.Distinct();

			// GroupBy keeps groups in the order their keys first appear, so this keeps the first
			// element for each key in source order. For example, [a1, b1, a2] keyed by letter
			// gives [a1, b1].
			return sequence.GroupBy(keySelector, comparer).Select(group => group.First());
		}
		public static IEnumerable<ElementType> LatterUnique<ElementType, KeyType>(this IEnumerable<ElementType> sequence, Func<ElementType, KeyType> keySelector, IEqualityComparer<KeyType> comparer = null) {
			if(comparer == null)
				comparer = EqualityComparer<KeyType>.Default;
			if(keySelector == null)
				return sequence.Distinct();

			// Same grouping, but it keeps the last element of each group at the position where the
			// key first appeared. For example, [a1, b1, a2] gives [a2, b1].
			return sequence.GroupBy(keySelector, comparer).Select(group => group.Last());
		}
		public static ElementType MaximumElement<ElementType, KeyType>(this IEnumerable<ElementType> sequence, Func<ElementType, KeyType> keySelector, IComparer<KeyType> comparer = null) {
			if(keySelector == null)
				throw new ArgumentNullException(nameof(keySelector));
			if(comparer == null)
				comparer = System.Collections.Generic.Comparer<KeyType>.Default;

			// OrderBy is a stable sort, so among tied maxima the one latest in the source wins. An
			// empty sequence gives default(ElementType).
			return sequence.OrderBy(keySelector, comparer).LastOrDefault();
		}
		public static ElementType MinimumElement<ElementType, KeyType>(this IEnumerable<ElementType> sequence, Func<ElementType, KeyType> keySelector, IComparer<KeyType> comparer = null) {
			if(keySelector == null)
				throw new ArgumentNullException(nameof(keySelector));
			if(comparer == null)
				comparer = System.Collections.Generic.Comparer<KeyType>.Default;

			// Among tied minima the one earliest in the source wins. An empty sequence gives
			// default.
			return sequence.OrderBy(keySelector, comparer).FirstOrDefault();
		}
		public static void Merge<KeyType, ValueType>(this IDictionary<KeyType, ValueType> map, IDictionary<KeyType, ValueType> other) {
			// Keys from other overwrite existing entries in map and add missing ones; entries only
			// in map are kept.
			foreach(KeyType key in other.Keys)
				map[key] = other[key];
		}
		public static void Merge<KeyType, ValueType>(this IDictionary<KeyType, ValueType> map, IDictionary<KeyType, ValueType> other, Action<ValueType, ValueType> modifier) {
			// Nothing is assigned here. modifier receives map's value and other's value for each
			// key of other, so map must already hold every such key.
			foreach(KeyType key in other.Keys)
				modifier(map[key], other[key]);
		}
		public static void MergeDisparity<KeyType, LeftValueType, RightValueType>(this IDictionary<KeyType, LeftValueType> map, IDictionary<KeyType, RightValueType> other, Action<LeftValueType, RightValueType> modifier) {
			// Same as the modifier overload of Merge, but the two dictionaries may hold different
			// value types.
			foreach(KeyType key in other.Keys)
				modifier(map[key], other[key]);
		}
		/// <summary>
		/// 参照は消去しないので注意
		/// </summary>
		public static void Replace<KeyType, ValueType>(this IDictionary<KeyType, ValueType> map, IDictionary<KeyType, ValueType> other) {
			// Clearing first leaves map with only other's entries. The values themselves are
			// shared, not copied.
			map.Clear();
			map.Merge(other);
		}
		public static void Replace<KeyType, ValueType>(this IDictionary<KeyType, ValueType> map, IDictionary<KeyType, ValueType> other, Action<ValueType, ValueType> modifier) {
			map.Clear();
			map.Merge(other, modifier);
		}
		public static void ReplaceDisparity<KeyType, LeftValueType, RightValueType>(this IDictionary<KeyType, LeftValueType> map, IDictionary<KeyType, RightValueType> other, Action<LeftValueType, RightValueType> modifier) {
			map.Clear();
			map.MergeDisparity(other, modifier);
		}
		public static IEnumerable<Tuple<int, ItemType>> Indexing<ItemType>(this IEnumerable<ItemType> sequence) {
			// Pairs each element with its zero-based position as (index, item).
			return sequence.Select((item, index) => new Tuple<int, ItemType>(index, item));
		}
		public static IEnumerable<ResultType> Indexing<ItemType, ResultType>(this IEnumerable<ItemType> sequence, Func<int, ItemType, ResultType> resultSelector) {
			// A null selector gives an empty sequence rather than an exception.
			if(resultSelector == null)
				return Enumerable.Empty<ResultType>();

			return sequence.Select((item, index) => resultSelector(index, item));
		}
		public static IEnumerable<Tuple<int, ItemType>> IndexingIf<ItemType>(this IEnumerable<ItemType> sequence, Func<ItemType, bool> condition) {
			if(condition == null)
				condition = _ => true;

			// Indices are assigned after filtering, so they count matches only. For [x, y, z] with
			// y and z matching, the result is (0, y), (1, z).
			return sequence.Where(condition).Select((item, index) => new Tuple<int, ItemType>(index, item));
		}
		public static IEnumerable<Tuple<int, ItemType>> IndexingAndFiltering<ItemType>(this IEnumerable<ItemType> sequence, Predicate<ItemType> condition) {
			if(condition == null)
				condition = _ => true;

			// Unlike IndexingIf, indices here are original positions: the same input gives (1, y),
			// (2, z). Count() enumerates the source once before the main loop, only to size the
			// list.
			var result = new List<Tuple<int, ItemType>>(sequence.Count());
			int index = 0;
			foreach(ItemType item in sequence) {
				if(condition(item))
					result.Add(new Tuple<int, ItemType>(index, item));
				index++;
			}
			return result;
		}
		public static IEnumerable<ResultType> Generate<ResultType>(Func<ResultType> generator, int count, bool definitionOnly = false) {
			// A null generator gives an empty sequence. A negative count makes Enumerable.Range
			// throw.
			var result = generator == null ? Enumerable.Empty<ResultType>() : Enumerable.Range(0, count).Select(_ => generator());
			// With definitionOnly the lazy query is returned, and generator runs again on every
			// enumeration. Otherwise exactly count items are produced now.
			return definitionOnly ? result : result.ToArray();
		}
		public static ResultType Fractionate<ItemType, ResultType>(this IEnumerable<ItemType> sequence, Predicate<ItemType> condition, Func<IEnumerable<ItemType>, IEnumerable<ItemType>, ResultType> resultSelector) {
			var result = new List<ItemType>();
			var other = new List<ItemType>();
			// A single pass splits the elements by condition, and both lists keep source order.
			// For example, [1, 2, 3, 4] split by "even" gives [2, 4] and [1, 3].
			foreach(ItemType item in sequence) {
				if(condition(item))
					result.Add(item);
				else
					other.Add(item);
			}

			return resultSelector(result, other);
		}
		public static Tuple<IEnumerable<ItemType>, IEnumerable<ItemType>> Fractionate<ItemType>(this IEnumerable<ItemType> sequence, Predicate<ItemType> condition) {
			// Item1 holds the matching elements and Item2 the rest.
			return sequence.Fractionate(condition, (matched, unmatched) => Tuple.Create(matched, unmatched));
		}
		public static void EvaluateEachPair<ItemType>(this IEnumerable<ItemType> host, IEnumerable<ItemType> guest, Action<ItemType, ItemType> action) {
			// Zip stops at the shorter sequence, so extra elements of the longer one are ignored.
			host.Zip(guest, (lhs, rhs) => new { lhs, rhs }).ForEach(item => action(item.lhs, item.rhs));
		}
		public static IEnumerable<ResultType> EvaluateEachPair<ItemType, ResultType>(this IEnumerable<ItemType> host, IEnumerable<ItemType> guest, Func<ItemType, ItemType, ResultType> action) {
			// Lazy: action runs only when the result is enumerated, and again on every
			// enumeration.
			return host.Zip(guest, (lhs, rhs) => new { lhs, rhs }).Select(item => action(item.lhs, item.rhs));
		}
		public static ValueType? AsNullable<ValueType>(this ValueType value) where ValueType :struct {
			return new ValueType?(value);
		}
		public static IEnumerable<ElementType> CastIf<ElementType>(this IEnumerable sequence, Func<ElementType, bool> condition) {
			// Cast throws InvalidCastException, during enumeration, on an element that is not an
			// ElementType; OfTypeIf below skips such elements instead.
			return sequence.Cast<ElementType>().Where(condition);
		}
		public static IEnumerable<ElementType> OfTypeIf<ElementType>(this IEnumerable sequence, Func<ElementType, bool> condition) {
			return sequence.OfType<ElementType>().Where(condition);
		}
		/// <summary>
		/// List&lt;ItemType>に型推論させる
		/// </summary>
		/// <param name="model">ItemTypeを推論させるモデル引数(未使用)</param>
		public static List<ItemType> GenerateListOf<ItemType>(ItemType model) {
			// Only the model's type is used, so a list of an anonymous type can be declared from a
			// sample value.
			return new List<ItemType>();
		}
		public static bool AnyAll<ElementType>(this IEnumerable<ElementType> sequence, Func<ElementType, bool> predicate) {
			// All is true for an empty sequence, so Any is checked first to make an empty sequence
			// give false. The sequence is enumerated twice.
			return sequence.Any() && sequence.All(predicate);
		}
		public static bool IsNullOrEmpty<ValueType>(this IEnumerable<ValueType> sequence) {
			return sequence == null || !sequence.Any();
		}
		public static bool IsNullOrNullFilled<ReferenceType>(this IEnumerable<ReferenceType> sequence) where ReferenceType: class {
			// True for null, for an empty sequence, or when every element is null.
			return sequence.IsNullOrEmpty() || sequence.All(element => element == null);
		}
		public static bool IsNullOrDefault<ValueType>(this Nullable<ValueType> nullable) where ValueType:struct {
			// For example, an int? holding 0 counts as default, just like an empty one.
			return !nullable.HasValue || nullable.Value.Equals(default(ValueType));
		}
		public static bool StartsWithIn(this string target, IEnumerable<string> values, bool ignoreCase = false) {
			// The values are joined into a regex alternation without escaping, so they are treated
			// as patterns. For example, ["ab", "c"] becomes ^(ab|c). A null or empty list gives
			// false.
			return values.IsNullOrEmpty() ? false : Regex.IsMatch(target, $@"^({string.Join("|", values)})", ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
		public static bool StartsWithIn(this string target, params string[] values) {
			return target.StartsWithIn(values, false);
		}
		public static bool EndsWithIn(this string target, IEnumerable<string> values, bool ignoreCase = false) {
			// Same as StartsWithIn, with the alternation anchored at the end, as in (ab|c)$.
			return values.IsNullOrEmpty() ? false : Regex.IsMatch(target, $@"({string.Join("|", values)})$", ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
		public static bool EndsWithIn(this string target, params string[] values) {
			return target.EndsWithIn(values, false);
		}
		public static Stream ToStream(this Byte[] source) {
			// The stream reads straight from the given array and cannot grow beyond it.
			return new MemoryStream(source);
		}
		public static void AddRange<ItemType>(this IList<ItemType> sequence, IEnumerable<ItemType> items) {
			// A null items argument is ignored; items are appended in enumeration order.
			if(items != null)
				items.ForEach(item => sequence.Add(item));
		}
		public static void AddRange<ItemType>(this IList<ItemType> sequence, params ItemType[] items) {
			sequence.AddRange((IEnumerable<ItemType>)items);
		}
		public static void RemoveRange<ItemType>(this IList<ItemType> sequence, IEnumerable<ItemType> items) {
			// The snapshot is needed because RemoveIf passes a lazy query over this same list, and
			// removing from a List while enumerating it throws. Each Remove takes out only the
			// first equal element.
			if(items != null)
				items.ToArray().ForEach(item => sequence.Remove(item));
		}
		public static void RemoveRange<ItemType>(this IList<ItemType> sequence, params ItemType[] items) {
			sequence.RemoveRange((IEnumerable<ItemType>)items);
		}
		public static void RemoveIf<ItemType>(this IList<ItemType> sequence, Func<ItemType, bool> condition) {
			// A null condition removes every element.
			sequence.RemoveRange(sequence.Where(condition ?? (_ => true)));
		}
		public static IEnumerable<string> ReadLines(this StreamReader textReader) {
			// A reader that has already reached the end is rewound to the start, which needs a
			// seekable base stream. The check runs on the first MoveNext, not when this method is
			// called.
			if(textReader.EndOfStream)
				textReader.BaseStream.Seek(0, SeekOrigin.Begin);

			// Lazy: each line is read only when the caller asks for it.
			while(!textReader.EndOfStream)
				yield return textReader.ReadLine();
		}
		public static void WriteLines(this StreamWriter textWriter, IEnumerable<string> lines) {
			foreach(string line in lines)
				textWriter.WriteLine(line);
		}
		public static double[] ReadDoubles(this BinaryReader reader, int count) {
			var items = new List<double>(count);
			try {
				// Reads up to count doubles of 8 bytes each.
				while(count-- > 0)
					items.Add(reader.ReadDouble());
			} catch(EndOfStreamException) {
				// A short stream gives a partial result instead of an error. For example, count 5
				// on a stream holding 24 bytes returns 3 values.
				return items.ToArray();
			}
			return items.ToArray();
		}
		public static Match Match(this string value, string pattern, RegexOptions options = RegexOptions.None) {
			return Regex.Match(value, pattern, options);
		}
		public static IEnumerable<Match> Matches(this string value, string pattern, RegexOptions options = RegexOptions.None) {
			// Cast turns the non-generic MatchCollection into a typed sequence of Match so it can
			// be used with LINQ.
			return Regex.Matches(value, pattern, options).Cast<Match>();
		}
		public static bool IsMatch(this string value, string pattern, RegexOptions options = RegexOptions.None) {
			return Regex.IsMatch(value, pattern, options);
		}
		public static Vector ToVector(this Point point) {
			return new Vector(point.X, point.Y);
		}
		public static IList<ItemType> AddAndReturn<ItemType>(this IList<ItemType> sequence, ItemType item) {
			sequence.Add(item);
			return sequence;
		}
		public static IList<ItemType> AddRangeAndReturn<ItemType>(this IList<ItemType> sequence, IEnumerable<ItemType> items) {
			sequence.AddRange(items);
			return sequence;
		}
		public static IList<ItemType> AddRangeAndReturn<ItemType>(this IList<ItemType> sequence, params ItemType[] items) {
			return sequence.AddRangeAndReturn((IEnumerable<ItemType>)items);
		}
		public static Dictionary<KeyType, ValueType> AddAndReturn<KeyType, ValueType>(this Dictionary<KeyType, ValueType> map, KeyType key, ValueType value) {
			// A null key is skipped silently. A duplicate key makes Add throw ArgumentException.
			if(key != null)
				map.Add(key, value);

			return map;
		}
		public static Dictionary<KeyType, ValueType> ReplaceAndReturn<KeyType, ValueType>(this Dictionary<KeyType, ValueType> map, KeyType key, ValueType value) {
			// Unlike AddAndReturn, an existing key is overwritten instead of throwing.
			if(key != null)
				map[key] = value;

			return map;
		}
		public static void IfNotNull<SubjectType>(this SubjectType subject, Action action) where SubjectType: class {
			if(subject != null)
				action();
		}
		public static void IfNotNull<SubjectType>(this SubjectType subject, Action<SubjectType> action) where SubjectType :class {
			if(subject != null)
				action(subject);
		}
		public static ResultType IfNotNull<SubjectType, ResultType>(this SubjectType subject, Func<ResultType> resultSelector, ResultType defaultValue = default(ResultType)) where SubjectType : class {
			// defaultValue is returned without calling resultSelector when the subject is null.
			return subject == null ? defaultValue : resultSelector();
		}
		public static ResultType IfNotNull<SubjectType, ResultType>(this SubjectType subject, Func<SubjectType, ResultType> resultSelector, ResultType defaultValue = default(ResultType)) where SubjectType : class {
			return subject == null ? defaultValue : resultSelector(subject);
		}
		public static void IfNotEmpty<SubjectType>(this IEnumerable<SubjectType> subjects, Action action) {
			// A null sequence is treated the same as an empty one.
			if(!subjects.IsNullOrEmpty())
				action();
		}
		public static void IfNotEmpty<SubjectType>(this IEnumerable<SubjectType> subjects, Action<IEnumerable<SubjectType>> action) {
			if(!subjects.IsNullOrEmpty())
				action(subjects);
		}
		public static ResultType IfNotEmpty<SubjectType, ResultType>(this IEnumerable<SubjectType> subjects, Func<ResultType> resultSelector, ResultType defaultValue = default(ResultType)) {
			return subjects.IsNullOrEmpty() ? defaultValue : resultSelector();
		}
		public static ResultType IfNotEmpty<SubjectType, ResultType>(this IEnumerable<SubjectType> subjects, Func<IEnumerable<SubjectType>, ResultType> resultSelector, ResultType defaultValue = default(ResultType)) {
			return subjects.IsNullOrEmpty() ? defaultValue : resultSelector(subjects);
		}
		public static void IfThen<SubjectType>(this SubjectType subject, Predicate<SubjectType> condition, Action action) where SubjectType :class {
			if(subject != null && condition(subject))
				action();
		}
		public static ResultType IfThen<SubjectType, ResultType>(this SubjectType subject, Predicate<SubjectType> condition, Func<ResultType> action) where SubjectType : class {
			// Gives default(ResultType) both when subject is null and when condition is false, so
			// the two cases cannot be told apart.
			return subject != null && condition(subject) ? action() : default(ResultType);
		}
		public static void IfThen<SubjectType>(this SubjectType subject, Predicate<SubjectType> condition, Action<SubjectType> action) where SubjectType : class {
			if(subject != null && condition(subject))
				action(subject);
		}
		public static ResultType IfThen<SubjectType, ResultType>(this SubjectType subject, Predicate<SubjectType> condition, Func<SubjectType, ResultType> action) where SubjectType : class {
			return subject != null && condition(subject) ? action(subject) : default(ResultType);
		}
		public static void IfThenElse<SubjectType>(this SubjectType subject, Predicate<SubjectType> condition, Action trueCaseAction, Action falseCaseAction) where SubjectType : class {
			// When subject is null, neither action runs.
			if(subject != null) {
				if(condition(subject))
					trueCaseAction();
				else
					falseCaseAction();
			}
		}
		public static ResultType IfThenElse<SubjectType, ResultType>(this SubjectType subject, Predicate<SubjectType> condition, Func<ResultType> trueCaseAction, Func<ResultType> falseCaseAction) where SubjectType : class {
			// A null subject gives default(ResultType) without evaluating condition.
			return subject != null ? condition(subject) ? trueCaseAction() : falseCaseAction() : default(ResultType);
		}
		public static void IfThenElse<SubjectType>(this SubjectType subject, Predicate<SubjectType> condition, Action<SubjectType> trueCaseAction, Action<SubjectType> falseCaseAction) where SubjectType : class {
			if(subject != null) {
				if(condition(subject))
					trueCaseAction(subject);
				else
					falseCaseAction(subject);
			}
		}
		public static ResultType IfThenElse<SubjectType, ResultType>(this SubjectType subject, Predicate<SubjectType> condition, Func<SubjectType, ResultType> trueCaseAction, Func<SubjectType, ResultType> falseCaseAction) where SubjectType : class {
			return subject != null ? condition(subject) ? trueCaseAction(subject) : falseCaseAction(subject) : default(ResultType);
		}
		public static ResultType IfContainsKey<KeyType, ValueType, ResultType>(this IDictionary<KeyType, ValueType> subject, KeyType key, Func<KeyType, ValueType, ResultType> action, ResultType defaultValue = default(ResultType)) {
			// action receives both the key and the stored value; a missing key gives defaultValue.
			return subject.TryGetValue(key, out ValueType value) ? action(key, value) : defaultValue;
		}
		public static ValueType GetValueOrDefault<KeyType, ValueType>(this IDictionary<KeyType, ValueType> subject, KeyType key, ValueType defaultValue = default(ValueType)) {
			return subject.TryGetValue(key, out ValueType value) ? value : defaultValue;
		}
		public static void FillBy<ItemType>(this IList<ItemType> sequence, Func<ItemType> generator, int count) {
			// The list is emptied and refilled with count new items. Generate materializes its
			// result, so generator runs exactly count times.
			sequence.Clear();
			sequence.AddRange(GeneralExtensions.Generate(generator, count));
		}
		public static void FillBy<ItemType>(this IList<ItemType> sequence, Action<ItemType> itemDestructor, Func<ItemType> generator, int count) {
			if(itemDestructor != null)
				sequence.ForEach(item => itemDestructor(item));
			sequence.FillBy(generator, count);
		}
		public static void Swap<ItemType>(this IList<ItemType> sequence, int index1, int index2) {
			// -1 comes from the IndexOf overloads when nothing matched, so the predicate overload
			// below does nothing if either item is missing. Swapping an index with itself does
			// nothing too.
			if(index1 == -1 || index2 == -1 || index1 == index2)
				return;

			int frontIndex, backIndex;
			if(index1 < index2) {
				frontIndex = index2;
				backIndex = index1;
			} else {
				frontIndex = index1;
				backIndex = index2;
			}

			var item = sequence[frontIndex];
			sequence[frontIndex] = sequence[backIndex];
			sequence[backIndex] = item;
		}
		public static void Swap<ItemType>(this IList<ItemType> sequence, Predicate<ItemType> condition1, Predicate<ItemType> condition2) {
			// A null predicate matches index 0, as IndexOf(Predicate) does.
			sequence.Swap(sequence.IndexOf(condition1), sequence.IndexOf(condition2));
		}
		public static ItemType NextItemOf<ItemType>(this IEnumerable<ItemType> sequence, ItemType item) {
			int index = sequence.IndexOf(item);
			// The item must exist and must not be last. For example, with 3 items an item at index
			// 2 gives 3 < 4, so the result is default.
			if(index < 0 || sequence.Count() < index + 2)
				return default(ItemType);

			// A default result can mean "no next item" or a next item that is itself default.
			return sequence.ElementAt(index = index + 1);
		}
		public static ItemType PreviousItemOf<ItemType>(this IEnumerable<ItemType> sequence, ItemType item) {
			int index = sequence.IndexOf(item);
			// A missing item (-1) and the first item (0) both give default.
			if(index <= 0)
				return default(ItemType);

			return sequence.ElementAt(index = index - 1);
		}
		public static bool IsNullElement(this XElement element) {
			// Compared by reference, since XElement does not overload ==. Only the
			// Definitions.NullXElement instance itself matches.
			return element == Definitions.NullXElement;
		}
		public static bool IsNullOrEmpty(this XElement element) {
			// An element with only text content counts as empty here, because text is neither a
			// child element nor an attribute.
			return element == null || (!element.HasElements && !element.HasAttributes);
		}
		public static XElement ElementOf(this XElement element, XName name) {
			// Returns the sentinel instead of null, so chained ElementOf calls do not throw when a
			// child is missing; IsNullElement detects the sentinel.
			return element.Element(name) ?? Definitions.NullXElement;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static XElement ElementOf(this XElement element, string name) {
			return element.ElementOf(element.MakeXName(name));
		}
		public static string ValueOf(this XElement element, XName name) {
			var target = element.Element(name);
			// A missing child and a child with empty text both give string.Empty.
			return target == null ? string.Empty : target.Value;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static string ValueOf(this XElement element, string name) {
			return element.ValueOf(element.MakeXName(name));
		}
		public static string AttributeOf(this XElement element, XName name) {
			var target = element.Attribute(name);
			return target == null ? string.Empty : target.Value;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static string AttributeOf(this XElement element, string name) {
			return element.AttributeOf(element.MakeXName(name));
		}
		public static string AttributeOf(this XElement element, XName elementName, XName attributeName) {
			var target = element.Element(elementName);
			// Reads an attribute from the first child of this name; a missing child or a missing
			// attribute gives string.Empty.
			return target == null ? string.Empty : target.AttributeOf(attributeName);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static string AttributeOf(this XElement element, string elementName, string attributeName) {
			return element.AttributeOf(element.MakeXName(elementName), element.MakeXName(attributeName));
		}
		private static XName MakeXName(this XElement element, string name) {
			// Accepts "name" or "prefix:name", where both parts are word characters.
			var match = Regex.Match(name, @"^((?<prefix>\w+):)?(?<name>\w+)$");
			if(match.Groups["prefix"].Success) {
				// The prefix is looked up among the namespace declarations in scope at this
				// element.
				XNamespace @namespace = element.GetNamespaceOfPrefix(match.Groups["prefix"].Value);
				if(@namespace != null)
					return @namespace + match.Groups["name"].Value;
			}

			// Fallback: a name without a prefix, or with a prefix that cannot be resolved, goes
			// through the implicit string-to-XName conversion. An unprefixed name therefore gets
			// no namespace, even inside a default namespace.
			return name;
		}
	}
}
