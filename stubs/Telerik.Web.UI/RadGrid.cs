// Stand-in for the Telerik grid: only what the module calls.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);

    public class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    // Asks for its rows each time it renders.
    public class RadGrid : GridView
    {
        public event GridNeedDataSourceEventHandler NeedDataSource;

        protected override void OnPreRender(EventArgs e)
        {
            this.NeedDataSource?.Invoke(this, new GridNeedDataSourceEventArgs());
            this.DataBind();
            base.OnPreRender(e);
        }
    }
}
