using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// File ▸ Import ▸ Text of an Aozora Bunko file (SceneCircuit.ImportText, which needs WPF) through the editor's
    /// TalkerEmbeddedDirective (internal): the file is told by its footer read as Shift-JIS, and its notes are dropped.
    /// </summary>
    public class TextImportTests
    {
        private static object Call(string name, object argument)
        {
            var type = typeof(global::CytaVan.Editor.Definitions).Assembly.GetType("CytaVan.Editor.MissionAssistant.TalkerEmbeddedDirective", true);
            return type.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null).Invoke(null, new[] { argument });
        }

        [Fact]
        public void AnAozoraBunkoFileIsToldByItsShiftJisFooterAndLosesItsNotes()
        {
            var path = Path.GetTempFileName();
            try
            {
                var text = "吾輩は猫である。\r\n名前はまだ無い。\r\n\r\n青空文庫作成ファイル：\r\n";
                File.WriteAllText(path, text, Encoding.GetEncoding("shift-jis"));
                Assert.True((bool)Call("Is青空文庫", path));
                File.WriteAllText(path, text, new UTF8Encoding(false));
                Assert.False((bool)Call("Is青空文庫", path));
                Assert.Equal("吾輩は猫である。", Call("TrimCommentFor青空文庫", "吾輩は※［＃「猫」に傍点］猫である。［＃改ページ］"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
