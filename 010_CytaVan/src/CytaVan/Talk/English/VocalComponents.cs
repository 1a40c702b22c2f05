/*
 * Exposes the vocal components of a wrapped vocalizer as a name-to-value collection, holding no
 * values of its own. Every read and write goes straight to the vocalizer. Enumeration and Values
 * build snapshot lists at the moment of the call, while Names hands back the vocalizer's own name
 * sequence. Writes through either indexer are clamped into the range 0 to 1 first.
 */
namespace CytaVan.Talk.English
{
    using System.Collections;
    using System.Collections.Generic;
    using Primitives;

    /// <summary>英語音声の成分を表します。
    /// </summary>
    /// <remarks>このクラスは継承できません。</remarks>
    public sealed class VocalComponents : IVocalComponents
    {
        /// <summary>
        /// Set once by the internal constructor and never replaced.
        /// </summary>
        private Vocalizer core_;

        internal VocalComponents(Vocalizer core)
        {
            core_ = core;
        }

        /// <summary>指定された値で成分を一括して更新します。</summary>
        public void UpdateBy(IDictionary<string, double> source)
        {
            core_.SetComponents(source);
        }

        /// <summary>指定された値で成分を一括して更新します。</summary>
        public void UpdateBy(IVocalComponents source)
        {
            core_.SetComponents(source);
        }

        /// <inheritdoc />
        public IEnumerator<KeyValuePair<string, double>> GetEnumerator()
        {
            // Count only sizes the list, and the checked cast throws OverflowException if it
            // exceeds int.MaxValue; the list then holds one pair per name, read at this moment.
            List<KeyValuePair<string, double>> pairs = new List<KeyValuePair<string, double>>(checked((int)Count));
            foreach (string name in core_.VocalComponentNames)
            {
                KeyValuePair<string, double> pair = new KeyValuePair<string, double>(name, core_.GetComponent(name));
                pairs.Add(pair);
            }
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>現在記憶している成分の数を取得します。</summary>
        /// <value>現在記憶している成分の数。</value>
        public uint Count
        {
            get
            {
                return core_.LoadedVoiceCount;
            }
        }

        /// <summary>要素にアクセスします。</summary>
        /// <value>要素。</value>
        public double this[string name]
        {
            get
            {
                return core_.GetComponent(name);
            }
            set
            {
                // Clamps before storing: 1.3 is stored as 1, -0.2 as 0, and 0.4 unchanged.
                core_.SetComponent(name, value < 0 ? 0 : (value > 1 ? 1 : value));
            }
        }

        /// <summary>要素にアクセスします。</summary>
        /// <value>要素。</value>
        public double this[uint index]
        {
            get
            {
                return core_.GetComponent(index);
            }
            set
            {
                // Same clamping as the name indexer, applied to a position instead of a name.
                core_.SetComponent(index, value < 0 ? 0 : (value > 1 ? 1 : value));
            }
        }

        /// <summary>現在記憶している成分の名前を取得します。</summary>
        /// <value>名前の列挙子。</value>
        public IEnumerable<string> Names
        {
            get
            {
                return core_.VocalComponentNames;
            }
        }

        /// <summary>現在記憶している成分の値を取得します。</summary>
        /// <value>値の列挙子。</value>
        public IEnumerable<double> Values
        {
            get
            {
                List<double> valueList = new List<double>(checked((int)Count));
                foreach (string name in core_.VocalComponentNames)
                {
                    valueList.Add(core_.GetComponent(name));
                }
                // Returns a copied array, so later changes to the vocalizer don't alter a value
                // list already handed out.
                return valueList.ToArray();
            }
        }
    }
}
