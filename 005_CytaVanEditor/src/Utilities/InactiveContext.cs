using System;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// IActiveStateオブジェクトの一時的な非活性状態を提供する
    /// usingスコープ内で提供されるオブジェクトが非活性状態にある
    /// </summary>
    /// <example>
    ///     using(new InactiveContext(inactiveAwareObject)){
    ///         // inactiveAwareObjectの指定操作での挙動
    ///     }
    /// </example>
    public class InactiveContext : IDisposable
    {
        /// <summary>
        /// 対象オブジェクト
        /// </summary>
        private IActiveState target = null;

        /// <summary>
        /// なんとしても一時的な非活性状態が必要ないか
        /// </summary>
        private bool enoughAlready = false;

        /// <summary>
        /// InactiveContextを初期化する
        /// </summary>
        /// <param name="target">指定対象のオブジェクト
        /// nullなら何も起きない</param>
        public InactiveContext(IActiveState target)
        {
            // 対象が無ければなにもしない
            if (target == null)
                return;

            // The target is stored even when already inactive, and enoughAlready then keeps
            // Dispose from activating it.
            this.target = target;

            // 活性状態なら一時的に非活性化する
            if (target.IsActive)
                target.IsActive = false;
            else
                enoughAlready = true;
        }

        /// <summary>
        /// InactiveContextを破棄する
        /// </summary>
        public void Dispose()
        {
            // 対象が無ければなにもしない
            if (target != null)
            {
                // Reactivates only if this context switched it off, so nested contexts restore the
                // outer state.
                if (!enoughAlready)
                    target.IsActive = true;

                // Cleared so a second Dispose does nothing.
                target = null;
            }
        }
    }
}
