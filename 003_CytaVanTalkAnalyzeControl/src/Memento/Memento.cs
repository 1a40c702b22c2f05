/*
 * Subclasses implement SetMemento; the analyze control's Undo and Redo call it with a step's
 * before or after record.
 */
namespace CytaVan.TalkAnalyzeControl.Memento
{
    /// <summary>
    /// 戻す/やり直すデータを抱えるクラスです
    /// </summary>
    /// <typeparam name="T1">戻す/やり直すための保存データ</typeparam>
    /// <typeparam name="T2">戻す/やり直すときの対象</typeparam>
    public abstract class Memento<T1, T2>
    {
        public abstract void SetMemento(T1 mementoData);
        public T1 MementoData { get; protected set; }
        public T2 Target { get; set; }
        protected Memento()
        {
        }
    }
}
