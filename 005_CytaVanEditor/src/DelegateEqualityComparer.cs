using System;
using System.Collections.Generic;

namespace CytaVan.Editor
{
    /// <summary>
    /// 指定した比較関数によって比較を行う等値比較オブジェクトの実装を提供します。
    /// </summary>
    /// <typeparam name="TargetType">比較対象の型を表します。</typeparam>
    public class DelegateEqualityComparer<TargetType> : IEqualityComparer<TargetType>
    {
        /// <summary>
        /// 同値性の評価に使用されるデリゲートを表します。
        /// </summary>
        private Func<TargetType, TargetType, bool> evaluator;

        /// <summary>
        /// 指定した演算子で使用するためのインスタンスを初期化します。
        /// </summary>
        /// <param name="evaluator">同値性の評価に使用されるデリゲート。</param>
        public DelegateEqualityComparer(Func<TargetType, TargetType, bool> evaluator)
        {
            // The null check fails at construction, so a missing evaluator surfaces here rather
            // than at the first Equals call inside a dictionary or Distinct.
            if (evaluator == null) throw new ArgumentNullException("evaluator");

            this.evaluator = evaluator;
        }

        #region IEqualityComparerインターフェイスの実装

        /// <summary>
        /// 指定された2つのオブジェクトが等しいかどうかを判定します。
        /// </summary>
        /// <param name="lhs">等しいかどうかを判断する最初のオブジェクト。</param>
        /// <param name="rhs">等しいかどうかを判断する 2 番目のオブジェクト。</param>
        /// <returns>指定したオブジェクトが等しい場合は true。それ以外の場合は false。</returns>
        public bool Equals(TargetType lhs, TargetType rhs)
        {
            // Whatever the evaluator returns is used unchanged; it should be reflexive, symmetric
            // and transitive for sets and lookups to stay consistent.
            return this.evaluator.Invoke(lhs, rhs);
        }

        /// <summary>
        /// 指定したオブジェクトのハッシュ コードを返します。
        /// </summary>
        /// <param name="target">ハッシュ コードが必要なオブジェクトを表します。</param>
        /// <returns>指定したオブジェクトのハッシュ コード。</returns>
        public int GetHashCode(TargetType target)
        {
            // The evaluator cannot produce a hash, so a constant is returned. Hash-based users
            // such as Dictionary or Distinct only call Equals for items whose hashes match, so every
            // value shares one bucket and the evaluator alone decides equality, at the cost of
            // linear lookups.
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// 指定したデリゲートを比較演算子として設定するファクトリクラス。
    /// </summary>
    public static class DelegateEqualityComparer
    {
        /// <summary>
        /// 指定した演算子によって等値比較を行うインスタンスを生成します。
        /// </summary>
        /// <typeparam name="TargetType">等値比較を行わせたいデータ型。</typeparam>
        /// <param name="evaluator">等値比較を行わせたい比較演算子。</param>
        /// <returns>作成された等値比較オブジェクト。</returns>
        public static DelegateEqualityComparer<TargetType> Of<TargetType>(Func<TargetType, TargetType, bool> evaluator)
        {
            return new DelegateEqualityComparer<TargetType>(evaluator);
        }
    }
}
