<%@ Page Language="C#" %>
<script runat="server">
    // Drops the widget that the toolbox entry names on the page, as a page editor would.
    void Page_Init()
    {
        var tool = Telerik.Sitefinity.Configuration.Config.Get<Telerik.Sitefinity.Modules.Pages.Configuration.ToolboxesConfig>().Toolboxes["PageControls"].Tools["RfpResponseUpload"];
        this.form1.Controls.Add((Control)Activator.CreateInstance(Type.GetType(tool.ControlType, true)));
    }
</script>
<title>Submit an RFP response</title>
<style>label{display:block}</style>
<form id="form1" runat="server">
    <asp:ScriptManager runat="server" />
</form>
