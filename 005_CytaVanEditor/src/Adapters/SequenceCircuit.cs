/*
 * Wraps a Sequence data object as a view model, building one SceneCircuit per scene plus circuits
 * for the two user glossaries and the phrase clip catalogue. Scene circuits and the data's scene
 * list are linked by a synchronizer whose holder is kept in a field. The constructor and Reset
 * both go through Initialize, and Reset runs Clear first. The state members and CommitSensing
 * forward straight to Data.
 */
using System.Collections.ObjectModel;
using System.Linq;

using CytaVan.Editor.Data;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    //=====================================================================
    /// <summary>
    ///   シーケンス回路クラスです。
    /// </summary>
    public sealed class SequenceCircuit : ViewModelBase
    {
        //-----------------------------------------------------------------
        #region プロパティ

        /// <summary>
        ///   データ部を取得します。
        /// </summary>
        public Sequence Data { get; private set; }

        #endregion

        #region 派生プロパティ

        public ObservableCollection<SceneCircuit> Scenes { get; private set; }
        public UserGlossaryCircuit UserGlossary { get; private set; }
        public UserGlossaryCircuitForChinese ChineseUserGlossary { get; private set; }
        public PhraseClipCatalogueCircuit PhraseClipCatalogue { get; private set; }

        #endregion

        #region 同期装置類

        /// <summary>
        /// Holder returned by ObservableCollectionSynchronizer.Create in Initialize; Clear disposes
        /// it before dropping Data.
        /// </summary>
        private IHolder synchronizerHolder;

        #endregion

        //=================================================================

        #region internal InitialFunction(1)

        //-----------------------------------------------------------------
        /// <summary>
        ///   シーケンス回路を作成します。
        /// </summary>
        internal SequenceCircuit(Sequence data = null)
        {
            // A null argument yields a new empty Sequence inside Initialize, so Data is never null
            // after construction.
            this.Initialize(data);
        }

        #endregion

        //=================================================================

        #region public CircuitManipulationMethod

        //-----------------------------------------------------------------
        #region Reset

        /// <summary>
        ///   データを交換します。
        /// </summary>
        public void Reset(Sequence data = null)
        {
            this.Clear();
            // Forces a full garbage collection between teardown and rebuild.
            System.GC.Collect();
            this.Initialize(data);
        }

        #endregion

        //-----------------------------------------------------------------
        #region Clear

        /// <summary>
        ///   回路構造体を整理します。
        /// </summary>
        public void Clear()
        {
            // Guard makes repeated Clear calls do nothing once Data is null; Scenes stays as an
            // emptied collection, not null.
            if (this.Data != null)
            {
                // Each scene circuit is cleared before the collection itself is emptied.
                this.Scenes.ForEach(item => item.Clear());
                this.Scenes.Clear();
                this.synchronizerHolder.Dispose();
                this.Data = null;
            }
        }

        #endregion

        //-----------------------------------------------------------------
        #region Initialize

        /// <summary>
        ///   回路構造体を初期化します。
        /// </summary>
        public void Initialize(Sequence data)
        {
            if (data == null) { data = new Sequence(); }
            this.Data = data;
            // Scene circuits and the synchronizer are built inside this InactiveZone scope; the
            // glossary and catalogue circuits are built after it closes.
            using (AlterationSensor.InactiveZone)
            {
                this.Scenes = new ObservableCollection<SceneCircuit>(data.Scenes.Select(item => new SceneCircuit(item)));
                // The two lambdas map data to circuit (new SceneCircuit) and circuit back to data
                // (item.Data).
                this.synchronizerHolder = ObservableCollectionSynchronizer.Create<Scene, SceneCircuit>(this.Data.Scenes, this.Scenes, item => new SceneCircuit(item), item => item.Data);
                // Guarantees at least one scene: an empty sequence gets a SceneCircuit built from
                // null, added after the synchronizer exists.
                if (!this.Scenes.Any())
                {
                    this.Scenes.Add(new SceneCircuit(null));
                }
            }
            this.UserGlossary = new UserGlossaryCircuit(this.Data.UserGlossary);
            this.ChineseUserGlossary = new UserGlossaryCircuitForChinese(this.Data.ChineseUserGlossary);
            this.PhraseClipCatalogue = new PhraseClipCatalogueCircuit(this.Data.PhraseClipCatalogue);
        }

        #endregion

        //-----------------------------------------------------------------
        #region State

        /// <summary>
        ///   内容に変更が在るかどうかです。
        /// </summary>
        public bool HasModified { get { return this.Data.HasModified; } }
        /// <summary>
        ///   変化の検出を行うかどうかです。
        /// </summary>
        public bool IsSensitive { set { this.Data.IsSensitive = value; } }

        #endregion

        //-----------------------------------------------------------------

        public void CommitSensing()
        {
            // Delegates to the data object, which owns the change-sensing state.
            this.Data.CommitSensing();
        }
        #endregion
    }
}
