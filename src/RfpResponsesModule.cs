/*
 * A Sitefinity module that keeps RFP responses as documents in one fixed document library, with
 * four custom string fields on each document. Install builds a backend group page whose child page
 * hosts RfpResponsesOverview. It also creates the library if absent, adds the upload form to the
 * page toolbox and adds the custom fields to the Document type, restarting the application if a
 * field was added. UploadRfpResponse and GetRfpResponses are called from the two public controls.
 * Both depend on the library ID and the field names that Install sets up, so Install has to run
 * first.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.Common;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Fluent.Pages;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Fluent;
using Telerik.Sitefinity.Model;

using System.Web;
using System.Web.Compilation;
using System.Linq;
using Telerik.Sitefinity.Modules.Pages.Configuration;
using Telerik.Sitefinity.Fluent.DynamicData;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Modules.Libraries;

namespace TorbeVex.Modules
{
    public class RfpResponsesModule : ModuleBase
    {
        public const string ModuleName = "RfpResponses";

        /// <summary>
        /// Fixed IDs let Install, upload and query refer to the same pages and library across
        /// application runs.
        /// </summary>
        private readonly Guid landingPageId = new Guid("13FA3CB0-6F00-4DFB-A534-28EA60252A16");
        private readonly Guid subPageId = new Guid("A52C36E1-3D29-4F39-BB8D-BB1F064E556A");
        private readonly Guid libraryId = new Guid("5D0B7A4E-2C61-4F0E-9A3B-7E1C8D2F6A90");

        #region Properties
        public override Type[] Managers
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This module's landing page ID
        /// </summary>
        public override Guid LandingPageId
        {
            get
            {
                return this.landingPageId;
            }
        }

        /// <summary>
        /// ID of a Sitefinity page that uses the Rfp Response overview page
        /// </summary>
        public Guid SubPageId
        {
            get
            {
                return this.subPageId;
            }
        }

        #endregion

        public override void Initialize(ModuleSettings settings)
        {
            base.Initialize(settings);
        }

        /// <summary>
        /// Upgrade is empty, so sites that are already installed get no page, library, toolbox or
        /// field changes from it.
        /// </summary>
        public override void Upgrade(SiteInitializer initializer, Version upgradeFrom)
        {

        }

        public override void Install(SiteInitializer initializer)
        {
            initializer.Installer
                .CreateModuleGroupPage(this.LandingPageId, "RFP responses")
                    .AddChildPage(this.SubPageId, "RFP responses overview")
                        .AddControl(new PublicControls.RfpResponsesOverview())
                    .Done()
                .Done();

            var manager = LibrariesManager.GetManager();
            // The check by ID keeps Install repeatable: an existing library keeps its title and
            // its documents.
            if (!manager.GetDocumentLibraries().Any(l => l.Id == this.libraryId))
            {
                manager.CreateDocumentLibrary(this.libraryId).Title = "RFP responses";
                manager.SaveChanges();
            }

            this.RegisterToolboxControl();

            // The flag starts false and is set only through EnsureMetaFields, so a restart happens
            // only after the Document type has changed.
            var restart = false;
            this.EnsureMetaFields(ref restart);
            if (restart)
                SystemManager.RestartApplication(false);
        }

        public void UploadRfpResponse(string name, string email, string organization, string comments, HttpPostedFile rfp)
        {
            // A null file or a content length of 0 is rejected before any document is created, so
            // nothing is saved for an empty submission.
            if (rfp == null || rfp.ContentLength == 0)
                throw new ArgumentException("Please choose the file of your RFP response.");

            var manager = LibrariesManager.GetManager();
            var document = manager.CreateDocument();
            // Single throws if the library does not exist, and the upload form then shows that
            // exception's message.
            document.Parent = manager.GetDocumentLibraries().Single(l => l.Id == this.libraryId);
            // Path.GetFileName drops any client folder from the posted name. For example,
            // "C:\docs\bid.pdf" becomes the title "bid.pdf", and ".pdf" is the extension passed to
            // Upload.
            document.Title = Path.GetFileName(rfp.FileName);
            // These keys must match the field names created in EnsureMetaFields and read back in
            // GetRfpResponses.
            document.SetValue("Name", name);
            document.SetValue("Email", email);
            document.SetValue("Organization", organization);
            document.SetValue("Comments", comments);
            manager.Upload(document, rfp.InputStream, Path.GetExtension(rfp.FileName));
            // The new document, its field values and the uploaded stream are committed together by
            // this single SaveChanges.
            manager.SaveChanges();
        }

        public IList GetRfpResponses()
        {
            // Documents are filtered by the fixed library ID and projected to anonymous objects.
            // ToList produces the IList that the grid binds to.
            return LibrariesManager.GetManager().GetDocuments()
                .Where(d => d.Parent.Id == this.libraryId)
                .Select(d => new
                {
                    File = d.Title,
                    Name = d.GetValue<string>("Name"),
                    Email = d.GetValue<string>("Email"),
                    Organization = d.GetValue<string>("Organization"),
                    Comments = d.GetValue<string>("Comments")
                })
                .ToList();
        }

        protected override ConfigSection GetModuleConfig()
        {
            return null;
        }

        #region Private methods

        private void RegisterToolboxControl()
        {
            // Creates a toolbox section with a single control
            var controlType = typeof(PublicControls.RfpResponseUpload).AssemblyQualifiedName;

            var toolboxesConfig = Config.Get<ToolboxesConfig>();
            var pageControlsToolbox = toolboxesConfig.Toolboxes["PageControls"];

            // Returning when a tool named RfpResponseUpload already exists keeps repeated installs
            // from adding duplicate entries.
            if (pageControlsToolbox.Tools.Values.Where(x => x.Name == "RfpResponseUpload").Count() > 0)
                return;

            // The RFPs section is reused if it is present. Otherwise it is created and added to
            // the PageControls toolbox.
            var mySection = (from e in pageControlsToolbox.Sections
                             where e.Name == "RFPs"
                             select e).FirstOrDefault();

            if (mySection == null)
            {
                mySection = new ToolboxSection(pageControlsToolbox.Sections)
                {
                    Name = "RFPs",
                    Title = "RFP Submission",
                    Description = "Provides a set of controls that enable vendors to respond/submit RFP responses"
                };
                pageControlsToolbox.Sections.Add(mySection);
            }

            mySection.Tools.Add(new ToolboxItem(mySection.Tools)
            {
                ControlType = controlType,
                ModuleName = RfpResponsesModule.ModuleName,
                Name = "RfpResponseUpload",
                Title = "RFP response upload form",
                Description = "A form providing RFP response upload capabilities"
            });

            // The changes to the toolbox stay in memory until this call saves the configuration
            // section.
            Config.GetManager().SaveSection(toolboxesConfig);
        }

        private void EnsureMetaFields(ref bool restart)
        {
            var changed = false;

            // Each of the four fields goes through TryCreateNew with the same changed flag, and
            // then SaveChanges is called on the Document type.
            App.WorkWith()
               .DynamicData()
               .Type(typeof(Document))
                   .Field()
                       .TryCreateNew("Name", typeof(string), ref changed)
                   .Done()
                   .Field()
                       .TryCreateNew("Email", typeof(string), ref changed)
                   .Done()
                   .Field()
                       .TryCreateNew("Organization", typeof(string), ref changed)
                   .Done()
                   .Field()
                       .TryCreateNew("Comments", typeof(string), ref changed)
                   .SaveChanges(true);

            // Only a change sets restart, so the caller's value stays false when all fields
            // already existed.
            if (changed)
                restart = changed;
        }

        #endregion

    }
}
