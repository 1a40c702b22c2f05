/*
 * Holds the phonemes a Vocalizer produced for one piece of text, together with two native objects
 * it owns: an analyzed text and a forced-parameter wrapper. It can only be constructed from inside
 * its own assembly. A string is built through Rebuild, and another cluster is carried over through
 * Translate, which is how one vocalizer's result reaches another. Count, the indexer, enumeration
 * and Duration all read the phonemes_ array, so they work only until Destroy frees both native
 * objects and clears that array. Dispose and Destroy may be called repeatedly because each
 * released pointer is set to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using CytaVan.Talk.Primitives;

namespace CytaVan.Talk.English
{
    public sealed partial class PhonemeCluster : IPhonemeCluster, IDisposable
    {
        private String source_;
        private Phoneme[] phonemes_;
        private Vocalizer vocalizer_;
        private unsafe tstalker.TSAnalyzedText* pAnalyzedText_;
        private unsafe TSForcedParamWrapper* pForcedParamWrapper_;

        /// <summary>
        /// Pointers are nulled before the caller check, so a SecurityException leaves nothing for
        /// Destroy to free. A string is rebuilt directly; any other argument must be a
        /// PhonemeCluster, or ArgumentException is thrown.
        /// </summary>
        internal unsafe PhonemeCluster(Vocalizer vocalizer, Object text)
        {
            vocalizer_ = vocalizer;
            pAnalyzedText_ = null;
            pForcedParamWrapper_ = null;
            if (!Assembly.GetCallingAssembly().Equals(Assembly.GetExecutingAssembly()))
            {
                throw new SecurityException("Assembly permission denied");
            }
            if (text is string)
            {
                Rebuild((string)text);
            }
            else
            {
                PhonemeCluster cluster1 = text as PhonemeCluster;
                if (cluster1 == null)
                {
                    throw new ArgumentException("text");
                }
                Translate(cluster1);
            }
        }

        private void OnDispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        private void OnFinalize()
        {
            Destroy();
        }

        /// <summary>
        /// Each native object is released by its Module1 routine and then freed with
        /// Module1.@delete, and its pointer is cleared so a second call skips it. Afterwards
        /// phonemes_ is null, so Count, the indexer, enumeration and Duration throw
        /// NullReferenceException.
        /// </summary>
        public unsafe void Destroy()
        {
            IntPtr ptr1;
            tstalker.TSAnalyzedText* textPtr1 = pAnalyzedText_;
            if (textPtr1 != null)
            {
                ptr1 = (IntPtr)textPtr1;
                Module1.bpr(textPtr1);
                Module1.@delete(ptr1, 0x70L);
                pAnalyzedText_ = null;
            }
            TSForcedParamWrapper* wrapperPtr1 = pForcedParamWrapper_;
            if (wrapperPtr1 != null)
            {
                ptr1 = (IntPtr)wrapperPtr1;
                Module1.bqy(wrapperPtr1);
                Module1.@delete(ptr1, 0x90L);
                pForcedParamWrapper_ = null;
            }
            phonemes_ = null;
        }

        /// <summary>
        /// The accents argument is ignored; only the text is passed on.
        /// </summary>
        public void Rebuild(String text, ICollection<AccentState> accents)
        {
            Rebuild(text);
        }

        /// <summary>
        /// Sameness is decided by Vocalizer.Equals. On a match the same instance is returned, so
        /// disposing the result also destroys this cluster; otherwise the caller owns a new,
        /// separate cluster.
        /// </summary>
        public PhonemeCluster Translate(Vocalizer otherVocalizer)
        {
            PhonemeCluster cluster1;
            if (vocalizer_.Equals(otherVocalizer))
            {
                cluster1 = this;
            }
            else
            {
                cluster1 = new PhonemeCluster(otherVocalizer, this);
            }
            return cluster1;
        }

        public sealed override String ToString()
        {
            return source_;
        }

        public IEnumerator<Phoneme> GetEnumerator()
        {
            return ((IEnumerable<Phoneme>)phonemes_).GetEnumerator();
        }

        public IEnumerator GetEnumerator_NonGeneric()
        {
            return GetEnumerator();
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator_NonGeneric();
        }

        public AccentedSentence GenerateAccentedSentence()
        {
            return null;
        }

        public String GetWordwiseDescription()
        {
            return string.Empty;
        }

        public string Source
        {
            get
            {
                return source_;
            }
        }

        /// <summary>
        /// An index at or beyond Count throws IndexOutOfRangeException.
        /// </summary>
        public Phoneme this[uint index]
        {
            get
            {
                return phonemes_[index];
            }
        }

        public int Count
        {
            get
            {
                return phonemes_.Length;
            }
        }

        /// <summary>
        /// Adds each phoneme's Speed and reads the total as seconds: speeds 0.1 and 0.25 give 350
        /// ms, and an empty array gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                Double num1 = 0;
                Phoneme[] phonemeArray1 = phonemes_;
                int num2 = 0;
                if (num2 < phonemeArray1.Length)
                {
                    do
                    {
                        Phoneme phoneme1 = phonemeArray1[num2];
                        num1 = phoneme1.Speed + num1;
                        num2++;
                    } while (num2 < phonemeArray1.Length);
                }
                return TimeSpan.FromSeconds(num1);
            }
        }

        /// <summary>
        /// Both branches call Destroy; only the disposing branch also suppresses finalization.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                Destroy();
                GC.SuppressFinalize(this);
            }
            else
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
