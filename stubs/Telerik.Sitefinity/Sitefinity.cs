// Stand-in for the Sitefinity CMS: only what the module calls, with its state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Fluent;
using Telerik.Sitefinity.Fluent.DynamicData;
using Telerik.Sitefinity.Fluent.Pages;
using Telerik.Sitefinity.Libraries.Model;

namespace Telerik.Sitefinity.Services
{
    public class ModuleSettings
    {
    }

    public abstract class ModuleBase
    {
        public abstract Type[] Managers { get; }
        public abstract Guid LandingPageId { get; }

        public virtual void Initialize(ModuleSettings settings)
        {
        }

        public abstract void Install(SiteInitializer initializer);
        public abstract void Upgrade(SiteInitializer initializer, Version upgradeFrom);
        protected abstract ConfigSection GetModuleConfig();
    }

    public static class SystemManager
    {
        public static bool RestartRequested { get; set; }
        /// <summary>
        /// The argument is ignored and nothing restarts: this stub only raises a flag, while
        /// Sitefinity really restarts the application.
        /// </summary>
        public static void RestartApplication(bool attemptFullRestart) => SystemManager.RestartRequested = true;
    }
}

namespace Telerik.Sitefinity.Abstractions
{
    public class SiteInitializer
    {
        public PageFacade Installer { get; } = new PageFacade();
    }
}

namespace Telerik.Sitefinity.Fluent.Pages
{
    // Keeps the pages by id.
    public class PageFacade
    {
        public static readonly Dictionary<Guid, PageFacade> Pages = new Dictionary<Guid, PageFacade>();
        private PageFacade parent;
        public string Name { get; private set; }
        public List<Type> ControlTypes { get; } = new List<Type>();
        public PageFacade CreateModuleGroupPage(Guid id, string name) => this.AddChildPage(id, name);
        public PageFacade AddChildPage(Guid id, string name) => PageFacade.Pages[id] = new PageFacade { parent = this, Name = name };

        public PageFacade AddControl(Control control)
        {
            this.ControlTypes.Add(control.GetType());
            return this;
        }

        public PageFacade Done() => this.parent;
    }
}

namespace Telerik.Sitefinity.Configuration
{
    public abstract class ConfigSection
    {
    }

    public static class Config
    {
        internal static readonly Dictionary<Type, ConfigSection> Saved = new Dictionary<Type, ConfigSection>();
        public static T Get<T>() where T : ConfigSection, new() => Config.Saved.ContainsKey(typeof(T)) ? (T)Config.Saved[typeof(T)] : new T();
        public static ConfigManager GetManager() => new ConfigManager();
    }

    public class ConfigManager
    {
        public void SaveSection(ConfigSection section) => Config.Saved[section.GetType()] = section;
    }
}

namespace Telerik.Sitefinity.Modules.Pages.Configuration
{
    public class ToolboxesConfig : ConfigSection
    {
        public Dictionary<string, Toolbox> Toolboxes { get; } = new Dictionary<string, Toolbox> { { "PageControls", new Toolbox() } };
    }

    public class Toolbox
    {
        public List<ToolboxSection> Sections { get; } = new List<ToolboxSection>();
        public Dictionary<string, ToolboxItem> Tools => this.Sections.SelectMany(s => s.Tools).ToDictionary(t => t.Name);
    }

    public class ToolboxSection
    {
        /// <summary>
        /// The parent argument is ignored, so a section belongs to a toolbox only once it is added
        /// to Sections.
        /// </summary>
        public ToolboxSection(List<ToolboxSection> parent)
        {
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public List<ToolboxItem> Tools { get; } = new List<ToolboxItem>();
    }

    public class ToolboxItem
    {
        /// <summary>
        /// The parent argument is ignored here too, so an item counts only once it is added to a
        /// section's Tools.
        /// </summary>
        public ToolboxItem(List<ToolboxItem> parent)
        {
        }

        public string ControlType { get; set; }
        public string ModuleName { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}

namespace Telerik.Sitefinity
{
    public static class App
    {
        public static FluentSitefinity WorkWith() => new FluentSitefinity();
    }
}

namespace Telerik.Sitefinity.Fluent
{
    public class FluentSitefinity
    {
        public DynamicDataFacade DynamicData() => new DynamicDataFacade();
    }
}

namespace Telerik.Sitefinity.Fluent.DynamicData
{
    // Fields exist once saved.
    public class DynamicDataFacade
    {
        private static readonly HashSet<string> fields = new HashSet<string>();
        private readonly HashSet<string> created = new HashSet<string>();
        private Type type;

        public DynamicDataFacade Type(Type type)
        {
            this.type = type;
            return this;
        }

        public DynamicDataFacade Field() => this;

        public DynamicDataFacade TryCreateNew(string fieldName, Type fieldType, ref bool created)
        {
            if (!DynamicDataFacade.Has(this.type, fieldName) && this.created.Add(this.type.FullName + "." + fieldName))
                created = true;
            return this;
        }

        public DynamicDataFacade Done() => this;
        public void SaveChanges(bool updateSchema) => DynamicDataFacade.fields.UnionWith(this.created);
        internal static bool Has(Type type, string fieldName) => DynamicDataFacade.fields.Contains(type.FullName + "." + fieldName);
    }
}

namespace Telerik.Sitefinity.Model
{
    public static class DataExtensions
    {
        public static void SetValue(this Document item, string fieldName, object value)
        {
            DataExtensions.Fields(item, fieldName)[fieldName] = value;
        }

        public static T GetValue<T>(this Document item, string fieldName)
        {
            object value;
            DataExtensions.Fields(item, fieldName).TryGetValue(fieldName, out value);
            return (T)value;
        }

        private static Dictionary<string, object> Fields(Document item, string fieldName)
        {
            if (!DynamicDataFacade.Has(item.GetType(), fieldName))
                throw new InvalidOperationException("No field " + fieldName);
            return item.Values;
        }
    }
}

namespace Telerik.Sitefinity.Libraries.Model
{
    public class DocumentLibrary
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }

    public class Document
    {
        public string Title { get; set; }
        public DocumentLibrary Parent { get; set; }
        public byte[] Content { get; set; }
        public string Extension { get; set; }
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }
}

namespace Telerik.Sitefinity.Modules.Libraries
{
    // What a manager creates is kept once saved.
    public class LibrariesManager
    {
        private static readonly List<object> saved = new List<object>();
        private readonly List<object> created = new List<object>();
        public static LibrariesManager GetManager() => new LibrariesManager();
        public IQueryable<DocumentLibrary> GetDocumentLibraries() => this.Saved<DocumentLibrary>();
        public IQueryable<Document> GetDocuments() => this.Saved<Document>();
        public DocumentLibrary CreateDocumentLibrary(Guid id) => this.Create(new DocumentLibrary { Id = id });
        public Document CreateDocument() => this.Create(new Document());

        public void Upload(Document document, Stream content, string extension)
        {
            document.Content = new BinaryReader(content).ReadBytes((int)content.Length);
            document.Extension = extension;
        }

        public void SaveChanges()
        {
            lock (LibrariesManager.saved)
                LibrariesManager.saved.AddRange(this.created);
            this.created.Clear();
        }

        private T Create<T>(T item)
        {
            this.created.Add(item);
            return item;
        }

        private IQueryable<T> Saved<T>()
        {
            lock (LibrariesManager.saved)
                return LibrariesManager.saved.OfType<T>().ToList().AsQueryable();
        }
    }
}

namespace Telerik.Sitefinity.Web.UI
{
    public class RequireScriptManagerAttribute : Attribute
    {
    }

    public abstract class SimpleView : CompositeControl
    {
        protected abstract string LayoutTemplateName { get; }
        protected GenericContainer Container { get; private set; }
        protected abstract void InitializeControls(GenericContainer controlContainer);

        protected override void CreateChildControls()
        {
            var template = new StreamReader(this.GetType().Assembly.GetManifestResourceStream(this.LayoutTemplateName)).ReadToEnd();
            this.Container = new GenericContainer();
            // Mono compiles the template only with line pragmas off.
            this.Container.Controls.Add(this.Page.ParseControl("<%@ Control LinePragmas=\"false\" %>" + template));
            this.Controls.Add(this.Container);
            this.InitializeControls(this.Container);
        }
    }

    public class GenericContainer : Control, INamingContainer
    {
        public T GetControl<T>(string id, bool required) where T : Control
        {
            var control = this.FindControl(id) as T;
            if (control == null && required)
                throw new ArgumentException(id + " is missing from the template");
            return control;
        }

        public Dictionary<string, T> GetControls<T>() where T : Control
        {
            var found = new Dictionary<string, T>();
            GenericContainer.Collect(this, found);
            return found;
        }

        private static void Collect<T>(Control parent, Dictionary<string, T> found) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T && control.ID != null)
                    found[control.ID] = (T)control;
                GenericContainer.Collect(control, found);
            }
        }
    }

    public class Message : Label
    {
        public void ShowPositiveMessage(string message) => this.Text = message;
        /// <summary>
        /// Both methods only set Text, so success and error messages look the same in this stub,
        /// while Sitefinity's Message control shows them in different styles.
        /// </summary>
        public void ShowNegativeMessage(string message) => this.Text = message;
    }
}
