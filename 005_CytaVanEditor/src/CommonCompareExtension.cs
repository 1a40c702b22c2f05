using System;
using System.Collections.Generic;

namespace CytaVan.Editor {
    /// <summary>
    /// Comparerを素早く作成するためのツールとして動作します。
    /// </summary>
    /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
    public class InstantComparer<TargetType>: IComparer<TargetType> {
        /// <summary>
        /// Never null after construction, so Compare needs no null check.
        /// </summary>
        private Func<TargetType, TargetType, int> evaluator;

        /// <summary>
        /// Comparerを初期化します。
        /// </summary>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        public InstantComparer(Func<TargetType, TargetType, int> evaluator) {
            // The fallback orders by hash code, so equal hashes compare as 0 even for unequal
            // objects.
            this.evaluator = evaluator ?? ((lhs, rhs) => lhs.GetHashCode().CompareTo(rhs.GetHashCode()));
        }

        // call your evaluator to compare left object and right object.
        public int Compare(TargetType lhs, TargetType rhs) {
            // A null lhs or rhs reaches the evaluator as is, and the fallback would throw
            // NullReferenceException on it.
            return evaluator(lhs, rhs);
        }
    }

    /// <summary>
    /// EqualityComparerを素早く作成するためのツールとして動作します。
    /// </summary>
    /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
    public class InstantEqualityComparer<TargetType>: IEqualityComparer<TargetType> {
        private Func<TargetType, TargetType, bool> evaluator;
        private Func<TargetType, int> hashCodeGenerator;

        /// <summary>
        /// EqualityComparerを初期化します。
        /// </summary>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        /// <param name="hashCodeGenerator">
        /// ハッシュコードを生成する式を指定します。
        /// この引数を省略した場合は適当なハッシュコードを生成します。
        /// </param>
        public InstantEqualityComparer(Func<TargetType, TargetType, bool> evaluator, Func<TargetType, int> hashCodeGenerator = null) {
            // The default equality calls lhs.Equals, so a null lhs throws while a null rhs does
            // not.
            this.evaluator = evaluator ?? ((lhs, rhs) => lhs.Equals(rhs));
            // Supply a custom hashCodeGenerator whenever evaluator is custom. Objects the
            // evaluator calls equal must hash the same, or HashSet and Dictionary lookups miss
            // them.
            this.hashCodeGenerator = hashCodeGenerator ?? (target => target.GetHashCode());
        }

        // call your evaluator to compare left object and right object.
        public bool Equals(TargetType lhs, TargetType rhs) {
            return evaluator(lhs, rhs);
        }

        // call your generator to get unique number of the target object.
        public int GetHashCode(TargetType target) {
            return hashCodeGenerator(target);
        }
    }

    /// <summary>
    /// The non-generic twin exists so the type argument can be inferred from a value or a sequence
    /// instead of being written out.
    /// </summary>
    public static class InstantComparer {
        /// <summary>
        /// Comparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        public static InstantComparer<TargetType> Create<TargetType>(Func<TargetType,TargetType,int> evaluator) {
            return new InstantComparer<TargetType>(evaluator);
        }

        /// <summary>
        /// Comparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        public static InstantComparer<TargetType> CreateComparer<TargetType>(this TargetType source, Func<TargetType, TargetType, int> evaluator) {
            // source is used only for type inference; it may be null and is never read.
            return Create(evaluator);
        }

        /// <summary>
        /// Comparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        public static InstantComparer<TargetType> CreateItemComparer<TargetType>(this IEnumerable<TargetType> source, Func<TargetType, TargetType, int> evaluator) {
            // The sequence is not enumerated; it only fixes TargetType.
            return Create(evaluator);
        }
    }

    public static class InstantEqualityComparer {
        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        public static InstantEqualityComparer<TargetType> Create<TargetType>(Func<TargetType, TargetType, bool> evaluator, Func<TargetType, int> hashCodeGenerator = null) {
            return new InstantEqualityComparer<TargetType>(evaluator, hashCodeGenerator);
        }

        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        /// <param name="hashCodeGenerator">
        /// ハッシュコードを生成する式を指定します。
        /// この引数を省略した場合は適当なハッシュコードを生成します。
        /// </param>
        public static InstantEqualityComparer<TargetType> CreateEqualityComparer<TargetType>(this TargetType source, Func<TargetType, TargetType, bool> evaluator, Func<TargetType, int> hashCodeGenerator = null) {
            // source is used only for type inference and is never read.
            return Create(evaluator, hashCodeGenerator);
        }

        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="evaluator">
        /// 比較切片として機能する式を指定します。
        /// </param>
        /// <param name="hashCodeGenerator">
        /// ハッシュコードを生成する式を指定します。
        /// この引数を省略した場合は適当なハッシュコードを生成します。
        /// </param>
        public static InstantEqualityComparer<TargetType> CreateItemEqualityComparer<TargetType>(this IEnumerable<TargetType> source, Func<TargetType, TargetType, bool> evaluator, Func<TargetType, int> hashCodeGenerator = null) {
            return Create(evaluator, hashCodeGenerator);
        }

        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <typeparam name="ResultType">比較対象を絞る型情報を指定します。</typeparam>
        /// <param name="targetSelector">
        /// 比較対象を絞り込み比較切片として機能する式を指定します。
        /// </param>
        public static InstantEqualityComparer<TargetType> Create<TargetType, ResultType>(Func<TargetType, ResultType> targetSelector) {
            // Unlike the other Create overloads, a null selector is rejected here, because there
            // is no fallback for it.
            if (targetSelector == null) throw new ArgumentNullException("targetSelector");
            // Equality and hash both go through the same selector, so they stay consistent. A
            // selector returning null gives a key equal to any other null key.
            return new InstantEqualityComparer<TargetType>((lhs, rhs) => EqualityComparer<ResultType>.Default.Equals(targetSelector(lhs), targetSelector(rhs)), target => EqualityComparer<ResultType>.Default.GetHashCode(targetSelector(target)));
        }

        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <typeparam name="ResultType">比較対象を絞る型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="targetSelector">
        /// 比較対象を絞り込み比較切片として機能する式を指定します。
        /// </param>
        public static InstantEqualityComparer<TargetType> CreateEqualityComparer<TargetType, ResultType>(this TargetType source, Func<TargetType, ResultType> targetSelector) {
            return Create(targetSelector);
        }

        /// <summary>
        /// EqualityComparerを作成します。
        /// </summary>
        /// <typeparam name="TargetType">比較対象とする型情報を指定します。</typeparam>
        /// <typeparam name="ResultType">比較対象を絞る型情報を指定します。</typeparam>
        /// <param name="source">型情報推論のためのダミーです。</param>
        /// <param name="targetSelector">
        /// 比較対象を絞り込み比較切片として機能する式を指定します。
        /// </param>
        public static InstantEqualityComparer<TargetType> CreateItemEqualityComparer<TargetType, ResultType>(this IEnumerable<TargetType> source, Func<TargetType, ResultType> targetSelector) {
            // The sequence is not enumerated; it only fixes TargetType.
            return Create(targetSelector);
        }
    }
}
