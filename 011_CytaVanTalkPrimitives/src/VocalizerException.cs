using System;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// <see cref="VocalizerException"/> クラスは、音素列の生成時に発生した
    /// 各種例外のラッパーとして働きます。
    /// </summary>
    public class VocalizerException : Exception
    {
        /// <summary>
        /// <see cref="VocalizerException"/> クラスの新しい
        /// インスタンスを初期化します。
        /// </summary>
        public VocalizerException()
            : base()
        {
        }

        /// <summary>
        /// 指定されたメッセージで <see cref="VocalizerException"/> クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">このインスタンスの原因となった例外の内容を表す文字列。</param>
        public VocalizerException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// 指定されたメッセージと内部例外で指定された
        /// <see cref="VocalizerException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">このインスタンスの原因となった例外の内容を表す文字列。</param>
        /// <param name="innerException">このインスタンスの原因となる内部例外、
        /// またはこの例外を処理するキャッチブロックに catch される内部例外への参照。
        /// または、内部例外が指定されていない場合は null。</param>
        public VocalizerException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
