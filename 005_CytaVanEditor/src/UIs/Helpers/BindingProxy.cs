/*
 * Gives XAML a source object reachable from outside an element's own tree: placed as a Freezable
 * resource, its DataContext property can take a binding, and other bindings read that value
 * through the proxy.
 */
using System.Windows;

namespace CytaVan.Editor.UIs.Helpers
{
    /// <summary>
    /// ElementName Bindingで外部のDataContextを参照できるHelperクラス
    /// </summary>
    public sealed class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>新しいインスタンスを作成します。</summary>
        /// <returns>新しいインスタンス。</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable calls this to make new instances when it clones the proxy.
            return new BindingProxy();
        }

        #endregion

        /// <summary>DataContext プロパティの依存関係プロパティを識別します。</summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(BindingProxy), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// データ コンテキストを取得または設定します。
        /// 値のバインドのソースオブジェクトとして、データを提供する場合に使用されます。
        /// 依存関係プロパティです。
        /// </summary>
        public object DataContext
        {
            get
            {
                return GetValue(DataContextProperty);
            }

            set
            {
                SetValue(DataContextProperty, value);
            }
        }
    }
}
