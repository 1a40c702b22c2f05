/*
 * Keeps a clipboard for talk units as an XML file in the temp folder. DoCopying or DoCutting
 * writes a TalkEdit root whose Operation attribute records the kind of operation, and whose
 * UnitRef children carry each unit's Count as Number; serialized unit data is added only for
 * copies. GetData reads that file back, caches the parsed element and turns it into units of the
 * current scene for a caller-supplied selector. Clear, also run by Dispose and the finalizer,
 * deletes every file in the cache folder and resets CurrentOperation to None.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using CytaVan.Editor.Adapters;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    internal sealed class EditorialOperationHelper : IDisposable
    {
        /// <summary>
        /// These are evaluated once when the type is initialized, so every instance in the process
        /// shares one file name, timestamped to the second.
        /// </summary>
        private static readonly DateTime dateTime = DateTime.Now;
        private static readonly string folderPath = Path.Combine(Path.GetTempPath(), @"CytaVan\Talk");
        private static readonly string fileName = $"TalkEditOperationCache_{dateTime:yyyyMMddHHmmss}";

        /// <summary>
        /// All instances therefore point at the same file, so a copy made through one is visible to
        /// CanPaste and GetData of another.
        /// </summary>
        private readonly string path = Path.Combine(folderPath, fileName);

        private XElement element;

        private bool disposed = false;

        /// <summary>
        /// Only checks that the cache file exists, not that it parses or that the current scene
        /// still has the referenced units.
        /// </summary>
        public bool CanPaste => File.Exists(path);

        public EditorialOperation CurrentOperation { get; private set; } = EditorialOperation.None;

        ~EditorialOperationHelper()
        {
            System.Diagnostics.Trace.WriteLine($"{nameof(EditorialOperationHelper)} is Finalizing...");
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both Dispose and the finalizer reach here, and the flag keeps Clear from running a
        /// second time.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.Clear();

                this.disposed = true;
            }
        }

        public void DoCopying(IEnumerable<TextVocalCircuit> models)
        {
            try
            {
                Directory.CreateDirectory(folderPath);

                // FileMode.Create truncates any earlier copy or cut, so only the latest operation
                // can be pasted.
                using (var stream = File.Open(this.path, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    var doc = new XElement("TalkEdit"
                        , new XAttribute("Operation", nameof(EditorialOperation.Copy))
                        , from item in models
                          select new XElement("UnitRef"
                              , new XAttribute("Number", item.Count)
                              , item.Data.ToXElement()
                          )
                    );

                    doc.Save(stream);
                }

                // Reached only after the save succeeds. Dropping the cached element forces GetData
                // to reload the new file, and on an exception the previous state stays.
                this.CurrentOperation = EditorialOperation.Copy;
                this.element = null;
            }
            catch (Exception exception) { Logger.WriteErrorLog(exception); }
        }

        /// <summary>
        /// Unlike copying, this stores only each unit's Number, so a paste can only find units
        /// still present in the scene with a matching Count.
        /// </summary>
        public void DoCutting(IEnumerable<TextVocalCircuit> models)
        {
            try
            {
                Directory.CreateDirectory(folderPath);

                using (var stream = File.Open(this.path, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    var doc = new XElement("TalkEdit"
                        , new XAttribute("Operation", nameof(EditorialOperation.Cut))
                        , from item in models
                          select new XElement("UnitRef"
                              , new XAttribute("Number", item.Count)
                          )
                    );

                    doc.Save(stream);
                }

                this.CurrentOperation = EditorialOperation.Cut;
                this.element = null;
            }
            catch (Exception exception) { Logger.WriteErrorLog(exception); }
        }

        public ResultType GetData<ResultType>(Func<IEnumerable<TextVocalCircuit>, IEnumerable<TextVocalCircuit>, EditorialOperation, ResultType> resultSelector)
            where ResultType : class
        {
            try
            {
                // Returns null when there is no cache file, no current scene, an Operation value
                // other than Copy or Cut, or any exception, which is logged.
                if (!this.CanPaste) return null;

                var scene = App.Current.MainWindowCircuit.CurrentScene;
                if (scene == null) return null;

                // Loaded once and reused until DoCopying, DoCutting or Clear resets it to null.
                if (this.element == null)
                {
                    this.element = XElement.Load(this.path);
                }

                var operation = this.element.AttributeOf("Operation");

                switch (operation)
                {
                    case nameof(EditorialOperation.Copy):
                        var elements = this.element.Elements();

                        // The first sequence holds fresh units rebuilt from each UnitRef's Unit
                        // child. The second matches originals by text: Number="3" pairs with the
                        // scene unit whose Count prints as "3", or null if there is none. Two
                        // matches make SingleOrDefault throw, which is caught and ends in null.
                        return resultSelector(
                            (from item in elements
                             select new TextVocalCircuit(scene, new Data.TextVocal(item.Element("Unit")), false)).ToArray(),

                            (from item in elements
                             select scene.Units.OfType<TextVocalCircuit>().SingleOrDefault(unit => unit.Count.ToString() == item.AttributeOf("Number"))).ToArray(),
                            EditorialOperation.Copy);

                    case nameof(EditorialOperation.Cut):
                        var array = this.element.Elements()
                                     .SelectNotDefault(item => scene.Units.OfType<TextVocalCircuit>()
                                     .SingleOrDefault(unit => unit.Count.ToString() == item.AttributeOf("Number")))
                                     .ToArray();

                        // The same array is passed for both arguments, since a cut refers to
                        // existing units instead of building new ones.
                        return resultSelector(array, array, EditorialOperation.Cut);
                }
            }
            catch (Exception exception) { Logger.WriteErrorLog(exception); }

            return null;
        }

        public void Clear()
        {
            if (Directory.Exists(folderPath))
            {
                // Deletes every file in the shared folder, not just this instance's file, and
                // silently skips any file it cannot delete.
                foreach (var filePath in Directory.EnumerateFiles(folderPath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
            }
            this.CurrentOperation = EditorialOperation.None;
            this.element = null;
        }
    }
}
