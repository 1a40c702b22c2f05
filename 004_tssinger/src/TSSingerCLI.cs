/*
 * Wraps native engine objects in disposable managed classes split across partial declarations. The
 * TSSingerCLI constructor allocates and constructs four native objects in turn and keeps their
 * pointers. Its static constructor refuses to load the type unless the entry program's file hashes
 * to a stored SHA-256 value. Each wrapper follows the same Dispose(bool) pattern and calls
 * _Dispose only on the explicit Dispose path.
 */
namespace tssinger
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;

    public partial class TSSynthConditionCLI : IDisposable
    {
        /// <summary>
        /// Public raw pointer; the garbage collector does not track or free what it points to.
        /// </summary>
        public unsafe TSSynthCondition *impl;

        #region IDisposable メンバ
        /// <summary>
        /// Calls _Dispose only when the argument is true, which the public Dispose passes.
        /// </summary>
        protected virtual void Dispose(bool destructor)
        {
            if (destructor)
            {
                _Dispose();
            }
        }
        #endregion

        #region IDisposable メンバ

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public partial class TSVoicesCLI : IDisposable
    {
        public unsafe TSVoices *tsvoices;
        #region IDisposable メンバ
        protected virtual void Dispose(bool destructor)
        {
            if (destructor)
            {
                _Dispose();
            }
        }
        #endregion
        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public partial class TSSingerCLI : ITSScoreCLI, IDisposable
    {
        /// <summary>
        /// Native objects created by the constructor; condition stays null there.
        /// </summary>
        unsafe private TSSinger *singer;
        private TSSynthConditionCLI condition;
        unsafe private TSNotifier *notifier;
        unsafe private TSGeneratedParam* generatedParam;
        unsafe private TSForcedParam* forcedParam;

        static int trigger = 0;

        /// <summary>
        /// Each of four blocks requests memory of a fixed byte size, runs the matching native
        /// constructor in that memory and stores the result. If the constructor throws, the flag is
        /// still false, so the finally block hands the memory to Module1.delete with the same size
        /// before the exception leaves. If the allocation yields null, the field is set to null and
        /// nothing is freed.
        /// </summary>
        unsafe public TSSingerCLI()
        {
            singer = null;
            condition = null;

            TSSinger* singerMemory = (TSSinger*)Module1.@new(64ul);
            bool singerConstructed = false;
            try
            {
                singer = singerMemory != null ? Module1.TSSingerCtor(singerMemory) : null;
                singerConstructed = true;
            }
            finally
            {
                // Reached with the flag false only when the constructor call threw, since the flag
                // is set right after it returns.
                if (!singerConstructed)
                {
                    Module1.delete((void*)singerMemory, 64ul);
                }
            }

            TSNotifier* notifierMemory = (TSNotifier*)Module1.@new(40ul);
            bool notifierConstructed = false;
            try
            {
                notifier = notifierMemory != null ? Module1.TSNotifierCtor(notifierMemory) : null;
                notifierConstructed = true;
            }
            finally
            {
                if (!notifierConstructed)
                {
                    Module1.delete((void*)notifierMemory, 40ul);
                }
            }

            TSGeneratedParam* generatedParamMemory = (TSGeneratedParam*)Module1.@new(224ul);
            bool generatedParamConstructed = false;
            try
            {
                generatedParam = generatedParamMemory != null ? Module1.TSGeneratedParamCtor(generatedParamMemory) : null;
                generatedParamConstructed = true;
            }
            finally
            {
                if (!generatedParamConstructed)
                {
                    Module1.delete((void*)generatedParamMemory, 224ul);
                }
            }

            TSForcedParam* forcedParamMemory = (TSForcedParam*)Module1.@new(152ul);
            bool forcedParamConstructed = false;
            try
            {
                forcedParam = forcedParamMemory != null ? Module1.TSForcedParamCtor(forcedParamMemory) : null;
                forcedParamConstructed = true;
            }
            finally
            {
                if (!forcedParamConstructed)
                {
                    Module1.delete((void*)forcedParamMemory, 152ul);
                }
            }
        }

        #region static constructor 
        /// <summary>
        /// Runs once before the type is first used. It hashes the entry assembly's file with
        /// SHA-256 and compares the 32 bytes with the stored table. Any difference throws, which
        /// the runtime reports as a TypeInitializationException, and the type stays unusable for
        /// the rest of the process.
        /// </summary>
        static TSSingerCLI()
        {
            const UInt32 dllhash_length = 32;
            byte[] dllhash = {

 0x33, 0x9d, 0x47, 0xd1, 0x48, 0xe9, 0x37, 0x43,
 0xf7, 0xaa, 0xd5, 0xc6, 0x6f, 0x21, 0xc5, 0x23,
 0xd3, 0x91, 0xbc, 0x6e, 0x8a, 0x04, 0x5e, 0xf4,
 0x65, 0x9f, 0xe4, 0x69, 0x31, 0xc3, 0x14, 0xdf };

            byte[] hash = null;
            Assembly sampleAssembly = Assembly.GetEntryAssembly();
            // FileShare.Read lets other readers keep the file open while it is hashed.
            FileStream fs = new FileStream(sampleAssembly.Location, FileMode.Open, FileAccess.Read, FileShare.Read);
            SHA256Managed sha256 = new SHA256Managed();
            hash = sha256.ComputeHash(fs);

            fs.Close();
            Trace.WriteLine("Check:" + sampleAssembly.GetName().Name);
            // BitConverter gives pairs like "AB-CD-EF"; replacing each dash yields "AB,0xCD,0xEF",
            // so every byte after the first carries a 0x prefix.
            Trace.WriteLine("Hash:" + BitConverter.ToString(hash).Replace("-", ",0x"));

            // The loop advances while bytes match and stops at the first mismatch, so iterator
            // reaches 32 only when all 32 bytes are equal; a mismatch at index 5 leaves it at 5.
            UInt32 iterator = 0, ending = dllhash_length;
            for (; iterator < ending; )
            {
                if (dllhash[iterator] == hash[iterator])
                {
                    iterator++;
                    if (iterator >= ending)
                    {
                        break;
                    }
                    else continue;
                }
                else
                {
                    break;
                }
            }
            if (iterator != dllhash_length) throw new Exception("Authentication error.");
        }
        #endregion

        /// <summary>
        /// Callback signatures with no arguments or with 1, 2, 3, 4 or 8 pointer-and-int pairs in
        /// order.
        /// </summary>
        public delegate void CallbackDelegate();
        public delegate void CallbackDelegateIpInt(IntPtr ptr, int val);
        public delegate void CallbackDelegateIpInt2(IntPtr ptr, int val, IntPtr ptr2, int val2);
        public delegate void CallbackDelegateIpInt3(IntPtr ptr, int val, IntPtr ptr2, int val2, IntPtr ptr3, int val3);
        public delegate void CallbackDelegateIpInt4(IntPtr ptr, int val, IntPtr ptr2, int val2, IntPtr ptr3, int val3, IntPtr ptr4, int val4);
        public delegate void CallbackDelegateIpInt8(IntPtr ptr, int val, IntPtr ptr2, int val2, IntPtr ptr3, int val3, IntPtr ptr4, int val4, IntPtr ptr5, int val5, IntPtr ptr6, int val6, IntPtr ptr7, int val7, IntPtr ptr8, int val8);
        #region IDisposable メンバ
        protected virtual void Dispose(bool destructor)
        {
            if (destructor)
            {
                _Dispose();
            }
        }
        #endregion
        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public partial class TSSyllableSeparatorCLI : IDisposable
    {
        public unsafe TSSyllableSeparator *tssyllableSeparator;
        #region IDisposable メンバ
        protected virtual void Dispose(bool destructor)
        {
            if (destructor)
            {
                _Dispose();
            }
        }
        #endregion
        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
} // namespace tssinger
