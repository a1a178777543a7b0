/*
 * A Sitefinity view that shows uploaded RFP responses in a RadGrid from its template. The grid's
 * NeedDataSource event is handled by asking a new RfpResponsesModule for its list, so the grid
 * gets fresh data each time it needs to rebind.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Web.UI;
using Telerik.Sitefinity.Web;
using Telerik.Web.UI;
using Telerik.Sitefinity.Fluent.Pages;
using System.Web.UI.HtmlControls;

namespace TorbeVex.Modules.PublicControls
{
    [RequireScriptManager]
    public class RfpResponsesOverview : SimpleView
    {
        protected override string LayoutTemplateName { get { return this.layoutTemplateName; } }
        private string layoutTemplateName = "TorbeVex.Modules.Resources.Views.RfpResponsesOverview.ascx";

        protected virtual RadGrid RadGrid1
        {
            get
            {
                return this.Container.GetControl<RadGrid>("RadGrid1", true);
            }
        }

        protected override void InitializeControls(GenericContainer controlContainer)
        {
            this.RadGrid1.NeedDataSource += new GridNeedDataSourceEventHandler(RadGrid1_NeedDataSource);
        }

        protected void RadGrid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            var module = new RfpResponsesModule();
            // The list holds objects with File, Name, Email, Organization and Comments properties,
            // so grid columns have to bind to these names.
            this.RadGrid1.DataSource = module.GetRfpResponses();
        }

    }
}
