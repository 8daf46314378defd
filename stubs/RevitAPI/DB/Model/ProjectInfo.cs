// Plain stand-in for Autodesk Revit's API (RevitAPI): a document's project information, its
// settings (the categories) and saving it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The project information element (one per project document).</summary>
    public class ProjectInfo : Element
    {
        private string m_author = string.Empty;

        internal ProjectInfo(Document document) : base(document) { Name = "プロジェクト名"; }

        public string Author
        {
            get { return m_author; }
            set { string old = m_author; Document.RecordUndo(() => m_author = old); m_author = value ?? string.Empty; }
        }
    }

    public class Categories : IEnumerable
    {
        private readonly Document m_document;
        internal Categories(Document document) { m_document = document; }

        public Category get_Item(BuiltInCategory categoryId)
        {
            return categoryId == BuiltInCategory.INVALID ? null : Category.GetCategory(m_document, categoryId);
        }

        [System.Runtime.CompilerServices.IndexerName("Entry")]
        public Category this[BuiltInCategory categoryId] { get { return get_Item(categoryId); } }

        private IEnumerable<Category> All()
        {
            return Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(c => c != BuiltInCategory.INVALID).Select(c => Category.GetCategory(m_document, c));
        }

        public IEnumerator GetEnumerator() { return All().GetEnumerator(); }
    }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; private set; }
    }

    public class SaveOptions
    {
        public bool Compact { get; set; }
        public int MaximumBackups { get; set; } = 3;
    }

    public partial class Document
    {
        private Settings m_settings;
        private ProjectInfo m_projectInfo;

        public Settings Settings { get { return m_settings ?? (m_settings = new Settings(this)); } }

        /// <summary>The project information (null in a family document).</summary>
        public ProjectInfo ProjectInformation
        {
            get
            {
                if (IsFamilyDocument) return null;
                if (m_projectInfo == null || GetElement(m_projectInfo.Id) == null)
                {
                    m_projectInfo = Elements.OfType<ProjectInfo>().FirstOrDefault();
                }
                return m_projectInfo;
            }
        }

        /// <summary>Stand-in: the project information element a new project has (Seed calls this).</summary>
        internal void AddProjectInformation() { m_projectInfo = AddElement(new ProjectInfo(this)); }

        /// <summary>Writes the document to its file. The stand-in does not write Revit's format: the file is
        /// kept as it is (made empty when missing) and stamped with the time of the save. As Revit does, the
        /// file as it was is kept as a backup (name.0001.rfa ...), up to MaximumBackups.</summary>
        public void Save(SaveOptions options)
        {
            if (string.IsNullOrEmpty(PathName)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has never been saved: use SaveAs.");
            if (IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has an open transaction.");
            if (File.Exists(PathName)) KeepBackup(options.MaximumBackups);
            else File.WriteAllBytes(PathName, new byte[0]);
            File.SetLastWriteTime(PathName, DateTime.Now);
        }

        private void KeepBackup(int maximumBackups)
        {
            string dir = Path.GetDirectoryName(PathName), name = Path.GetFileNameWithoutExtension(PathName), ext = Path.GetExtension(PathName);
            List<int> numbers = new List<int>();
            foreach (string file in Directory.GetFiles(dir, name + ".????" + ext))
            {
                int n;
                if (int.TryParse(Path.GetFileNameWithoutExtension(file).Substring(name.Length + 1), out n)) numbers.Add(n);
            }
            numbers.Sort();
            numbers.Add(numbers.Count == 0 ? 1 : numbers[numbers.Count - 1] + 1);
            File.Copy(PathName, Path.Combine(dir, string.Format("{0}.{1:0000}{2}", name, numbers[numbers.Count - 1], ext)));
            for (int i = 0; i < numbers.Count - Math.Max(1, maximumBackups); i++)
            {
                File.Delete(Path.Combine(dir, string.Format("{0}.{1:0000}{2}", name, numbers[i], ext)));
            }
        }
    }
}
