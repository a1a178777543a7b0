/*
 * These tests check the RFP responses module in two ways. The first installs it twice against the
 * in-memory stubs, whose state sits in static fields, so the second install sees what the first
 * one saved. The other two send HTTP requests to a running example site: they post the public form
 * with its hidden ASP.NET fields copied from the page, then assert on the HTML that comes back,
 * from the form and from the backend grid.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Fluent.Pages;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Pages.Configuration;
using Telerik.Sitefinity.Services;
using TorbeVex.Modules.PublicControls;
using Xunit;

namespace TorbeVex.Modules.Tests
{
    public class Tests
    {
        private readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        [Fact]
        public void InstallingTwiceAddsEverythingOnceAndRestartsOnce()
        {
            new RfpResponsesModule().Install(new SiteInitializer());
            // Only the first install should ask for a restart. The flag is reset before the second
            // install so that a restart request from that install can be detected.
            Assert.True(SystemManager.RestartRequested);
            SystemManager.RestartRequested = false;
            var module = new RfpResponsesModule();
            module.Install(new SiteInitializer());
            Assert.False(SystemManager.RestartRequested);

            var tool = Assert.Single(Config.Get<ToolboxesConfig>().Toolboxes["PageControls"].Sections.Single(s => s.Name == "RFPs").Tools);
            Assert.Equal("RfpResponseUpload", tool.Name);
            Assert.Equal(typeof(RfpResponseUpload), Type.GetType(tool.ControlType));
            // There is still one library after two installs, so the second install did not create
            // another one.
            Assert.Single(LibrariesManager.GetManager().GetDocumentLibraries());
            var document = new Document();
            // SetValue throws InvalidOperationException for a field that DynamicDataFacade has not
            // saved, so getting through this loop proves all four fields were created.
            foreach (var field in new[] { "Name", "Email", "Organization", "Comments" })
                document.SetValue(field, field);
            Assert.Equal(new[] { typeof(RfpResponsesOverview) }, PageFacade.Pages[module.SubPageId].ControlTypes);
        }

        // The tests below use the example site that tests/run starts.
        [Fact]
        public void UploadEmptiesTheFormOrKeepsItWhenNoFileIsChosen()
        {
            var page = this.Submit("offer.pdf", "Ann", "Uploaded");
            Assert.Contains("Your RFP response was uploaded successfully", page);
            // The comment text no longer shows, which means the form was emptied after a
            // successful upload.
            Assert.DoesNotContain("Uploaded", page);

            page = this.Submit(null, "Bob", "Kept");
            Assert.Contains("Please choose the file of your RFP response.", page);
            // The comments are still in the textarea when no file was chosen.
            Assert.Contains("Kept</textarea>", page);
        }

        [Fact]
        public void OverviewListsEveryUploadedResponse()
        {
            this.Submit("a.pdf", "Ann", "First");
            this.Submit("b.doc", "Bob", "Second");
            var grid = this.client.GetStringAsync("Backend.aspx").Result;
            // The email and organization cells come from the name, built the way Submit builds
            // them.
            Assert.Contains("<td>a.pdf</td><td>Ann</td><td>Ann@example.org</td><td>Ann Ltd</td><td>First</td>", grid);
            Assert.Contains("<td>b.doc</td><td>Bob</td><td>Bob@example.org</td><td>Bob Ltd</td><td>Second</td>", grid);
        }

        // Posts the public form as a browser does.
        private string Submit(string file, string name, string comments)
        {
            var form = this.client.GetStringAsync("").Result;
            var content = new MultipartFormDataContent();
            // This copies the hidden fields whose names start with two underscores, such as the
            // view state, so the page accepts the postback.
            foreach (Match field in Regex.Matches(form, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                content.Add(new StringContent(field.Groups[2].Value), field.Groups[1].Value);
            // The naming-container prefix is taken from the rendered name that ends in "Name",
            // e.g. "ctl00$form$Name" gives "ctl00$form$".
            var prefix = Regex.Match(form, "name=\"(\\S*)Name\"").Groups[1].Value;
            var fields = new[] { "Name", "Email", "Organization", "Comments", "SubmitButton" };
            var values = new[] { name, name + "@example.org", name + " Ltd", comments, "Submit" };
            for (var i = 0; i < fields.Length; i++)
                content.Add(new StringContent(values[i]), prefix + fields[i]);
            if (file != null)
                content.Add(new ByteArrayContent(new byte[] { 1 }), prefix + "Rfp", file);
            return this.client.PostAsync("Default.aspx", content).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
