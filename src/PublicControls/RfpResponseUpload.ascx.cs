/*
 * A Sitefinity form that collects an organization, a name, an email, comments and one posted file
 * from its template and passes them to RfpResponsesModule.UploadRfpResponse when the submit button
 * is clicked. Each property reads its template control by ID when accessed, so values are taken at
 * click time. On an exception, its message is shown as a negative message and the entered text is
 * kept. On success, a positive message is shown and every text box is cleared.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Web.UI;

namespace TorbeVex.Modules.PublicControls
{
    [RequireScriptManager]
    public class RfpResponseUpload : SimpleView
    {
        protected override string LayoutTemplateName { get { return layoutTemplateName; } }
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        /// <summary>
        /// This embedded resource name must match the template's. The template must contain
        /// controls with the IDs Rfp, Organization, Name, Email, Comments, message and
        /// SubmitButton.
        /// </summary>
        private string layoutTemplateName = @"TorbeVex.Modules.Resources.Views.RfpResponseUpload.ascx";

        protected virtual FileUpload Rfp
        {
            get
            {
                return this.Container.GetControl<FileUpload>("Rfp", true);
            }
        }
        protected virtual String Organization
        {
            get
            {
                return this.Container.GetControl<TextBox>("Organization", true).Text;
            }
        }
        protected virtual String Name
        {
            get
            {
                return this.Container.GetControl<TextBox>("Name", true).Text;
            }
        }
        protected virtual String Email
        {
            get
            {
                return this.Container.GetControl<TextBox>("Email", true).Text;
            }
        }
        protected String Comments
        {
            get
            {
                return this.Container.GetControl<TextBox>("Comments", true).Text;
            }
        }

        protected Message Message
        {
            get
            {
                return this.Container.GetControl<Message>("message", true);
            }
        }

        #region General

        protected override void InitializeControls(GenericContainer controlContainer)
        {
            var button = controlContainer.GetControl<Button>("SubmitButton", true);
            // Wiring happens while the container's controls are set up, so the Click event of a
            // postback reaches the handler.
            button.Click += new EventHandler(RfpResponseUpload_Click);
        }

        protected void RfpResponseUpload_Click(object sender, EventArgs e)
        {
            var module = new RfpResponsesModule();
            try
            {
                // The module checks the file itself, and a missing or empty file arrives here as
                // an ArgumentException.
                module.UploadRfpResponse(this.Name, this.Email, this.Organization, this.Comments, this.Rfp.PostedFile);
            }
            catch (Exception ex)
            {
                Message.ShowNegativeMessage(ex.Message);
                // Returning before the clearing loop leaves the user's input in place, so it can
                // be corrected and sent again.
                return;
            }

            Message.ShowPositiveMessage("Your RFP response was uploaded successfully");
            // Only TextBox controls are cleared here, and the FileUpload is not one of them.
            foreach (var text in Container.GetControls<TextBox>().Values)
                text.Text = string.Empty;
        }

        #endregion
    }
}
