using System;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// IDialogResultAccessible 関連の宣言を提供します。
    /// </summary>
    public sealed class DialogResultSetterContext
    {
        /// <summary>
        /// DialogResult を Cancel 扱いで設定するか、OK 扱いで設定するかを示す値を取得または設定します。
        /// </summary>
        public bool Canceled { get; set; }
    }

    /// <summary>
    /// Relays Commit and Cancel to subscribers; the empty default handlers let both events be
    /// raised with no subscriber attached.
    /// </summary>
    public sealed class DialogResultCommunicator
    {
        public void Commit() { this.Commited(); }
        public void Cancel() { this.Canceled(); }
        /// <summary>
        /// Initialised to no-op delegates so invoking them never throws a NullReferenceException.
        /// </summary>
        public event Action
                Commited = ()=> { },
                Canceled = ()=> { };
    }
}
