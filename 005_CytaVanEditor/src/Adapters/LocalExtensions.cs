using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 本アセンブリの型に対する拡張メソッドを定義する静的クラスです。
    /// </summary>
    public static class LocalExtensions
    {
        /// <summary>
        /// 指定したアイテムが試用期間だった場合 true を返す、<see cref="ICastable"/> 型の拡張メソッドです。
        /// </summary>
        /// <param name="castable">
        /// アイテムです。
        /// </param>
        /// <returns>
        /// 本メソッドがエラーにならなかった場合は関数定義のとおりの値を返します。エラーの場合は値が妥当であることを保証しません。
        /// </returns>
        public static bool CastIsInTrial(this ICastable castable)
        {
            // This relies on App.Current and its IndependentProperties being available. A null
            // castable throws when Category is read.
            return App.Current.IndependentProperties.CastIsInTrial(castable.Category, castable.CastId);
        }
    }
}
