<%@ Page Language="C#" %>
<script runat="server">
    // Shows the module's backend page.
    void Page_Init()
    {
        var page = Telerik.Sitefinity.Fluent.Pages.PageFacade.Pages[new TorbeVex.Modules.RfpResponsesModule().SubPageId];
        this.Title = page.Name;
        foreach (var type in page.ControlTypes)
            this.form1.Controls.Add((Control)Activator.CreateInstance(type));
    }
</script>
<head runat="server" />
<form id="form1" runat="server">
    <asp:ScriptManager runat="server" />
</form>
