/*
 * Keeps two observable collections of different element types mirrored position by position,
 * converting each element with the converter for the direction of the change. The public factory
 * returns the internal synchronizer as an IHolder, and its constructor subscribes to both
 * collections. Each handler then applies a change to the opposite collection at the same indexes.
 * Because mirroring relies on matching indexes, both collections must hold corresponding items in
 * the same order from the start. Dispose detaches both handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// コレクションの関係を定義するクラス
    /// </summary>
    public static class ObservableCollectionSynchronizer
    {
        /// <summary>
        /// 2つのコレクションの関係を定義する オブジェクト生成時からコレクションの要素数は等しくなければならない
        /// </summary>
        /// <typeparam name="LeftType">左コレクションの要素の型</typeparam>
        /// <typeparam name="RightType">右コレクションの要素の型</typeparam>
        public static IHolder Create<LeftType, RightType>(ObservableCollection<LeftType> leftCollection, ObservableCollection<RightType> rightCollection, Converter<LeftType, RightType> leftToRightConverter, Converter<RightType, LeftType> rightToLeftConverter)
            where LeftType : class
            where RightType : class
        {
            return new ObservableCollectionSynchronizer<LeftType, RightType>(leftCollection, rightCollection, leftToRightConverter, rightToLeftConverter);
        }
    }

    /// <summary>
    /// Both handlers stay attached for the object's lifetime, so the two collections keep a
    /// reference to it until Dispose is called.
    /// </summary>
    internal sealed class ObservableCollectionSynchronizer<LeftType, RightType> : IHolder, IDisposable
        where LeftType : class
        where RightType : class
    {
        private ObservableCollection<LeftType> leftCollection;
        private ObservableCollection<RightType> rightCollection;
        private Converter<LeftType, RightType> leftToRightConverter;
        private Converter<RightType, LeftType> rightToLeftConverter;

        internal ObservableCollectionSynchronizer(ObservableCollection<LeftType> leftCollection, ObservableCollection<RightType> rightCollection, Converter<LeftType, RightType> leftToRightConverter, Converter<RightType, LeftType> rightToLeftConverter)
        {
            // All four arguments are required; any null throws before anything is subscribed.
            if (leftCollection == null || rightCollection == null || leftToRightConverter == null || rightToLeftConverter == null)
                throw new ArgumentNullException();

            this.leftCollection = leftCollection;
            this.rightCollection = rightCollection;
            this.leftToRightConverter = leftToRightConverter;
            this.rightToLeftConverter = rightToLeftConverter;

            leftCollection.CollectionChanged += leftCollection_CollectionChanged;
            rightCollection.CollectionChanged += rightCollection_CollectionChanged;
        }

        #region IDisposable メンバ

        public void Dispose()
        {
            leftCollection.CollectionChanged -= leftCollection_CollectionChanged;
            rightCollection.CollectionChanged -= rightCollection_CollectionChanged;
        }

        #endregion

        private void leftCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Exceptions raised while mirroring, such as from a converter or an out-of-range
            // index, are caught and discarded. The finally block still restores the subscription.
            try
            {
                // The right collection's handler is detached while that collection is changed, so
                // the mirrored edit does not echo back into the left collection.
                rightCollection.CollectionChanged -= rightCollection_CollectionChanged;

                // Replace and Reset are mirrored too: setting an item by index replaces the item at
                // the same index, and a reset rebuilds the other list from this one.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Only the first item of NewItems is converted, which matches
                        // ObservableCollection's single-item notifications. For example,
                        // left.Insert(2, x) inserts the converted x at index 2 of the right
                        // collection.
                        rightCollection.Insert(e.NewStartingIndex, leftToRightConverter(e.NewItems[0] as LeftType));
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        rightCollection.RemoveAt(e.OldStartingIndex);
                        break;

                    case NotifyCollectionChangedAction.Move:
                        rightCollection.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        rightCollection[e.NewStartingIndex] = leftToRightConverter(e.NewItems[0] as LeftType);
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // After left.Clear(), the right collection is cleared and the loop adds
                        // nothing, so both end up empty.
                        rightCollection.Clear();
                        foreach (LeftType item in leftCollection)
                            rightCollection.Add(leftToRightConverter(item));
                        break;
                }
            }
            catch { }
            finally
            {
                rightCollection.CollectionChanged += rightCollection_CollectionChanged;
            }
        }

        private void rightCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Mirror image of the left handler: the left collection's handler is detached
                // during the change and reattached in finally.
                leftCollection.CollectionChanged -= leftCollection_CollectionChanged;

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        leftCollection.Insert(e.NewStartingIndex, rightToLeftConverter(e.NewItems[0] as RightType));
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        leftCollection.RemoveAt(e.OldStartingIndex);
                        break;

                    case NotifyCollectionChangedAction.Move:
                        leftCollection.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        leftCollection[e.NewStartingIndex] = rightToLeftConverter(e.NewItems[0] as RightType);
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // A reset of the right collection rebuilds the left one from it,
                        // converting every item with rightToLeftConverter.
                        leftCollection.Clear();
                        foreach (RightType item in rightCollection)
                            leftCollection.Add(rightToLeftConverter(item));
                        break;
                }
            }
            catch { }
            finally
            {
                leftCollection.CollectionChanged += leftCollection_CollectionChanged;
            }
        }
    }
}
