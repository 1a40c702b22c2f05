/*
 * Base class for menu items of which at most one in a group is checked. Selecting an item asks
 * ownerSupplier for the whole group, unchecks every other item through its own IsSelected setter
 * so each of those runs OnUnselected, and then calls OnSelected on this item. Derived classes can
 * redirect where the flag is stored through IsSelectedCore and react through the two hooks.
 */
namespace CytaVan.Editor.Adapters {
  using CytaVan.Editor.Utilities;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// 排他的にチェックされる <see cref="MenuItem"/> 要素の動作を提供します。
  /// </summary>
  public abstract class ToggledMenuItemCircuit : ViewModelBase {
    /// <summary>
    /// Called on every selection to get the current group. Items are compared by reference, so the
    /// group may include this item.
    /// </summary>
    private readonly Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier;

    /// <summary>
    /// メニュー項目の見出しを取得します。
    /// </summary>
    public String Title { get; private set; }

    /// <summary>
    /// メニュー項目で実行する処理についての説明を取得します。
    /// </summary>
    public String Description { get; private set; }

    /// <summary>
    /// このメニュー項目に対応するジェスチャを、画面表示できる文字列にしたものを取得します。
    /// </summary>
    public String GestureLabel { get; private set; }

    /// <summary>
    /// 選択されているのかどうかを取得または設定する実装を行います。
    /// </summary>
    protected virtual Boolean IsSelectedCore { get; set; }

    /// <summary>
    /// 選択されているのかどうかを取得または設定します。
    /// </summary>
    public Boolean IsSelected {
      get {
        return this.IsSelectedCore;
      }
      set {
        // The change check stops setting false on an already unselected sibling from notifying or
        // calling OnUnselected again.
        if (this.IsSelectedCore != value) {
          this.IsSelectedCore = value;
          NotifyPropertyChanged(nameof(IsSelected));
          if (value) {
            // Siblings are cleared before OnSelected runs, so that hook sees the rest of the group
            // already unselected.
            this.ownerSupplier().ForEach(item => {
              if (item != this) {
                item.IsSelected = false;
              }
            });
            this.OnSelected();
          } else {
            this.OnUnselected();
          }
        }
      }
    }

    /// <summary>
    /// <see cref="ToggledMenuItemCircuit"/> クラスの派生クラスのための新しいインスタンスを初期化します。
    /// </summary>
    protected ToggledMenuItemCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, String title, String gestureLabel) {
      this.ownerSupplier = ownerSupplier;
      this.Title = title;
      this.GestureLabel = gestureLabel;
    }

    /// <summary>
    /// <see cref="ToggledMenuItemCircuit"/> クラスの派生クラスのための新しいインスタンスを初期化します。
    /// </summary>
    protected ToggledMenuItemCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, String title, String description, String gestureLabel) : this(ownerSupplier, title, gestureLabel) {
      // With the three-argument constructor, Description stays null.
      this.Description = description;
    }

    /// <summary>
    /// 項目選択時に呼び出されます。
    /// </summary>
    protected virtual void OnSelected() {
    }

    /// <summary>
    /// 選択解除時に呼び出されます。
    /// </summary>
    protected virtual void OnUnselected() {
    }
  }
}
