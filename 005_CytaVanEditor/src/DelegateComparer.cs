using System;

namespace CytaVan.Editor
{
    /// <summary>
    /// 指定した比較関数によって大小比較を行う比較オブジェクトの実装を提供します。
    /// </summary>
    /// <typeparam name="TargetType">比較対象の型を表します。</typeparam>
    public class DelegateComparer<TargetType> : System.Collections.Generic.IComparer<TargetType>
    {
        /// <summary>
        /// 大小関係の評価に使用されるデリゲートを表します。
        /// </summary>
        private Func<TargetType, TargetType, int> evaluator;

        /// <summary>
        /// 指定した演算子で使用するためのインスタンスを初期化します。
        /// </summary>
        /// <param name="evaluator">大小関係の評価に使用されるデリゲート。</param>
        public DelegateComparer(Func<TargetType, TargetType, int> evaluator)
        {
            // Rejecting null here keeps Compare from failing later in the middle of a sort.
            if (evaluator == null) throw new ArgumentNullException("evaluator");

            this.evaluator = evaluator;
        }

        #region IComparerインターフェイスの実装

        /// <summary>
        /// 指定された 2 つのオブジェクトを比較し、一方が他方より小さいか、等しいか、
        /// または大きいかどうかを示す符号付き数値を返します。
        /// </summary>
        /// <param name="lhs">比較する最初のオブジェクト。</param>
        /// <param name="rhs">比較する 2 番目のオブジェクト。</param>
        /// <returns>比較関数が返した値。<paramref name="lhs"/> が <paramref name="rhs"/> より小さい場合は負の値、
        /// <paramref name="lhs"/> が <paramref name="rhs"/> に等しい場合は 0、
        /// <paramref name="lhs"/> が <paramref name="rhs"/> より大きい場合は正の値。</returns>
        public int Compare(TargetType lhs, TargetType rhs)
        {
            // The result is passed through unchanged, and callers use only its sign. The evaluator
            // must be consistent, for example Compare(a, b) < 0 implying Compare(b, a) > 0, or
            // sorts may order items unpredictably or throw.
            return this.evaluator.Invoke(lhs, rhs);
        }

        #endregion
    }

    /// <summary>
    /// 指定したデリゲートを比較演算子として設定するファクトリクラス。
    /// </summary>
    public static class DelegateComparer
    {
        /// <summary>
        /// 指定した演算子によって大小比較を行うインスタンスを生成します。
        /// </summary>
        /// <typeparam name="TargetType">大小比較を行わせたいデータ型。</typeparam>
        /// <param name="evaluator">大小比較を行わせたい比較演算子。</param>
        /// <returns>作成された比較オブジェクト。</returns>
        public static DelegateComparer<TargetType> Of<TargetType>(Func<TargetType, TargetType, int> evaluator)
        {
            // The factory lets the type argument be inferred from a typed delegate, such as a
            // lambda with declared parameter types, instead of naming it.
            return new DelegateComparer<TargetType>(evaluator);
        }
    }
}
