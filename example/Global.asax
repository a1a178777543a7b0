<%@ Application Language="C#" %>
<script runat="server">
    // Installs the module, as the CMS does on its first start.
    void Application_Start()
    {
        var module = new TorbeVex.Modules.RfpResponsesModule();
        module.Initialize(new Telerik.Sitefinity.Services.ModuleSettings());
        module.Install(new Telerik.Sitefinity.Abstractions.SiteInitializer());
    }
</script>
