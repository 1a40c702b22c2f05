/*
 * Moves secret text between SecureString, PasswordBox, string and byte arrays. Each method copies
 * the SecureString into unmanaged UTF-16 memory with Marshal, reads it there, and then zeroes and
 * frees that memory in a finally block. Every unmanaged read takes two bytes per character, and
 * Create(byte[]) reverses GetBytes using the same two-byte layout.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;

namespace CytaVan.Editor {
    public static class SecureStringHelper {
        public static void SetSecurePassword(this PasswordBox subject, SecureString source) {
            if (source == null || source.Length == 0 || subject.SecurePassword == source) return;
            IntPtr pointer = IntPtr.Zero;
            try {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(source);
                // Contents are compared only when the lengths match; a different length goes
                // straight to replacing the box's password.
                if (subject.SecurePassword.Length == source.Length) {
                    IntPtr pointerD = IntPtr.Zero;
                    try {
                        pointerD = Marshal.SecureStringToGlobalAllocUnicode(subject.SecurePassword);
                        // Character n sits at byte offset n * 2, so a three-character secret
                        // compares offsets 0, 2 and 4. A full match returns early and leaves the
                        // box untouched.
                        if (Enumerable.Range(0, source.Length).All(n => Marshal.ReadInt16(pointer, n * 2) == Marshal.ReadInt16(pointerD, n * 2))) {
                            return;
                        }
                    } finally {
                        if (pointerD != IntPtr.Zero) {
                            Marshal.ZeroFreeGlobalAllocUnicode(pointerD);
                        }
                    }
                }
                // Any exception in this try block, including one from the rebuild below, is
                // swallowed by the empty catch, and the unmanaged copy is still zeroed and freed.
                subject.Clear();
                var chars = new char[source.Length];
                for (var i = 0; i < source.Length; i++) {
                    chars[i] = Convert.ToChar(Marshal.ReadInt16(pointer, i * 2));
                }
                subject.Password = new string(chars);
                // Zeroes the temporary char buffer once the password has been handed to the box.
                Array.Clear(chars, 0, chars.Length);
            } catch {
            } finally {
                if (pointer != IntPtr.Zero) {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }

        /// <summary>
        /// SecureStringから文字列型に変換します。
        /// </summary>
        /// <param name="subject">変換対象のSecureStringオブジェクト。</param>
        /// <returns>文字列にエンコードされたSecureStringが作成されます。</returns>
        public static string GetString(this SecureString subject) {
            // An empty secret returns without allocating, and any failure during the unmanaged
            // copy also gives an empty string.
            if (subject.Length == 0) return string.Empty;
            IntPtr pointer = IntPtr.Zero;
            try {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(subject);
                return Marshal.PtrToStringUni(pointer);
            } catch {
                return string.Empty;
            } finally {
                if (pointer != IntPtr.Zero) {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }

        /// <summary>
        /// SecureStringからバイナリ列に変換します。
        /// </summary>
        /// <param name="subject">変換対象のSecureStringオブジェクト。</param>
        /// <returns>バイナリにエンコードされたSecureStringが作成されます。</returns>
        public static byte[] GetBytes(this SecureString subject) {
            if (subject.Length == 0) return new byte[0];
            IntPtr pointer = IntPtr.Zero;
            try {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(subject);
                // Each UTF-16 unit takes two bytes, so a four-character secret gives an eight-byte
                // array in machine byte order.
                byte[] buffer = new byte[subject.Length * 2];
                Marshal.Copy(pointer, buffer, 0, buffer.Length);
                return buffer;
            } catch {
                return new byte[0];
            } finally {
                if (pointer != IntPtr.Zero) {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }

        /// <summary>
        /// 文字列からSecureStringオブジェクトに変換します。
        /// </summary>
        /// <param name="source">変換する文字列。</param>
        /// <param name="readOnly">SecureStringを読み取り専用にします。</param>
        /// <returns>文字列から構成されたSecureStringオブジェクト。</returns>
        public static SecureString Create(string source, bool readOnly = false) {
            // Appends one char at a time; with readOnly set, MakeReadOnly makes later AppendChar
            // calls throw InvalidOperationException.
            SecureString result = new SecureString();
            foreach (char c in source) {
                result.AppendChar(c);
            }
            if (readOnly) {
                result.MakeReadOnly();
            }
            return result;
        }

        /// <summary>
        /// バイナリ列からSecureStringオブジェクトに変換します。
        /// 変換対象のバイナリ列はバイト列でstring型に2バイトで収まるものをサポートします。
        /// </summary>
        /// <param name="source">変換するバイナリ列。</param>
        /// <param name="readOnly">SecureStringを読み取り専用にします。</param>
        /// <returns>バイナリ列から構成されたSecureStringオブジェクト。</returns>
        public static SecureString Create(byte[] source, bool readOnly = false) {
            SecureString result = new SecureString();
            // Reads each two-byte pair as one char in machine byte order, matching GetBytes, so
            // six bytes give three chars. An odd-length array throws at its final byte.
            for (var i = 0; i < source.Length; i += 2) {
                result.AppendChar(BitConverter.ToChar(source, i));
            }
            if (readOnly) {
                result.MakeReadOnly();
            }
            return result;
        }
    }
}
